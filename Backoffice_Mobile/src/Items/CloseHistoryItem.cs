/*
 * Holds one closed position as a bindable item for a history list, keeping raw values alongside
 * preformatted strings for display. Setting UserID or PosCurrencyID reads ApplicationManager's
 * user, policy and script tables to fill the display names, policy names, percentage pair and the
 * script whose decimal digits format prices; lookups that find no match leave the fields at their
 * current values, which start as placeholders. Several setters derive other properties, so
 * assignment order matters: TicketId before PosType, PosCurrencyID before the price strings are
 * read, and OpenPosAmount and CloseAmount before FormattedOpenCommission. Most setters skip equal
 * values and go through SetProperty; UserID, PosCurrencyID, the two amounts and the two dates
 * assign their fields directly.
 */
using System;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class CloseHistoryItem : ViewsModels.BaseItem, IDisposable
    {
        string _ItemDescription;

        public string ItemDescription
        {
            get { return _ItemDescription; }
            set
            {
                // The inequality check skips SetProperty when the value is unchanged; every
                // notifying setter below uses the same guard.
                if (_ItemDescription != value)
                {
                    this.SetProperty(ref _ItemDescription, value, nameof(ItemDescription));
                }
            }
        }

        /// <summary>
        /// Default row icon, kept until a caller assigns another file name.
        /// </summary>
        string _IconSource = "Close.png";

        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                if (_IconSource != value)
                {
                    this.SetProperty(ref _IconSource, value, nameof(IconSource));
                }
            }
        }

        bool _IsExpanded;

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    this.SetProperty(ref _IsExpanded, value, nameof(IsExpanded));
                    // Keeps the chevron in step with the state: expanded shows expand_less,
                    // collapsed shows expand_more, which matches the field defaults of false and
                    // expand_more.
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
            get { return _ExpandIconSource; }
            set
            {
                if (_ExpandIconSource != value)
                {
                    this.SetProperty(ref _ExpandIconSource, value, nameof(ExpandIconSource));
                }
            }
        }

        long _UserID;
        public long UserID
        {
            get
            {
                return _UserID;
            }
            set
            {
                if (_UserID != value)
                {
                    // The ID is stored directly, without SetProperty, and is stored even when the
                    // lookups below find nothing, so assigning the same ID again will not retry
                    // them.
                    _UserID = value;
                    // Every lookup needs both the signed-in user and the user table; if either is
                    // null or the ID is absent, Username, Account, Parent, both policy names and
                    // the percentage pair keep their current values.
                    if (ApplicationManager.appUser != null && ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(value))
                    {
                        Username = ApplicationManager.Users[value].GetUsername();
                        Account = ApplicationManager.GetUserNodeName(value, false, true);
                        // Parent is the node name of the user's ParentId, looked up with the same
                        // flags as Account.
                        Parent = ApplicationManager.GetUserNodeName(ApplicationManager.Users[value].ParentId, false, true);
                        // A policy name is shown only when the policy exists in the signed-in
                        // user's dictionary and IsPermission passes for the ClientGeneric type;
                        // otherwise GenPolicy keeps its current value.
                        if (ApplicationManager.appUser.ClientGenericPoliciesDicc.ContainsKey(ApplicationManager.Users[value].GenericPolicyId))
                        {
                            if (ApplicationManager.appUser.ClientGenericPoliciesDicc[ApplicationManager.Users[value].GenericPolicyId].IsPermission(PolicyType_Enum.ClientGeneric))
                                GenPolicy = ApplicationManager.appUser.ClientGenericPoliciesDicc[ApplicationManager.Users[value].GenericPolicyId].Name;
                        }
                        // The script policy is keyed by the user's CurrencyPolicyId and checked
                        // against the ClientScript type, the same way as the generic policy above.
                        if (ApplicationManager.appUser.ClientScriptsPoliciesDicc.ContainsKey(ApplicationManager.Users[value].CurrencyPolicyId))
                        {
                            if (ApplicationManager.appUser.ClientScriptsPoliciesDicc[ApplicationManager.Users[value].CurrencyPolicyId].IsPermission(PolicyType_Enum.ClientScript))
                                ScrPolicy = ApplicationManager.appUser.ClientScriptsPoliciesDicc[ApplicationManager.Users[value].CurrencyPolicyId].Name;
                        }

                        // The first CanControlPercentageN flag that is true picks the pair: levels
                        // N-1 and N, each divided by 100, with a fixed 1 as the first value when N
                        // is 1. Example: if only CanControlPercentage3 is set, the pair comes from
                        // PercentageLevel2 and PercentageLevel3.
                        if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1)
                        {
                            firstPercentageVal = 1;
                            secondPercentageVal = (ApplicationManager.Users[value].PercentageLevel1 / 100);
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2)
                        {
                            firstPercentageVal = (ApplicationManager.Users[value].PercentageLevel1 / 100);
                            secondPercentageVal = (ApplicationManager.Users[value].PercentageLevel2 / 100);
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3)
                        {
                            firstPercentageVal = (ApplicationManager.Users[value].PercentageLevel2 / 100);
                            secondPercentageVal = (ApplicationManager.Users[value].PercentageLevel3 / 100);
                        }
                        else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4)
                        {
                            firstPercentageVal = (ApplicationManager.Users[value].PercentageLevel3 / 100);
                            secondPercentageVal = (ApplicationManager.Users[value].PercentageLevel4 / 100);
                        }
                        else
                        {
                            // With no flag set, the first value depends on
                            // PercentageFeatureEnabled as read at this moment, and the second is
                            // 0, so Percentage then shows a formatted 0 followed by %.
                            firstPercentageVal = PercentageFeatureEnabled ? (ApplicationManager.Users[value].PercentageLevel4 / 100) : 1;
                            secondPercentageVal = 0;
                        }
                    }
                }
            }
        }

        long _PosCurrencyID;
        public long PosCurrencyID
        {
            get
            {
                return _PosCurrencyID;
            }
            set
            {
                if (_PosCurrencyID != value)
                {
                    _PosCurrencyID = value;
                    // An unknown ID or a null script table leaves script as it was, null at first,
                    // so the price strings fall back to the unformatted decimal.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(value))
                    {
                        script = ApplicationManager.Scripts[value];
                        // ScriptName is filled only while it is still null or empty, so a name
                        // assigned before PosCurrencyID is kept.
                        if (string.IsNullOrEmpty(ScriptName))
                            ScriptName = script.Name;
                        // ParentScriptName keeps its current value, "No Privilege Node" at first,
                        // when the parent script is not in the table.
                        if (ApplicationManager.Scripts.ContainsKey(script.ParentId))
                            ParentScriptName = ApplicationManager.Scripts[script.ParentId].Name;
                    }
                }
            }
        }

        string _ClientTelePass;

        public string ClientTelePass
        {
            get { return _ClientTelePass; }
            set
            {
                if (_ClientTelePass != value)
                {
                    this.SetProperty(ref _ClientTelePass, value, nameof(ClientTelePass));
                }
            }
        }

        string _CloseComment;

        public string CloseComment
        {
            get { return _CloseComment; }
            set
            {
                if (_CloseComment != value)
                {
                    this.SetProperty(ref _CloseComment, value, nameof(CloseComment));
                }
            }
        }

        decimal _CloseCommission;

        public decimal CloseCommission
        {
            get { return _CloseCommission; }
            set
            {
                if (_CloseCommission != value)
                {
                    this.SetProperty(ref _CloseCommission, value, nameof(CloseCommission));
                }
            }
        }

        /// <summary>
        /// Shows the commission with its sign reversed: a CloseCommission of 5 is passed to
        /// FormatMoney as -5.
        /// </summary>
        public string FormattedCloseCommission
        {
            get { return ApplicationManager.FormatMoney(CloseCommission * -1); }
        }

        decimal _OpenCommission;

        public decimal OpenCommission
        {
            get { return _OpenCommission; }
            set
            {
                if (_OpenCommission != value)
                {
                    this.SetProperty(ref _OpenCommission, value, nameof(OpenCommission));
                }
            }
        }

        public string FormattedOpenCommission
        {
            // Prorates the open commission to the closed part and reverses its sign:
            // OpenCommission 10, OpenPosAmount 1000 and CloseAmount 250 give 10 * -1 * 0.25 =
            // -2.5. A zero OpenPosAmount makes the decimal division throw DivideByZeroException.
            get { return ApplicationManager.FormatMoney(OpenCommission * -1 * (CloseAmount / OpenPosAmount)); }
        }

        decimal _CloseProfit;

        public decimal CloseProfit
        {
            get { return _CloseProfit; }
            set
            {
                if (_CloseProfit != value)
                {
                    this.SetProperty(ref _CloseProfit, value, nameof(CloseProfit));
                }
            }
        }

        public string FormattedCloseProfit
        {
            // The profit is shown with its sign reversed, the same way as the close commission.
            get { return ApplicationManager.FormatMoney(CloseProfit * -1); }
        }

        decimal _CloseRefCurrencyPrice;

        public decimal CloseRefCurrencyPrice
        {
            get { return _CloseRefCurrencyPrice; }
            set
            {
                if (_CloseRefCurrencyPrice != value)
                {
                    this.SetProperty(ref _CloseRefCurrencyPrice, value, nameof(CloseRefCurrencyPrice));
                }
            }
        }

        public string FormattedCloseRefCurrencyPrice
        {
            get
            {
                // Uses the script's DecimalDigits once PosCurrencyID has resolved a script;
                // otherwise the raw decimal is written with default formatting.
                if (script != null)
                {
                    return ApplicationManager.FormatPrice(CloseRefCurrencyPrice, script.DecimalDigits);
                }
                else
                {
                    return string.Format("{0}", CloseRefCurrencyPrice);
                }
            }
        }

        decimal _ClosePrice;

        public decimal ClosePrice
        {
            get { return _ClosePrice; }
            set
            {
                if (_ClosePrice != value)
                {
                    this.SetProperty(ref _ClosePrice, value, nameof(ClosePrice));
                }
            }
        }

        public string FormattedClosePrice
        {
            get
            {
                // Same fallback as the reference price: script digits when available, plain
                // decimal text otherwise.
                if (script != null)
                {
                    return ApplicationManager.FormatPrice(ClosePrice, script.DecimalDigits);
                }
                else
                {
                    return string.Format("{0}", ClosePrice);
                }
            }
        }

        decimal _OpenPrice;

        public decimal OpenPrice
        {
            get { return _OpenPrice; }
            set
            {
                if (_OpenPrice != value)
                {
                    this.SetProperty(ref _OpenPrice, value, nameof(OpenPrice));
                }
            }
        }

        public string FormattedOpenPrice
        {
            get
            {
                // Same fallback as the other price strings, applied to the opening price.
                if (script != null)
                {
                    return ApplicationManager.FormatPrice(OpenPrice, script.DecimalDigits);
                }
                else
                {
                    return string.Format("{0}", OpenPrice);
                }
            }
        }

        long _OpenTicketID;

        public long OpenTicketID
        {
            get { return _OpenTicketID; }
            set
            {
                if (_OpenTicketID != value)
                {
                    this.SetProperty(ref _OpenTicketID, value, nameof(OpenTicketID));
                }
            }
        }

        decimal _OpenPosAmount;

        public decimal OpenPosAmount
        {
            get { return _OpenPosAmount; }
            set
            {
                if (_OpenPosAmount != value)
                {
                    // Stored without SetProperty; FormattedOpenCommission reads it as the divisor
                    // of the proration.
                    _OpenPosAmount = value;
                }
            }
        }

        public string FormattedOpenAmount
        {
            get { return ApplicationManager.FormatAmount(OpenPosAmount); }
        }

        decimal _CloseAmount;
        public decimal CloseAmount
        {
            get { return _CloseAmount; }
            set
            {
                if (_CloseAmount != value)
                {
                    // Stored without SetProperty; FormattedOpenCommission reads it as the
                    // numerator of the proration.
                    _CloseAmount = value;
                }
            }
        }

        public string FormattedCloseAmount
        {
            get { return ApplicationManager.FormatAmount(CloseAmount); }
        }

        DateTime _OpenDate;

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
                    // The display string is produced once, here, from server time; the raw date is
                    // stored without notification and only FormattedOpenDate goes through
                    // SetProperty.
                    FormattedOpenDate = ApplicationManager.FormatSystemDateTime(value, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }

        string _FormattedOpenDate;

        public string FormattedOpenDate
        {
            get { return _FormattedOpenDate; }
            set
            {
                if (_FormattedOpenDate != value)
                {
                    this.SetProperty(ref _FormattedOpenDate, value, nameof(FormattedOpenDate));
                }
            }
        }

        DateTime _CloseDate;

        public DateTime CloseDate
        {
            get
            {
                return _CloseDate;
            }
            set
            {
                if (_CloseDate != value)
                {
                    _CloseDate = value;
                    // Formatted once on assignment with the same options as the open date, so the
                    // string always matches the last CloseDate set.
                    FormattedCloseDate = ApplicationManager.FormatSystemDateTime(value, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }

        string _FormattedCloseDate;

        public string FormattedCloseDate
        {
            get { return _FormattedCloseDate; }
            set
            {
                if (_FormattedCloseDate != value)
                {
                    this.SetProperty(ref _FormattedCloseDate, value, nameof(FormattedCloseDate));
                }
            }
        }

        NewPosition_Enum _PosType;

        public NewPosition_Enum PosType
        {
            get
            {
                return _PosType;
            }
            set
            {
                if (_PosType != value)
                {
                    this.SetProperty(ref _PosType, value, nameof(PosType));
                    // ItemDescription joins the current TicketId with the enum member's name, so
                    // TicketId has to be set first; changing TicketId later does not rebuild it.
                    // Example: TicketId 42 followed by a PosType gives "42 " and then that name.
                    ItemDescription = string.Format("{0} {1}", TicketId, PosType);
                }
            }
        }

        long _TicketId;

        public long TicketId
        {
            get { return _TicketId; }
            set
            {
                if (_TicketId != value)
                {
                    this.SetProperty(ref _TicketId, value, nameof(TicketId));
                }
            }
        }

        /// <summary>
        /// Placeholder kept until PosCurrencyID finds the script's parent in the table.
        /// </summary>
        string _ParentScriptName = "No Privilege Node";
        public string ParentScriptName
        {
            get { return _ParentScriptName; }
            set
            {
                if (_ParentScriptName != value)
                {
                    this.SetProperty(ref _ParentScriptName, value, nameof(ParentScriptName));
                }
            }
        }

        string _ScriptName;
        public string ScriptName
        {
            get { return _ScriptName; }
            set
            {
                if (_ScriptName != value)
                {
                    this.SetProperty(ref _ScriptName, value, nameof(ScriptName));
                }
            }
        }

        /// <summary>
        /// Resolved from ApplicationManager.Scripts by PosCurrencyID and null until then; each
        /// formatted price getter checks it before reading DecimalDigits.
        /// </summary>
        public BLL.Results.Script script;

        /// <summary>
        /// Pair filled by the UserID setter; both start at 1, so an item whose user was never
        /// resolved shows a PercentageValue of 100.
        /// </summary>
        decimal firstPercentageVal = 1;
        decimal secondPercentageVal = 1;

        public decimal PercentageValue
        {
            get
            {
                // Scales the stored fraction back to a percentage: a secondPercentageVal of 0.25
                // yields 25, which Percentage formats with FormatMoney and a trailing %.
                return secondPercentageVal * 100;
            }
        }

        public string Percentage
        {
            get { return ApplicationManager.FormatMoney(PercentageValue) + "%"; }
        }

        /// <summary>
        /// Evaluated on every read, so it follows ApplicationManager's current setting rather than
        /// a value captured when the item was built.
        /// </summary>
        public bool PercentageFeatureEnabled => ApplicationManager.PercentageFeatureEnabled();

        /// <summary>
        /// Placeholder kept until UserID resolves a script policy that passes its permission check.
        /// </summary>
        string _ScrPolicy = "No Privilege Policy";
        public string ScrPolicy
        {
            get { return _ScrPolicy; }
            set
            {
                if (_ScrPolicy != value)
                {
                    this.SetProperty(ref _ScrPolicy, value, nameof(ScrPolicy));
                }
            }
        }

        /// <summary>
        /// Placeholder kept until UserID resolves a generic policy that passes its permission
        /// check.
        /// </summary>
        string _GenPolicy = "No Privilege Policy";
        public string GenPolicy
        {
            get { return _GenPolicy; }
            set
            {
                if (_GenPolicy != value)
                {
                    this.SetProperty(ref _GenPolicy, value, nameof(GenPolicy));
                }
            }
        }

        /// <summary>
        /// Account, Username and Parent start with the same placeholder and are replaced only by
        /// the UserID lookup.
        /// </summary>
        string _Account = "No Privilege Node";
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    this.SetProperty(ref _Account, value, nameof(Account));
                }
            }
        }

        string _Username = "No Privilege Node";
        public string Username
        {
            get { return _Username; }
            set
            {
                if (_Username != value)
                {
                    this.SetProperty(ref _Username, value, nameof(Username));
                }
            }
        }

        string _Parent = "No Privilege Node";
        public string Parent
        {
            get { return _Parent; }
            set
            {
                if (_Parent != value)
                {
                    this.SetProperty(ref _Parent, value, nameof(Parent));
                }
            }
        }

        #region IDisposable Support

        private bool _disposed;

        /// <summary>
        /// Reads and updates _disposed and may release the script field; both public Dispose and
        /// the finalizer route through here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                script?.Dispose();
                script = null;
                return;
            }
            _disposed = true;
        }

        /// <summary>
        /// Runs Dispose(false) only if Dispose() was never called, because Dispose() suppresses
        /// finalization.
        /// </summary>
        ~CloseHistoryItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Finalization is suppressed after Dispose(true), so the finalizer does not call
            // Dispose(bool) a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
