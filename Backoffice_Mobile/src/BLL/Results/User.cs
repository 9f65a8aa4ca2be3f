/*
 * Holds a user record mapped from JSON onto Message: type, names, lock and demo flags, level
 * percentages and policy ids, three of which default to -1. NodeText and GetUsername read
 * ApplicationManager state on each call rather than stored data. GetUsername hides names from a
 * dealer whose generic policy forbids client names. Disposal only records a flag.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class User : Backoffice_Mobile.BLL.Generices.Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("userType")]
        public UsersTypes_Enum UserType { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("locked")]
        public bool Locked { get; set; }

        [JsonProperty("genericPolicyId")]
        public long GenericPolicyId { get; set; }

        [JsonProperty("whiteLabel")]
        public bool WhiteLabel { get; set; }

        [JsonProperty("percentageLevel1")]
        public decimal PercentageLevel1 { get; set; }

        [JsonProperty("percentageLevel2")]
        public decimal PercentageLevel2 { get; set; }

        [JsonProperty("percentageLevel3")]
        public decimal PercentageLevel3 { get; set; }

        [JsonProperty("percentageLevel4")]
        public decimal PercentageLevel4 { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("accountId")]
        public long AccountId { get; set; }

        [JsonProperty("demo")]
        public bool Demo { get; set; }

        [JsonProperty("currencyPolicyId")]
        public long CurrencyPolicyId { get; set; }

        [JsonProperty("parentId")]
        public long ParentId { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }


        /// <summary>
        /// The id starts at -1 and stays there if the JSON lacks the key, because Newtonsoft only
        /// sets the keys it finds. The same holds for the two ids below.
        /// </summary>
        [JsonProperty("accountMirroringPolicyId")]
        public long AccountMirroringPolicyId { get; set; } = -1;

        [JsonProperty("roboDealerPolicyId")]
        public long RoboDealerPolicyId { get; set; } = -1;

        [JsonProperty("agentCommissionPolicyId")]
        public long AgentCommissionPolicyId { get; set; } = -1;


        /// <summary>
        /// The value is computed on every read by ApplicationManager.GetUserNodeName(Id) and not
        /// cached, so it follows the current Id.
        /// </summary>
        public string NodeText
        {
            get
            {
                return ApplicationManager.GetUserNodeName(Id);
            }
        }
        /// <summary>
        /// Stars is returned only when a dealer generic policy is loaded, CanSeeClientNames is
        /// false and UserType is Client or Office. For example, a Client under such a policy gets
        /// Stars, while any other type, or a null appUser, yields UserName. If anything throws,
        /// HandleException receives the exception and the plain UserName is returned.
        /// </summary>
        public string GetUsername()
        {
            try
            {
                if (ApplicationManager.appUser?.DealerGenericPolicy!=null)
                {
                    if (!ApplicationManager.appUser.DealerGenericPolicy.CanSeeClientNames && (UserType == UsersTypes_Enum.Client || UserType==UsersTypes_Enum.Office))
                    {
                        return ApplicationManager.Stars;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
            return UserName;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~User()
        {
            Dispose(false);
        }
    }
}
