/*
 * Holds one position row of an open-history list for data binding, turning raw ids, dates and
 * amounts into display text. Setting UserID looks the user up in ApplicationManager and fills the
 * name, node, policy and percentage fields; setting PosCurrencyID picks the script that price
 * formatting, PnL, value and current price read later. Many setters raise OnPropertyChanged only
 * when the value changes, and some also write other properties, so TicketId has to be set before
 * PosType for ItemDescription to include it. The computed Formatted* getters build their text from
 * the current fields each time they are read.
 */
using System;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Forms;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items
{
    public class OpenHistoryItem : BaseItem, IDisposable
    {
        /// <summary>
        /// Fraction pair filled by the UserID setter from the user's percentage levels; both stay
        /// at 1 until a known user is assigned. Only secondPercentageVal reaches the display,
        /// through PercentageValue.
        /// </summary>
        private decimal firstPercentageVal = 1;
        private decimal secondPercentageVal = 1;

        private string _ItemDescription;
        /// <summary>
        /// Written by the PosType setter as TicketId followed by the enum name, so ticket 42 with a
        /// Buy type gives "42 Buy".
        /// </summary>
        public string ItemDescription
        {
            get { return _ItemDescription; }
            set
            {
                if (_ItemDescription!= value)
                {
                    _ItemDescription = value;
                    OnPropertyChanged();
                }
            }
        }

        private long _TicketId;
        public long TicketId
        {
            get { return _TicketId; }
            set
            {
                if (_TicketId != value)
                {
                    _TicketId = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Default row icon; bound views keep it unless IconSource is set.
        /// </summary>
        private string _IconSource = "Open.png";
        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                if (_IconSource != value)
                {
                    _IconSource = value;
                    OnPropertyChanged();
                }
            }
        }
        private bool _IsExpanded;
        /// <summary>
        /// Setting the flag also switches ExpandIconSource between the less and more chevron
        /// images, so views only need to bind the image.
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
                    _IsExpanded = value;
                    OnPropertyChanged();
                    if (_IsExpanded)
                        ExpandIconSource = "expand_less.png";
                    else
                        ExpandIconSource = "expand_more.png";
                }
            }
        }

        private string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set
            {
                if (_ExpandIconSource != value)
                {
                    _ExpandIconSource = value;
                    OnPropertyChanged();
                }
            }
        }

        private long _UserID;
        /// <summary>
        /// Resolves everything shown about the owning user from ApplicationManager. Nothing runs
        /// when the same id is assigned again, so a changed user cache is not picked up until the
        /// id changes.
        /// </summary>
        public long UserID
        {
            get { return _UserID; }
            set
            {
                if (_UserID!= value)
                {
                    _UserID = value;
                    // Without a signed-in app user no lookups run, and Username, Account, Parent
                    // and both policy names keep their "No Privilege" defaults.
                    if (ApplicationManager.appUser != null)
                    {
                        // A user id missing from ApplicationManager.Users also leaves the defaults
                        // and the 1/1 percentage pair in place.
                        if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(value))
                        {
                            Username = ApplicationManager.Users[value].GetUsername();
                            Account = ApplicationManager.GetUserNodeName(value);
                            // Parent is the node name of the user's ParentId, looked up the same
                            // way as Account.
                            Parent = ApplicationManager.GetUserNodeName(ApplicationManager.Users[value].ParentId);

                            // A policy name is copied only when the signed-in user's dictionary
                            // holds that policy id and IsPermission for the policy type is true;
                            // otherwise GenPolicy and ScrPolicy keep "No Privilege Policy".
                            if (ApplicationManager.appUser.ClientGenericPoliciesDicc.ContainsKey(ApplicationManager.Users[value].GenericPolicyId) &&
                                ApplicationManager.appUser.ClientGenericPoliciesDicc[ApplicationManager.Users[value].GenericPolicyId].IsPermission(PolicyType_Enum.ClientGeneric))
                            {
                                GenPolicy = ApplicationManager.appUser.ClientGenericPoliciesDicc[ApplicationManager.Users[value].GenericPolicyId].Name;
                            }
                            if (ApplicationManager.appUser.ClientScriptsPoliciesDicc.ContainsKey(ApplicationManager.Users[value].CurrencyPolicyId) &&
                                ApplicationManager.appUser.ClientScriptsPoliciesDicc[ApplicationManager.Users[value].CurrencyPolicyId].IsPermission(PolicyType_Enum.ClientScript))
                            {
                                ScrPolicy = ApplicationManager.appUser.ClientScriptsPoliciesDicc[ApplicationManager.Users[value].CurrencyPolicyId].Name;
                            }

                            // The dealer policy flags are tested in order 1 to 4 and the first
                            // true one wins, picking adjacent levels: with CanControlPercentage2
                            // true, the pair is level 1 and level 2, each divided by 100.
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
                                // With no control flag set, the second value is 0, so Percentage
                                // shows a formatted zero. The first value uses level 4 only when
                                // the percentage feature is enabled, and 1 otherwise.
                                firstPercentageVal = PercentageFeatureEnabled ? ApplicationManager.Users[value].PercentageLevel4 / 100 : 1;
                                secondPercentageVal = 0;
                            }
                        }
                    }
                }
            }
        }

        public bool PercentageFeatureEnabled => ApplicationManager.PercentageFeatureEnabled();

        /// <summary>
        /// Reverses the divide by 100 from the UserID setter: a level of 25 stored as 0.25 shows as
        /// 25 again, and Percentage then adds a "%" sign to the FormatMoney text.
        /// </summary>
        public decimal PercentageValue => secondPercentageVal * 100;

        public String Percentage
        {
            get
            {
                return ApplicationManager.FormatMoney(PercentageValue) + "%";
            }
        }

        /// <summary>
        /// This default text remains when the UserID lookups never find the user.
        /// </summary>
        private string _Parent = "No Privilege Node";
        public string Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _GenPolicy = "No Privilege Policy";
        public string GenPolicy
        {
            get
            {
                return _GenPolicy;
            }
            set
            {
                if (_GenPolicy != value)
                {
                    _GenPolicy = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _ScrPolicy = "No Privilege Policy";
        public string ScrPolicy
        {
            get
            {
                return _ScrPolicy;
            }
            set
            {
                if (_ScrPolicy != value)
                {
                    _ScrPolicy = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _Account = "No Privilege Node";
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _Username = "No Privilege Node";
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
                    _Username = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _ParentScriptName = "No Privilege Node";
        public string ParentScriptName
        {
            get
            {
                return _ParentScriptName;
            }
            set
            {
                if (_ParentScriptName != value)
                {
                    _ParentScriptName = value;
                    OnPropertyChanged();
                }
            }
        }

        private long _PosCurrencyID;
        /// <summary>
        /// Looks the id up in ApplicationManager.Scripts and keeps that script for every price, PnL
        /// and value getter below. An unknown id leaves script unchanged, so those getters return 0
        /// or unformatted text while it is still null.
        /// </summary>
        public long PosCurrencyID
        {
            get { return _PosCurrencyID; }
            set
            {
                if (_PosCurrencyID != value)
                {
                    _PosCurrencyID = value;
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(value))
                    {
                        script = ApplicationManager.Scripts[value];
                        // ScriptName is only filled when it is still empty, so a name set earlier
                        // is not overwritten by the script's own name.
                        if(String.IsNullOrEmpty(ScriptName))
                            ScriptName =  script.Name;

                        // ParentScriptName is set only when the script's ParentId is itself a
                        // known script; otherwise it keeps its default text.
                        if (ApplicationManager.Scripts.ContainsKey(script.ParentId))
                        {
                            ParentScriptName = ApplicationManager.Scripts[script.ParentId].Name;
                        }
                    }
                }
            }
        }

        private DateTime _PosDate;
        /// <summary>
        /// Storing a new date also refreshes FormattedPosDate through FormatSystemDateTime. Only
        /// the formatted text raises a change notification.
        /// </summary>
        public DateTime PosDate
        {
            get { return _PosDate; }
            set
            {
                if (_PosDate != value)
                {
                    _PosDate = value;
                    FormattedPosDate = ApplicationManager.FormatSystemDateTime(value, DateTimeFormat_Enum.DateTime);
                }
            }
        }

        private string _FormattedPosDate;
        public string FormattedPosDate
        {
            get { return _FormattedPosDate; }
            set
            {
                if (_FormattedPosDate != value)
                {
                    _FormattedPosDate = value;
                    OnPropertyChanged();
                }
            }

        }

        private decimal _OpenAmount;
        /// <summary>
        /// The amount, price and commission setters below raise no change notification; their
        /// Formatted* getters format the stored value each time they are read.
        /// </summary>
        public decimal OpenAmount
        {
            get { return _OpenAmount; }
            set
            {
                if (_OpenAmount != value)
                {
                    _OpenAmount = value;
                }
            }
        }

        public String FormattedOpenAmount
        {
            get { return ApplicationManager.FormatAmount(OpenAmount); }
        }

        private decimal _CloseAmount;
        public decimal CloseAmount
        {
            get { return _CloseAmount; }
            set
            {
                if (_CloseAmount != value)
                {
                    _CloseAmount = value;
                }
            }
        }

        public String FormattedCloseAmount
        {
            get { return ApplicationManager.FormatAmount(CloseAmount); }
        }

        private decimal _PosPrice;
        public decimal PosPrice
        {
            get { return _PosPrice; }
            set
            {
                if (_PosPrice != value)
                {
                    _PosPrice = value;
                }
            }
        }

        /// <summary>
        /// Uses the script's DecimalDigits when a script has been resolved, and the plain decimal
        /// text from String.Format otherwise.
        /// </summary>
        public String FormattedPosPrice
        {
            get
            {
                if (script != null)
                    return ApplicationManager.FormatPrice(PosPrice, script.DecimalDigits);

                return String.Format("{0}", PosPrice);
            }
        }

        private NewPosition_Enum _PosType;
        /// <summary>
        /// Raises its own change notification, then rebuilds ItemDescription from the current
        /// TicketId. A TicketId set afterwards does not update the description.
        /// </summary>
        public NewPosition_Enum PosType
        {
            get { return _PosType; }
            set
            {
                if (_PosType != value)
                {
                    _PosType = value;
                    OnPropertyChanged();
                    ItemDescription = string.Format("{0} {1}", TicketId, PosType);
                }
            }
        }

        private decimal _OpenCommission;
        public decimal OpenCommission
        {
            get { return _OpenCommission; }
            set
            {
                if (_OpenCommission != value)
                {
                    _OpenCommission = value;
                }
            }
        }

        public String FormattedOpenCommission
        {
            // The stored commission is negated before formatting, so a commission of 3 is shown as
            // FormatMoney(-3).
            get { return ApplicationManager.FormatMoney(OpenCommission * -1); }
        }

        private string _ScriptName;
        public String ScriptName
        {
            get { return _ScriptName; }
            set
            {
                if (_ScriptName != value)
                {
                    _ScriptName = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _MethodType;
        public String MethodType
        {
            get { return _MethodType; }
            set
            {
                if (_MethodType != value)
                {
                    _MethodType = value;
                    OnPropertyChanged();
                }
            }
        }

        private CommissionType_Enum _PolicyCommType;
        public CommissionType_Enum PolicyCommType
        {
            get { return _PolicyCommType; }
            set
            {
                if (_PolicyCommType != value)
                {
                    _PolicyCommType = value;
                }
            }
        }

        /// <summary>
        /// Returns the policy suffix " @(" + PolicyCommValue + the character from
        /// GetCommissionCharacter + ")". It is empty when there is no commission or the type is
        /// Nothing.
        /// </summary>
        public String FormattedPolicyOpenComm
        {
            get
            {
                if (OpenCommission == 0)
                    return "";
                if (PolicyCommType == CommissionType_Enum.Nothing) //using nothing to describe commission that could not be obtained.
                    return "";

                return string.Format(" @({0}{1})", PolicyCommValue, ApplicationManager.GetCommissionCharacter(PolicyCommType));
            }
        }

        private decimal _PolicyCommValue;
        public decimal PolicyCommValue
        {
            get { return _PolicyCommValue; }
            set
            {
                if (_PolicyCommValue != value)
                {
                    _PolicyCommValue = value;
                }
            }
        }

        private string _PosComment;
        public string PosComment
        {
            get { return _PosComment; }
            set
            {
                if (_PosComment != value)
                {
                    _PosComment = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Delegates to the resolved script with the full OpenAmount, the entry price and the side.
        /// Without a script it yields 0, which FormattedPosPnl then formats as money.
        /// </summary>
        public decimal PosPnl
        {
            get
            {
                if (script == null)
                    return 0;

                return script.CalculatePnL(OpenAmount, PosPrice, PosType, false);
            }

        }

        public String FormattedPosPnl
        {
            get
            {
                return ApplicationManager.FormatMoney(PosPnl);
            }
        }

        /// <summary>
        /// Buy positions are valued at the script's Bid and every other type at its Ask. The value
        /// is 0 until PosCurrencyID resolves a script.
        /// </summary>
        public decimal PosCurrentPrice
        {
            get
            {
                if (script == null)
                    return 0;

                if (PosType == NewPosition_Enum.Buy)
                    return script.Bid;
                return script.Ask;
            }
        }

        public String FormattedPosCurrentPrice
        {
            get
            {
                // Without a script PosCurrentPrice is 0, so this shows the unformatted "0".
                if (script == null)
                    return String.Format("{0}", PosCurrentPrice);

                return ApplicationManager.FormatPrice(PosCurrentPrice, script.DecimalDigits);
            }
        }

        /// <summary>
        /// Same pattern as PosPnl: the script's CalculateValue with the full OpenAmount, PosPrice
        /// and PosType, or 0 without a script.
        /// </summary>
        public decimal PosValue
        {
            get
            {
                if (script == null)
                    return 0;

                return script.CalculateValue(OpenAmount, PosPrice, PosType);
            }
        }

        public String FormattedPosValue
        {
            get
            {
                return ApplicationManager.FormatMoney(PosValue);
            }
        }

        /// <summary>
        /// Shared script object assigned by the PosCurrencyID setter and read by all the price, PnL
        /// and value getters.
        /// </summary>
        public BLL.Results.Script script = null;
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from calling Dispose(false) later for
            // an item already disposed this way.
            GC.SuppressFinalize(this);
        }
        private bool _disposed = false;
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                if (script != null)
                {
                    script.Dispose();
                    script = null;
                }
            }
            else
                _disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called on this item, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~OpenHistoryItem()
        {
            Dispose(false);
        }

    }
}
