/*
 * Serialised by Newtonsoft.Json, each credential written under the camel-case key in its
 * JsonProperty attribute, such as companyName and userName.
 */
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Models
{
    /// <summary>
    /// Request body of the login call.
    /// </summary>
    public class LoginModel
    {
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }
    }
}
