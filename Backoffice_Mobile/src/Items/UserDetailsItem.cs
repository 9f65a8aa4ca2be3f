/*
 * Holds one user's details for display, keeping each raw value next to a display-ready string that
 * the raw setter recomputes. Raw setters such as TradingType, OpenDate, the boolean flags and the
 * policy IDs write their field directly and then assign a Formatted or Name property. Only those
 * assignments go through SetProperty and raise PropertyChanged. Name and policy lookups read
 * shared state in ApplicationManager: the Users dictionary and the policy dictionaries of appUser.
 * Some setters read other properties, so UserType must be set before the generic and scripts
 * policy IDs, and TermsAccepted before TermsAcceptedDate.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items
{
    /// <summary>
    /// Every setter compares with the current value before acting, so assigning a value equal to
    /// the field's default never runs the formatting. For example, assigning false to TermsAccepted
    /// on a new item leaves FormattedTermsAccepted null, while most other Yes/No strings start as
    /// "No".
    /// </summary>
    public class UserDetailsItem : BaseItem, IDisposable
    {
        TradingType_Enum _TradingType;
        /// <summary>
        /// Writes the field without notification and then derives the label: Margin_Trading gives
        /// "Margin Trading" and any other value gives "Physical Trading". Because of the equality
        /// check, assigning the enum's default value to a new item leaves FormattedTradingType
        /// null, so views should bind to the formatted property.
        /// </summary>
        public TradingType_Enum TradingType
        {
            get
            {
                return _TradingType;
            }
            set
            {
                if (_TradingType != value)
                {
                    _TradingType = value;
                    FormattedTradingType = (_TradingType == TradingType_Enum.Margin_Trading ? "Margin" : "Physical") + " Trading";
                }
            }
        }
        string _FormattedTradingType;
        public string FormattedTradingType
        {
            get
            {
                return _FormattedTradingType;
            }
            set
            {
                if (_FormattedTradingType != value)
                {
                    // SetProperty assigns and raises PropertyChanged with this property's name,
                    // which CallerMemberName supplies. SetProperty itself compares nothing, so the
                    // surrounding inequality check is what keeps an unchanged value from raising a
                    // notification.
                    SetProperty(ref _FormattedTradingType, value);
                }
            }
        }
        string _TelephonePass;
        public string TelephonePass
        {
            get
            {
                return _TelephonePass;
            }
            set
            {
                if (_TelephonePass != value)
                {
                    SetProperty(ref _TelephonePass, value);
                }
            }
        }
        string _Mobile;
        public string Mobile
        {
            get
            {
                return _Mobile;
            }
            set
            {
                if (_Mobile != value)
                {
                    SetProperty(ref _Mobile, value);
                }
            }
        }
        string _Email;
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                if (_Email != value)
                {
                    SetProperty(ref _Email, value);
                }
            }
        }
        string _Country;
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                if (_Country != value)
                {
                    SetProperty(ref _Country, value);
                }
            }
        }
        DateTime _OpenDate;
        /// <summary>
        /// The date is turned into text by ApplicationManager.FormatSystemDateTime with the
        /// DateTime and FromServer options. DateTime.MinValue is the field's default, so assigning
        /// it to a new item leaves FormattedOpenDate null.
        /// </summary>
        public DateTime OpenDate
        {
            get
            {
                return _OpenDate;
            }
            set
            {
                if (_OpenDate != value)
                {
                    _OpenDate = value;
                    FormattedOpenDate = ApplicationManager.FormatSystemDateTime(_OpenDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }
        string _FormattedOpenDate;
        public string FormattedOpenDate
        {
            get
            {
                return _FormattedOpenDate;
            }
            set
            {
                if (_FormattedOpenDate != value)
                {
                    SetProperty(ref _FormattedOpenDate, value);
                }
            }
        }
        DateTime _TermsAcceptedDate;
        /// <summary>
        /// The formatted date is produced only if TermsAccepted is already true when the date is
        /// assigned. If the date arrives first, FormattedTermsAcceptedDate stays unset, and
        /// changing TermsAccepted later does not run this formatting again.
        /// </summary>
        public DateTime TermsAcceptedDate
        {
            get
            {
                return _TermsAcceptedDate;
            }
            set
            {
                if (_TermsAcceptedDate != value)
                {
                    _TermsAcceptedDate = value;

                    if (TermsAccepted)
                        FormattedTermsAcceptedDate = ApplicationManager.FormatSystemDateTime(_TermsAcceptedDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }
        string _FormattedTermsAcceptedDate;
        public string FormattedTermsAcceptedDate
        {
            get
            {
                return _FormattedTermsAcceptedDate;
            }
            set
            {
                if (_FormattedTermsAcceptedDate != value)
                {
                    SetProperty(ref _FormattedTermsAcceptedDate, value);
                }
            }
        }
        bool _TermsAccepted;
        /// <summary>
        /// Maps true to "Yes" and false to "No". The formatted field has no initial value, so it
        /// stays null until this property actually changes.
        /// </summary>
        public bool TermsAccepted
        {
            get
            {
                return _TermsAccepted;
            }
            set
            {
                if (_TermsAccepted != value)
                {
                    _TermsAccepted = value;

                    FormattedTermsAccepted = _TermsAccepted ? "Yes" : "No";
                }
            }
        }
        string _FormattedTermsAccepted;
        public string FormattedTermsAccepted
        {
            get
            {
                return _FormattedTermsAccepted;
            }
            set
            {
                if (_FormattedTermsAccepted != value)
                {
                    SetProperty(ref _FormattedTermsAccepted, value);
                }
            }
        }
        long _CreatedById;
        /// <summary>
        /// The label is the creator's type prefix from CreatedByType followed by GetUsername, both
        /// taken from the matching entry in ApplicationManager.Users. When the ID is not in that
        /// dictionary the previous label stays, which on a new item is "No Privilege Node".
        /// </summary>
        public long CreatedById
        {
            get
            {
                return _CreatedById;
            }
            set
            {
                if (_CreatedById != value)
                {
                    _CreatedById = value;

                    // ContainsKey guards the two indexer reads that follow, which would otherwise
                    // throw KeyNotFoundException for an unknown creator.
                    if (ApplicationManager.Users.ContainsKey(CreatedById))
                        FormattedCreatedById = ApplicationManager.CreatedByType(ApplicationManager.Users[CreatedById].UserType) + ApplicationManager.Users[CreatedById].GetUsername();
                }
            }
        }
        string _FormattedCreatedById = "No Privilege Node";
        public string FormattedCreatedById
        {
            get
            {
                return _FormattedCreatedById;
            }
            set
            {
                if (_FormattedCreatedById != value)
                {
                    SetProperty(ref _FormattedCreatedById, value);
                }
            }
        }
        string _UserDescription;
        public string UserDescription
        {
            get
            {
                return _UserDescription;
            }
            set
            {
                if (_UserDescription != value)
                {
                    SetProperty(ref _UserDescription, value);
                }
            }
        }
        string _FirstName;
        /// <summary>
        /// Rebuilds UserDescription from both name parts on each change, joined by one space. An
        /// unset part concatenates as empty text, so a first name alone gives that name followed by
        /// a trailing space.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                if (_FirstName != value)
                {
                    _FirstName = value;
                    UserDescription = FirstName + " " + LastName;
                }
            }
        }
        /// <summary>
        /// Either name part changing rebuilds the same description, so the order in which FirstName
        /// and LastName are set does not affect the final text.
        /// </summary>
        string _LastName;
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                if (_LastName != value)
                {
                    _LastName = value;
                    UserDescription = FirstName + " " + LastName;
                }
            }
        }
        bool _IsExpanded;
        /// <summary>
        /// Swaps ExpandIconSource between expand_less.png when expanded and expand_more.png when
        /// collapsed. The icon field starts as expand_more.png to match the initial false.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _IsExpanded;
            }
            set
            {
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value);
                    // SetProperty runs before the icon swap, so handlers of the IsExpanded
                    // notification still see the old icon.
                    if (_IsExpanded)
                        ExpandIconSource = "expand_less.png";
                    else
                        ExpandIconSource = "expand_more.png";
                }
            }
        }
        string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource
        {
            get
            {
                return _ExpandIconSource;
            }
            set
            {
                if (_ExpandIconSource != value)
                {
                    SetProperty(ref _ExpandIconSource, value);
                }
            }
        }
        string _IconSource;
        public string IconSource
        {
            get
            {
                return _IconSource;
            }
            set
            {
                if (_IconSource != value)
                {
                    SetProperty(ref _IconSource, value);
                }
            }
        }
        string _FormattedUserType;
        public string FormattedUserType
        {
            get
            {
                return _FormattedUserType;
            }
            set
            {
                if (_FormattedUserType != value)
                {
                    SetProperty(ref _FormattedUserType, value);
                }
            }
        }
        UsersTypes_Enum _userType;
        /// <summary>
        /// Sets both IconSource and FormattedUserType for Client, Dealer, Office and Department.
        /// Any other enum value matches no case and leaves the previous icon and label in place.
        /// GenericPolicyID and ScriptsPolicyID read this property, so it should be set before them.
        /// </summary>
        public UsersTypes_Enum UserType
        {
            get
            {
                return _userType;
            }
            set
            {
                if (_userType != value)
                {
                    _userType = value;

                    switch (_userType)
                    {
                        case UsersTypes_Enum.Client:
                            IconSource = "Account.png";
                            FormattedUserType = "Client";
                            break;
                        case UsersTypes_Enum.Dealer:
                            IconSource = "Dealer.png";
                            FormattedUserType = "Dealer";
                            break;
                        case UsersTypes_Enum.Office:
                            IconSource = "Office.png";
                            FormattedUserType = "Office";
                            break;
                        case UsersTypes_Enum.Department:
                            IconSource = "Department.png";
                            FormattedUserType = "Department";
                            break;
                    }
                }
            }
        }
        string _Username;
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                if (_Username != value)
                {
                    SetProperty(ref _Username, value);
                }
            }
        }
        long _AccountId;
        public long AccountId
        {
            get
            {
                return _AccountId;
            }
            set
            {
                if (_AccountId != value)
                {
                    SetProperty(ref _AccountId, value);
                }
            }
        }
        long _GenericPolicyID;
        /// <summary>
        /// Looks up the name in appUser's client dictionary for Client and Office users, and in the
        /// dealer dictionary for Dealer and Department users. The name is used only when the ID
        /// exists and IsPermission accepts the matching generic policy type. On any miss, including
        /// a null appUser or another user type, GenericPolicyName keeps its current text, which
        /// starts as "No Privilege Policy".
        /// </summary>
        public long GenericPolicyID
        {
            get
            {
                return _GenericPolicyID;
            }
            set
            {
                if (_GenericPolicyID != value)
                {
                    _GenericPolicyID = value;



                    // UserType is read at the moment the ID is assigned, so an ID set while
                    // UserType still holds its default follows whichever branch that default
                    // selects.
                    if (ApplicationManager.appUser != null && (UserType == UsersTypes_Enum.Client || UserType == UsersTypes_Enum.Office))
                    {
                        // The ID must both exist and pass IsPermission. A policy that exists but
                        // fails the permission check is handled like a missing one.
                        if (ApplicationManager.appUser.ClientGenericPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.ClientGenericPoliciesDicc[value].IsPermission(PolicyType_Enum.ClientGeneric))
                        {
                            GenericPolicyName = ApplicationManager.appUser.ClientGenericPoliciesDicc[value].Name;
                        }
                    }
                    else if (ApplicationManager.appUser != null && (UserType == UsersTypes_Enum.Dealer || UserType == UsersTypes_Enum.Department))
                    {
                        if (ApplicationManager.appUser.DealerGenericPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.DealerGenericPoliciesDicc[value].IsPermission(PolicyType_Enum.DealerGeneric))
                        {
                            GenericPolicyName = ApplicationManager.appUser.DealerGenericPoliciesDicc[value].Name;
                        }
                    }
                }
            }
        }
        string _GenericPolicyName = "No Privilege Policy";
        public string GenericPolicyName
        {
            get
            {
                return _GenericPolicyName;
            }
            set
            {
                if (_GenericPolicyName != value)
                {
                    SetProperty(ref _GenericPolicyName, value);
                }
            }
        }
        long _ScriptsPolicyID;
        /// <summary>
        /// Uses the same branching as GenericPolicyID, but with the scripts dictionaries and the
        /// ClientScript or DealerScript checks. A miss leaves ScriptsPolicyName unchanged.
        /// </summary>
        public long ScriptsPolicyID
        {
            get
            {
                return _ScriptsPolicyID;
            }
            set
            {
                if (_ScriptsPolicyID != value)
                {
                    _ScriptsPolicyID = value;


                    if (ApplicationManager.appUser != null && (UserType == UsersTypes_Enum.Client || UserType == UsersTypes_Enum.Office))
                    {
                        if (ApplicationManager.appUser.ClientScriptsPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.ClientScriptsPoliciesDicc[value].IsPermission(PolicyType_Enum.ClientScript))
                        {
                            ScriptsPolicyName = ApplicationManager.appUser.ClientScriptsPoliciesDicc[value].Name;
                        }
                    }
                    else if (ApplicationManager.appUser != null && (UserType == UsersTypes_Enum.Dealer || UserType == UsersTypes_Enum.Department))
                    {
                        if (ApplicationManager.appUser.DealerScriptsPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.DealerScriptsPoliciesDicc[value].IsPermission(PolicyType_Enum.DealerScript))
                        {
                            ScriptsPolicyName = ApplicationManager.appUser.DealerScriptsPoliciesDicc[value].Name;
                        }
                    }
                }
            }
        }
        string _ScriptsPolicyName = "No Privilege Policy";
        public string ScriptsPolicyName
        {
            get
            {
                return _ScriptsPolicyName;
            }
            set
            {
                if (_ScriptsPolicyName != value)
                {
                    SetProperty(ref _ScriptsPolicyName, value);
                }
            }
        }
        long _RoboDealerPolicyID;
        /// <summary>
        /// Unlike the generic and scripts IDs, this lookup ignores UserType and always writes a
        /// name: the policy's Name when it is found and permitted, otherwise "No Privilege Policy".
        /// The initial "Not Assigned" therefore survives only while the setter has never run.
        /// Assigning 0 to a new item does not run it, because 0 equals the field default.
        /// </summary>
        public long RoboDealerPolicyID
        {
            get
            {
                return _RoboDealerPolicyID;
            }
            set
            {
                if (_RoboDealerPolicyID != value)
                {
                    _RoboDealerPolicyID = value;

                    if (ApplicationManager.appUser != null && ApplicationManager.appUser.RoboDealerPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.RoboDealerPoliciesDicc[value].IsPermission(PolicyType_Enum.Robo))
                    {
                        RoboDealerPolicyName = ApplicationManager.appUser.RoboDealerPoliciesDicc[value].Name;
                    }
                    else
                        RoboDealerPolicyName = "No Privilege Policy";

                }
            }
        }
        string _RoboDealerPolicyName = "Not Assigned";
        public string RoboDealerPolicyName
        {
            get
            {
                return _RoboDealerPolicyName;
            }
            set
            {
                if (_RoboDealerPolicyName != value)
                {
                    SetProperty(ref _RoboDealerPolicyName, value);
                }
            }
        }
        long _AccountCopierPolicyID;
        /// <summary>
        /// Follows the RoboDealerPolicyID pattern with AccountCopierPoliciesDicc and the Copier
        /// type. A missing, unpermitted or null-appUser lookup replaces "Not Assigned" with "No
        /// Privilege Policy".
        /// </summary>
        public long AccountCopierPolicyID
        {
            get
            {
                return _AccountCopierPolicyID;
            }
            set
            {
                if (_AccountCopierPolicyID != value)
                {
                    _AccountCopierPolicyID = value;

                    if (ApplicationManager.appUser != null && ApplicationManager.appUser.AccountCopierPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.AccountCopierPoliciesDicc[value].IsPermission(PolicyType_Enum.Copier))
                    {
                        AccountCopierPolicyName = ApplicationManager.appUser.AccountCopierPoliciesDicc[value].Name;
                    }
                    else
                        AccountCopierPolicyName = "No Privilege Policy";
                }
            }
        }
        string _AccountCopierPolicyName = "Not Assigned";
        public string AccountCopierPolicyName
        {
            get
            {
                return _AccountCopierPolicyName;
            }
            set
            {
                if (_AccountCopierPolicyName != value)
                {
                    SetProperty(ref _AccountCopierPolicyName, value);
                }
            }
        }
        long _AgentCommissionPolicyID;
        /// <summary>
        /// Same pattern as RoboDealerPolicyID, with AgentCommissionPoliciesDicc checked against the
        /// Agent policy type.
        /// </summary>
        public long AgentCommissionPolicyID
        {
            get
            {
                return _AgentCommissionPolicyID;
            }
            set
            {
                if (_AgentCommissionPolicyID != value)
                {
                    _AgentCommissionPolicyID = value;

                    if (ApplicationManager.appUser != null && ApplicationManager.appUser.AgentCommissionPoliciesDicc.ContainsKey(value) && ApplicationManager.appUser.AgentCommissionPoliciesDicc[value].IsPermission(PolicyType_Enum.Agent))
                    {
                        AgentCommissionPolicyName = ApplicationManager.appUser.AgentCommissionPoliciesDicc[value].Name;
                    }
                    else
                        AgentCommissionPolicyName = "No Privilege Policy";
                }
            }
        }
        string _AgentCommissionPolicyName = "Not Assigned";
        public string AgentCommissionPolicyName
        {
            get
            {
                return _AgentCommissionPolicyName;
            }
            set
            {
                if (_AgentCommissionPolicyName != value)
                {
                    SetProperty(ref _AgentCommissionPolicyName, value);
                }
            }
        }
        string _BlockFrequentTradesSeconds;
        /// <summary>
        /// Kept as text exactly as supplied; no parsing or range check happens here.
        /// </summary>
        public string BlockFrequentTradesSeconds
        {
            get
            {
                return _BlockFrequentTradesSeconds;
            }
            set
            {
                if (_BlockFrequentTradesSeconds != value)
                {
                    SetProperty(ref _BlockFrequentTradesSeconds, value);
                }
            }
        }
        bool _ignoreliquidation;
        /// <summary>
        /// This and the boolean flags below store the value and map it to "Yes" or "No". Their
        /// formatted fields start at "No", which agrees with the false default, so an unchanged
        /// flag still shows a consistent label.
        /// </summary>
        public bool Ignoreliquidation
        {
            get
            {
                return _ignoreliquidation;
            }
            set
            {
                if (_ignoreliquidation != value)
                {
                    _ignoreliquidation = value;

                    FormattedIgnoreliquidation = _ignoreliquidation ? "Yes" : "No";
                }
            }
        }
        string _FormattedIgnoreliquidation = "No";
        public string FormattedIgnoreliquidation
        {
            get
            {
                return _FormattedIgnoreliquidation;
            }
            set
            {
                if (_FormattedIgnoreliquidation != value)
                {
                    SetProperty(ref _FormattedIgnoreliquidation, value);
                }
            }
        }
        bool _Demo;
        public bool Demo
        {
            get
            {
                return _Demo;
            }
            set
            {
                if (_Demo != value)
                {
                    _Demo = value;

                    FormattedDemo = _Demo ? "Yes" : "No";
                }
            }
        }
        string _FormattedDemo = "No";
        public string FormattedDemo
        {
            get
            {
                return _FormattedDemo;
            }
            set
            {
                if (_FormattedDemo != value)
                {
                    SetProperty(ref _FormattedDemo, value);
                }
            }
        }
        bool _AllowMultiSession;
        public bool AllowMultiSession
        {
            get
            {
                return _AllowMultiSession;
            }
            set
            {
                if (_AllowMultiSession != value)
                {
                    _AllowMultiSession = value;

                    FormattedMultiSession = _AllowMultiSession ? "Yes" : "No";
                }
            }
        }
        string _FormattedMultiSession = "No";
        public string FormattedMultiSession
        {
            get
            {
                return _FormattedMultiSession;
            }
            set
            {
                if (_FormattedMultiSession != value)
                {
                    SetProperty(ref _FormattedMultiSession, value);
                }
            }
        }
        bool _ValidateMoneyBeforeEntry;
        public bool ValidateMoneyBeforeEntry
        {
            get
            {
                return _ValidateMoneyBeforeEntry;
            }
            set
            {
                if (_ValidateMoneyBeforeEntry != value)
                {
                    _ValidateMoneyBeforeEntry = value;

                    FormattedValidateMoneyBeforeEntry = _ValidateMoneyBeforeEntry ? "Yes" : "No";
                }
            }
        }
        string _FormattedValidateMoneyBeforeEntry = "No";
        public string FormattedValidateMoneyBeforeEntry
        {
            get
            {
                return _FormattedValidateMoneyBeforeEntry;
            }
            set
            {
                if (_FormattedValidateMoneyBeforeEntry != value)
                {
                    SetProperty(ref _FormattedValidateMoneyBeforeEntry, value);
                }
            }
        }
        bool _ValidateMoneyBeforeClose;
        public bool ValidateMoneyBeforeClose
        {
            get
            {
                return _ValidateMoneyBeforeClose;
            }
            set
            {
                if (_ValidateMoneyBeforeClose != value)
                {
                    _ValidateMoneyBeforeClose = value;

                    FormattedValidateMoneyBeforeClose = _ValidateMoneyBeforeClose ? "Yes" : "No";
                }
            }
        }
        string _FormattedValidateMoneyBeforeClose = "No";
        public string FormattedValidateMoneyBeforeClose
        {
            get
            {
                return _FormattedValidateMoneyBeforeClose;
            }
            set
            {
                if (_FormattedValidateMoneyBeforeClose != value)
                {
                    SetProperty(ref _FormattedValidateMoneyBeforeClose, value);
                }
            }
        }
        bool _Locked;
        public bool Locked
        {
            get
            {
                return _Locked;
            }
            set
            {
                if (_Locked != value)
                {
                    _Locked = value;

                    FormattedLocked = _Locked ? "Yes" : "No";
                }
            }
        }
        string _FormattedLocked = "No";
        public string FormattedLocked
        {
            get
            {
                return _FormattedLocked;
            }
            set
            {
                if (_FormattedLocked != value)
                {
                    SetProperty(ref _FormattedLocked, value);
                }
            }
        }
        long _UserId;
        /// <summary>
        /// Derives Parent and the percentage pair from the user's entry in
        /// ApplicationManager.Users. Nothing happens when appUser or Users is null or the ID is
        /// absent. In that case Parent stays at "No Privilege Node" and both percentages stay at 1,
        /// so Percentage reads as FormatMoney(100) followed by "%".
        /// </summary>
        public long UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (_UserId != value)
                {
                    _UserId = value;

                    if (ApplicationManager.appUser != null && ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(value))
                    {
                        // Parent is written straight to its field without PropertyChanged, so only
                        // views that read it after this setter ran see the new text. A ParentId
                        // that is missing from Users leaves the previous text.
                        if (ApplicationManager.Users.ContainsKey(ApplicationManager.Users[value].ParentId))
                        {
                            _Parent = ApplicationManager.GetUserNodeName(ApplicationManager.Users[value].ParentId, false, false);
                        }
                        // The first CanControlPercentage flag that is true on appUser's dealer
                        // generic policy decides which pair is read. Flag 1 gives 1 and level 1,
                        // flag 2 gives levels 1 and 2, flag 3 gives levels 2 and 3, and flag 4
                        // gives levels 3 and 4. Each level is divided by 100, and Percentage
                        // multiplies secondPercentageVal back by 100 before formatting.
                        if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1)
                        {
                            firstPercentageVal = 1;
                            secondPercentageVal = ApplicationManager.Users[value].PercentageLevel1 / 100;
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2)
                        {
                            firstPercentageVal = ApplicationManager.Users[value].PercentageLevel1 / 100;
                            secondPercentageVal = ApplicationManager.Users[value].PercentageLevel2 / 100;
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3)
                        {
                            firstPercentageVal = ApplicationManager.Users[value].PercentageLevel2 / 100;
                            secondPercentageVal = ApplicationManager.Users[value].PercentageLevel3 / 100;
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4)
                        {
                            firstPercentageVal = ApplicationManager.Users[value].PercentageLevel3 / 100;
                            secondPercentageVal = ApplicationManager.Users[value].PercentageLevel4 / 100;
                        }
                        else
                        {
                            // With no flag set, the second value is 0, so Percentage shows 0
                            // formatted as money plus "%". The first value is level 4 divided by
                            // 100 when the feature is enabled, and 1 otherwise.
                            firstPercentageVal = PercentageFeatureEnabled ? ApplicationManager.Users[value].PercentageLevel4 / 100 : 1;
                            secondPercentageVal = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Both start at 1 and change only through the UserId setter; Percentage reads only
        /// secondPercentageVal.
        /// </summary>
        decimal firstPercentageVal = 1;
        decimal secondPercentageVal = 1;
        /// <summary>
        /// Computed on every read from secondPercentageVal and raises no notification of its own,
        /// so a view sees a new value only if it reads again after UserId changes.
        /// </summary>
        public string Percentage
        {
            get
            {
                return ApplicationManager.FormatMoney(secondPercentageVal * 100) + "%";
            }
        }
        /// <summary>
        /// Asks ApplicationManager on every read rather than caching. The UserId fallback branch
        /// reads it once, at assignment time.
        /// </summary>
        public bool PercentageFeatureEnabled
        {
            get
            {
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }
        string _Parent = "No Privilege Node";
        public string Parent
        {
            get
            {
                return _Parent;
            }
        }

        #region IDisposable Support
        private bool _disposed; // To detect redundant calls

        /// <summary>
        /// Dispose releases nothing: it only records disposal in _disposed. SuppressFinalize then
        /// stops the finalizer from running after an explicit call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A repeated call returns early; the disposing flag is not consulted because there is
        /// nothing to free.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called, and it has the same effect of setting
        /// _disposed.
        /// </summary>
        ~UserDetailsItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
