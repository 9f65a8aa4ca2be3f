/*
 * Holds the signed-in user's account values and policy collections. Most setters are internal, so
 * only this assembly assigns them; FirstName and the contents of the policy collections can be
 * changed from anywhere. Every collection starts empty rather than null, so code can read or add
 * without a null check.
 */
using System.Collections.Concurrent;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using System.Collections.Generic;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class AppUser
    {
        #region [User]
        public long Id { get; internal set; }
        public string FirstName { get; set; }
        public string LastName { get; internal set; }
        public string UserName { get; internal set; }
        public UsersTypes_Enum UserTypeId { get; internal set; }
        public long ParentId { get; internal set; }
        public bool ForceChangePw { get; internal set; }
        public bool CanTransferMoney { get; internal set; }
        public double GmtOffset { get; internal set; }
        public double ServerGmtOffset { get; internal set; }
        public int AmountScaleValue { get; internal set; }
        public bool isMultiSession { get; internal set; }
        #endregion [User]

        #region [Policies]
        public string RedisKey { get; internal set; }
        /// <summary>
        /// A single DealerGenericPolicy object, separate from DealerGenericPoliciesDicc, also
        /// created when the AppUser is constructed.
        /// </summary>
        public DealerGenericPolicy DealerGenericPolicy { get; internal set; } = new DealerGenericPolicy();
        /// <summary>
        /// There is one dictionary of BasePolicy per category, keyed by long, each created with the
        /// AppUser, so a new AppUser starts with no policies.
        /// </summary>
        public ObservableConcurrentDictionary<long, BasePolicy> DealerGenericPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> DealerScriptsPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> ClientGenericPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> ClientScriptsPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> RoboDealerPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> AccountCopierPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        public ObservableConcurrentDictionary<long, BasePolicy> AgentCommissionPoliciesDicc { get; internal set; } = new ObservableConcurrentDictionary<long, BasePolicy>();
        /// <summary>
        /// The CanControl lists are public fields, not properties, so any code can replace them as
        /// well as add to them. Each list's category name matches one dictionary above.
        /// </summary>
        public List<long> CanControlDealerGenericPoliciesIds = new List<long>();
        public List<long> CanControlDealerScriptsPoliciesIds = new List<long>();
        public List<long> CanControlClientGenericPoliciesIds = new List<long>();
        public List<long> CanControlClientScriptsPoliciesIds = new List<long>();
        public List<long> CanControlRoboDealerPoliciesIds = new List<long>();
        public List<long> CanControlAccountCopierPoliciesIds = new List<long>();
        public List<long> CanControlAgentCommissionPoliciesIds = new List<long>();
        #endregion [Policies]
    }
}
