/*
 * Holds broker settings read from JSON with Newtonsoft.Json. Each property is bound by a
 * JsonProperty attribute to a key of the same name. Keys missing from the JSON leave their
 * defaults: null for the strings and Keywords, and false for the flags.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Util
{
    public class Broker
    {
        [JsonProperty("CompanyName")]
        public string CompanyName { get; internal set; }
        [JsonProperty("ServerURL")]
        public string ServerURL { get; internal set; }
        [JsonProperty("Keywords")]
        public List<string> Keywords { get; set; }
        [JsonProperty("RedisURL")]
        public string RedisURL { get; set; }
        [JsonProperty("RedisPW")]
        public string RedisPW { get; set; }
        [JsonProperty("HideMilliseconds")]
        public bool HideMilliseconds { get; set; }
        [JsonProperty("EnablePercentageFeature")]
        public bool EnablePercentageFeature { get; set; }

        [JsonProperty("CommissionAsPremium")]
        public bool CommissionAsPremium { get; set; }

        [JsonProperty("CompanyWebsite")]
        public string CompanyWebsite { get; set; }

        [JsonProperty("CompanyEmail")]
        public string CompanyEmail { get; set; }

        [JsonProperty("CompanyPhone")]
        public string CompanyPhone { get; set; }

        [JsonProperty("CompanyFacebook")]
        public string CompanyFacebook { get; set; }

        [JsonProperty("CompanyWhatsApp")]
        public string CompanyWhatsApp { get; set; }
        [JsonProperty("HasAdminLicense")]
        public bool HasAdminLicense { get; set; }
    }
}
