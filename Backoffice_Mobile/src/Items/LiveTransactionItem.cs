/*
 * Holds one transaction log entry for display and turns the raw values a loader assigns into
 * display strings inside the property setters. Lookups go through the shared static
 * ApplicationManager: Users gives user names, Scripts gives decimal digits and the Format helpers
 * build the text. Because each derived string is built only when its source property changes, the
 * order of assignment matters. CurrencyId must come before any price, TicketOrderId and
 * TrxLogTransTypeId before TrxSubTypeId, and the name, prices and type before Amount. Each
 * commission amount and policy value must come before its commission type.
 */
using System;

using Backoffice_Mobile.ViewsModels;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;

using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class LiveTransactionItem : BaseItem, IDisposable
    {
        #region Fields - Basic

        private long _TicketOrderId;

        private long _userId;
        private decimal _CloseRefCurrencyPrice;
        private string _FormattedRefClosePrice;
        private string _userDisplayText;
        private string _ParentDisplayText;


        private string _currencyName;

        private long _TrxSubTypeId;
        private Enums.TrxLogAction_Enum _TrxLogActionTypeId;
        private DateTime _CreatedDate;
        private long _CreatedById;
        private string _Method;
        private string _IP;
        private string _Comment;
        private DateTime _OpenPositionCreatedDate;
        private long _CurrencyId;
        private decimal _Amount;
        private Enums.CommissionType_Enum _OpenPolicyCommissionType;
        private Enums.CommissionType_Enum _ClosePolicyCommissionType;
        private decimal _CloseProfit;
        private decimal _SlPrice;
        private decimal _TpPrice;
        private long _OpenPositionId;

        /// <summary>
        /// Set by Dispose(bool); it only marks the item and is never read outside that method.
        /// </summary>
        private bool _disposed;

        #endregion Fields - Basic


        #region Fields - UI

        private string _ItemDescription;
        /// <summary>
        /// Stays black when TrxLogActionTypeId is assigned a value that has no case in its switch.
        /// </summary>
        private string _ActionColor = Xamarin.Forms.Color.Black.ToHex();
        private string _Action;
        private string _FormattedTime;
        private string _FormattedOpenPositionCreatedDate;

        private string _ItemContent;

        private bool _IsExpanded = false;

        private Enums.TrxLogTransTypes_Enum _TrxLogTransTypeId;
        
        private string _IconSource;
        /// <summary>
        /// Matches the initial collapsed state (_IsExpanded false); the IsExpanded setter swaps it
        /// between the more and less icons.
        /// </summary>
        private string _ExpandIconSource = "expand_more.png";

        private string _FormattedCreatedById;
        private string _FormattedCloseProfit;
        private string _FormattedSlPrice;
        private string _FormattedTpPrice;
        private string _FormattedOpenPositionId;
        private string _FormattedOpenCommission;
        private string _FormattedCloseCommission;

        #endregion Fields - UI

        #region Properties - Basic

        /// <summary>
        /// Stored directly without going through SetProperty. It is read only when TrxSubTypeId
        /// builds ItemDescription, so it must be assigned first; changing it later does not rebuild
        /// the description.
        /// </summary>
        public long TicketOrderId
        {
            get { return _TicketOrderId; }
            set
            {
                if (_TicketOrderId != value)
                {
                    _TicketOrderId = value;
                }
            }
        }

        public long UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    // The display text is always looked up, even for an id missing from
                    // ApplicationManager.Users, so whatever GetUserNodeName returns for an unknown
                    // id is shown.
                    UserDisplayText = ApplicationManager.GetUserNodeName(_userId, false, true);
                    // The parent name needs the user record; for an unknown id ParentDisplayText
                    // keeps its previous value, which is null on a new item.
                    if (ApplicationManager.Users.ContainsKey(_userId))
                    {
                         ParentDisplayText= ApplicationManager.GetUserNodeName(ApplicationManager.Users[_userId].ParentId, false, true);
                    }
                }
            }
        }

        public decimal CloseRefCurrencyPrice
        {
            get { return _CloseRefCurrencyPrice; }
            set
            {
                if (_CloseRefCurrencyPrice != value)
                {
                    _CloseRefCurrencyPrice = value;
                    // A zero price leaves FormattedRefClosePrice unchanged. The digit count is
                    // RefDecimalDigits as it stands now, so CurrencyId must be set first;
                    // otherwise the default of 2 digits is used.
                    if (_CloseRefCurrencyPrice != 0)
                        FormattedRefClosePrice = ApplicationManager.FormatPrice(_CloseRefCurrencyPrice, RefDecimalDigits);

                }
            }
        }

        public string FormattedRefClosePrice
        {
            get { return _FormattedRefClosePrice; }
            set
            {
                if (_FormattedRefClosePrice != value)
                {
                    SetProperty(ref _FormattedRefClosePrice, value);
                  
                }
            }
        }


        public string UserDisplayText
        {
            get { return _userDisplayText; }
            set
            {
                if (_userDisplayText != value)
                {
                    SetProperty(ref _userDisplayText, value);

                }
            }
        }

        public string ParentDisplayText
        {
            get { return _ParentDisplayText; }
            set
            {
                if (_ParentDisplayText != value)
                {
                    SetProperty(ref _ParentDisplayText, value);

                }
            }
        }

        /// <summary>
        /// Stored directly; only GetItemContent reads it, and only when Amount changes, so it must
        /// be set before Amount.
        /// </summary>
        public string CurrencyName
        {
            get { return _currencyName; }
            set
            {
                if (_currencyName != value)
                {
                    _currencyName = value;
                }
            }
        }

        #endregion Properties - Basic


        #region Properties - UI


        public string ItemDescription
        {
            get { return _ItemDescription; }
            set
            {
                if (_ItemDescription != value)
                {
                    SetProperty(ref _ItemDescription, value);

                }
            }
        }

        public string ActionColor
        {
            get { return _ActionColor; }
            set
            {
                if (_ActionColor != value)
                {
                    SetProperty(ref _ActionColor, value);
                }
            }
        }

        public string Action
        {
            get { return _Action; }
            set
            {
                if (_Action != value)
                {
                    SetProperty(ref _Action, value);
                }
            }
        }
        public string FormattedTime
        {
            get { return _FormattedTime; }
            set
            {
                if (_FormattedTime != value)
                {
                    SetProperty(ref _FormattedTime, value);
                }
            }
        }

        public string FormattedOpenPositionCreatedDate
        {
            get { return _FormattedOpenPositionCreatedDate; }
            set
            {
                if (_FormattedOpenPositionCreatedDate != value)
                {
                    SetProperty(ref _FormattedOpenPositionCreatedDate, value);
                }
            }
        }



        public string ItemContent
        {
            get { return _ItemContent; }
            set
            {
                if (_ItemContent != value)
                {
                    SetProperty(ref _ItemContent, value);

                }
            }
        }



        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value);

                    if (_IsExpanded == true)
                        ExpandIconSource = "expand_less.png";
                    else
                        ExpandIconSource = "expand_more.png";

                }
            }
        }

        public Enums.TrxLogTransTypes_Enum TrxLogTransTypeId
        {
            get { return _TrxLogTransTypeId; }
            set
            {
                if (_TrxLogTransTypeId != value)
                {
                    _TrxLogTransTypeId = value;


                    // Each log type picks its own icon; a value with no case leaves IconSource
                    // unchanged. Changing the type after TrxSubTypeId or Amount does not rebuild
                    // ItemDescription or ItemContent.
                    switch (_TrxLogTransTypeId)
                    {
                        case Enums.TrxLogTransTypes_Enum._New:
                            IconSource = "Open.png";
                            break;
                        case Enums.TrxLogTransTypes_Enum._Liquidate:
                            IconSource = "Close.png";
                            break;
                        case Enums.TrxLogTransTypes_Enum._Entry:
                            IconSource = "Pending.png";
                            break;
                        case Enums.TrxLogTransTypes_Enum._SLTP:
                            IconSource = "SLTP.png";
                            break;
                        case Enums.TrxLogTransTypes_Enum._Money:
                            IconSource = "Money.png";
                            break;
                    }

                }
            }
        }

        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                if (_IconSource != value)
                {
                    SetProperty(ref _IconSource, value);

                }
            }
        }

        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set
            {
                if (_ExpandIconSource != value)
                {
                    SetProperty(ref _ExpandIconSource, value);

                }
            }
        }

        public long TrxSubTypeId
        {
            get { return _TrxSubTypeId; }
            set
            {
                if (_TrxSubTypeId != value)
                {
                    _TrxSubTypeId = value;
                    // Built from the ticket and the type text, so TicketOrderId and
                    // TrxLogTransTypeId must already be set. Example: ticket 1001, type _New, sub
                    // type Buy gives "1001 New Buy". A sub type of 0 on a new item matches the
                    // default, so the setter body never runs and ItemDescription stays null.
                    ItemDescription = string.Format("{0} {1}", TicketOrderId, TypeDetail());
                }
            }
        }

        public Enums.TrxLogAction_Enum TrxLogActionTypeId
        {
            get { return _TrxLogActionTypeId; }
            set
            {
                if (_TrxLogActionTypeId != value)
                {
                    _TrxLogActionTypeId = value;

                    // Only New, Update and Delete have a label and colour; any other value leaves
                    // Action and ActionColor as they were.
                    switch (_TrxLogActionTypeId)
                    {
                        case Enums.TrxLogAction_Enum._New:
                            Action = "New";
                            ActionColor = Xamarin.Forms.Color.Green.ToHex();
                            break;
                        case Enums.TrxLogAction_Enum._Update:
                            Action = "Update";
                            ActionColor = Xamarin.Forms.Color.Blue.ToHex();
                            break;
                        case Enums.TrxLogAction_Enum._Delete:
                            Action = "Delete";
                            ActionColor = Xamarin.Forms.Color.Red.ToHex();
                            break;
                    }
                }
            }
        }

        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                if (_CreatedDate != value)
                {
                    _CreatedDate = value;

                    FormattedTime = ApplicationManager.FormatSystemDateTime(_CreatedDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }

        public long CreatedById
        {
            get { return _CreatedById; }
            set
            {
                // The null check lets the first assignment run even when the value equals the
                // default 0, so a server-created entry still gets its "Server" text.
                if (_CreatedById != value || _FormattedCreatedById == null)
                {
                    _CreatedById = value;

                    if (ApplicationManager.Users.ContainsKey(CreatedById))
                    {
                        User _user = ApplicationManager.Users[CreatedById];

                        var createdByType = ApplicationManager.CreatedByType(_user.UserType);
                        
                        // Example: a created-by-type text T, a node name N and a parent node name
                        // P give "TN @[P]". There is no separator between T and N beyond what
                        // CreatedByType itself returns.
                        FormattedCreatedById = $"{createdByType}" + ApplicationManager.GetUserNodeName(CreatedById,false,true) + " @[" + ApplicationManager.GetUserNodeName(_user.ParentId, false, true) +"]";
                    }
                    else if (CreatedById == 0)
                    {
                        FormattedCreatedById = "Server";
                    }
                }
            }
        }

        public string FormattedCreatedById
        {
            get { return _FormattedCreatedById; }
            set
            {
                if (_FormattedCreatedById != value)
                {
                    SetProperty(ref _FormattedCreatedById, value);
                }
            }
        }

        public string Method
        {
            get { return _Method; }
            set
            {
                if (_Method != value)
                {
                    SetProperty(ref _Method, value);
                }
            }
        }
        public string IP
        {
            get { return _IP; }
            set
            {
                if (_IP != value)
                {
                    SetProperty(ref _IP, value);
                }
            }
        }

        public string Comment
        {
            get { return _Comment; }
            set
            {
                if (_Comment != value)
                {
                    SetProperty(ref _Comment, value);
                }
            }
        }

        public DateTime OpenPositionCreatedDate
        {
            get { return _OpenPositionCreatedDate; }
            set
            {
                if (_OpenPositionCreatedDate != value)
                {
                    _OpenPositionCreatedDate = value;

                    // DateTime.MaxValue marks an entry without an open position date and is shown
                    // as an empty string instead of a formatted date.
                    if(_OpenPositionCreatedDate== DateTime.MaxValue)
                    {
                        FormattedOpenPositionCreatedDate = "";
                    }
                    else
                        FormattedOpenPositionCreatedDate = ApplicationManager.FormatSystemDateTime(_OpenPositionCreatedDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }


        public long CurrencyId
        {
            get { return _CurrencyId; }
            set
            {
                if (_CurrencyId != value)
                {
                    _CurrencyId = value;

                    // Scripts may be null here; in that case, or for an unknown id, DecimalDigits
                    // and RefDecimalDigits keep their default of 2.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_CurrencyId))
                    {
                        DecimalDigits = ApplicationManager.Scripts[_CurrencyId].DecimalDigits;

                        // The reference currency's own script supplies RefDecimalDigits; if that
                        // script is missing, only DecimalDigits changes.
                        if (ApplicationManager.Scripts.ContainsKey(ApplicationManager.Scripts[_CurrencyId].ReferenceCurrencyId))
                        {
                            RefDecimalDigits = ApplicationManager.Scripts[ApplicationManager.Scripts[_CurrencyId].ReferenceCurrencyId].DecimalDigits;
                        }
                   }
                }
            }
        }

        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value)
                {
                    _Amount = value;

                    // GetItemContent reads TrxLogTransTypeId, CurrencyName, Price, ClosePrice and
                    // DecimalDigits as they stand at this moment, so all of them must be set
                    // before Amount. An amount of 0 on a new item never reaches this line, and
                    // ItemContent stays null.
                    ItemContent = GetItemContent();
                }
            }
        }



        /// <summary>
        /// Plain auto property: setting it formats nothing, and its value reaches the display only
        /// through GetItemContent when Amount is set.
        /// </summary>
        public decimal Price { get; internal set; }

        public decimal ClosePrice { get; internal set; }

        /// <summary>
        /// Used for SL, TP and content prices; set from the currency's script in the CurrencyId
        /// setter.
        /// </summary>
        private int DecimalDigits { get; set; } = 2;
        private int RefDecimalDigits { get; set; } = 2;
        public long Id { get; internal set; }

        public decimal OpenCommission { get; internal set; }

        public decimal OpenPolicyCommissionValue { get; internal set; }

      
        public Enums.CommissionType_Enum OpenPolicyCommissionType
        {
            get { return _OpenPolicyCommissionType; }
            set
            {
                // The null check makes the first assignment build the text even when the type
                // equals the default, so a None type still yields the formatted amount.
                if (_OpenPolicyCommissionType != value || _FormattedOpenCommission == null)
                {
                    _OpenPolicyCommissionType = value;

                    // OpenCommission and OpenPolicyCommissionValue must be set before this
                    // property, because the text is built only when the type is set. The
                    // commission is negated for display. Example: commission 5 with a Percentage
                    // policy of 0.1 gives the formatted -5 followed by " @(0.1%)". Zero commission
                    // or type None adds no suffix.
                    FormattedOpenCommission = $"{ApplicationManager.FormatMoney(OpenCommission * -1)} {(OpenCommission == 0 ? "" : (OpenPolicyCommissionType == Enums.CommissionType_Enum.None ? "" : OpenPolicyCommissionType == Enums.CommissionType_Enum.Fixed ? " @(" + OpenPolicyCommissionValue.ToString() + ")" : " @("+OpenPolicyCommissionValue.ToString()+"%)"))}";
                }
            }
        }


        public decimal CloseCommission { get; internal set; }

        public decimal ClosePolicyCommissionValue { get; internal set; }

        public Enums.CommissionType_Enum ClosePolicyCommissionType
        {
            get { return _ClosePolicyCommissionType; }
            set
            {
                // The null check serves the same purpose here; the first assignment always builds
                // FormattedCloseCommission.
                if (_ClosePolicyCommissionType != value || _FormattedCloseCommission == null)
                {
                    _ClosePolicyCommissionType = value;

                    // Same rule as the open commission. CloseCommission and
                    // ClosePolicyCommissionValue must already be set when this type is set.
                    FormattedCloseCommission = $"{ApplicationManager.FormatMoney(CloseCommission * -1)} {(CloseCommission == 0 ? "" : (ClosePolicyCommissionType == Enums.CommissionType_Enum.None ? "" : ClosePolicyCommissionType == Enums.CommissionType_Enum.Fixed ? " @(" + ClosePolicyCommissionValue.ToString() + ")" : " @(" + ClosePolicyCommissionValue.ToString() + "%)"))}";
                }
            }
        }

        public decimal CloseProfit
        {
            get { return _CloseProfit; }
            set
            {
                if (_CloseProfit != value)
                {
                    _CloseProfit = value;

                    // A close profit of 0 on a new item matches the default, so
                    // FormattedCloseProfit stays null rather than showing a formatted zero.
                    FormattedCloseProfit = $"{ApplicationManager.FormatMoney(_CloseProfit)}";
                }
            }
        }

        public string FormattedCloseProfit
        {
            get { return _FormattedCloseProfit; }
            set
            {
                if (_FormattedCloseProfit != value)
                {
                    SetProperty(ref _FormattedCloseProfit, value);
                }
            }
        }

        public decimal SlPrice
        {
            get { return _SlPrice; }
            set
            {
                if (_SlPrice != value)
                {
                    _SlPrice = value;

                    // Formatted with DecimalDigits as it stands now; a zero SL on a new item
                    // leaves FormattedSlPrice null.
                    FormattedSlPrice = ApplicationManager.FormatPrice(_SlPrice, DecimalDigits);
                }
            }
        }

        public string FormattedSlPrice
        {
            get { return _FormattedSlPrice; }
            set
            {
                if (_FormattedSlPrice != value)
                {
                    SetProperty(ref _FormattedSlPrice, value);
                }
            }
        }

        public decimal TpPrice
        {
            get { return _TpPrice; }
            set
            {
                if (_TpPrice != value)
                {
                    _TpPrice = value;

                    // Same rule as SlPrice: CurrencyId must be set first, and a zero TP leaves
                    // FormattedTpPrice null.
                    FormattedTpPrice = ApplicationManager.FormatPrice(_TpPrice, DecimalDigits);
                }
            }
        }

        public string FormattedTpPrice
        {
            get { return _FormattedTpPrice; }
            set
            {
                if (_FormattedTpPrice != value)
                {
                    SetProperty(ref _FormattedTpPrice, value);
                }
            }
        }

        public long OpenPositionId
        {
            get { return _OpenPositionId; }
            set
            {
                if (_OpenPositionId != value)
                {
                    _OpenPositionId = value;
                    // An id of 0 is treated as "no position" and leaves FormattedOpenPositionId
                    // unchanged.
                    if(_OpenPositionId != 0)
                        FormattedOpenPositionId = $"{ _OpenPositionId }";
                }
            }
        }

        public string FormattedOpenPositionId
        {
            get { return _FormattedOpenPositionId; }
            set
            {
                if (_FormattedOpenPositionId != value)
                {
                    SetProperty(ref _FormattedOpenPositionId, value);
                }
            }
        }

        public string FormattedOpenCommission
        {
            get { return _FormattedOpenCommission; }
            set { if (_FormattedOpenCommission != value)
                {
                    SetProperty(ref _FormattedOpenCommission, value);
                }
            }
        }

        public string FormattedCloseCommission
        {
            get { return _FormattedCloseCommission; }
            set
            {
                if (_FormattedCloseCommission != value)
                {
                    SetProperty(ref _FormattedCloseCommission, value);
                }
            }
        }

        #endregion Properties - UI


        #region Methods

        private string GetItemContent()
        {
            // New and Entry rows show the open Price, Liquidate rows show ClosePrice, SLTP rows
            // show no price, and Money rows show only the amount. Example: name X, amount A and
            // price P with 4 digits give "X, <A formatted> @ <P formatted to 4 digits>". An
            // unmatched type gives an empty string.
            switch (TrxLogTransTypeId)
            {
                case Enums.TrxLogTransTypes_Enum._New:
                case Enums.TrxLogTransTypes_Enum._Entry:
                    return $"{CurrencyName}, {ApplicationManager.FormatAmount(Amount)} @ {ApplicationManager.FormatPrice(Price, DecimalDigits)}";
                case Enums.TrxLogTransTypes_Enum._Liquidate:
                    return $"{CurrencyName}, {ApplicationManager.FormatAmount(Amount)} @ {ApplicationManager.FormatPrice(ClosePrice, DecimalDigits)}";
                case Enums.TrxLogTransTypes_Enum._SLTP:
                    return $"{CurrencyName}, {ApplicationManager.FormatAmount(Amount)}";
                case Enums.TrxLogTransTypes_Enum._Money:
                    return "Amount: " + ApplicationManager.FormatAmount(Amount);
                default:
                    return "";
            }
        }

        private string TypeDetail()
        {
            switch (TrxLogTransTypeId)
            {
                case Enums.TrxLogTransTypes_Enum._New:
                    // The long sub type is narrowed to int and read as a position side. A value
                    // that is neither Buy nor Sell breaks out and yields the empty string at the
                    // end.
                    switch ((Enums.NewPosition_Enum)(int)TrxSubTypeId)
                    {
                        case Enums.NewPosition_Enum.Buy:
                            return "New Buy";
                        case Enums.NewPosition_Enum.Sell:
                            return "New Sell";
                    }
                    break;
                case Enums.TrxLogTransTypes_Enum._Liquidate:
                    switch ((Enums.NewPosition_Enum)(int)TrxSubTypeId)
                    {
                        case Enums.NewPosition_Enum.Buy:
                            return "Close Buy";
                        case Enums.NewPosition_Enum.Sell:
                            return "Close Sell";
                    }
                    break;
                case Enums.TrxLogTransTypes_Enum._Entry:
                    // Pending entries read the same sub type as an order type; only the four limit
                    // and stop kinds get a label.
                    switch ((Enums.OrderType_Enum)(int)TrxSubTypeId)
                    {
                        case Enums.OrderType_Enum.BuyLimit:
                            return "Buy Limit";
                        case Enums.OrderType_Enum.BuyStop:
                            return "Buy Stop";
                        case Enums.OrderType_Enum.SellLimit:
                            return "Sell Limit";
                        case Enums.OrderType_Enum.SellStop:
                            return "Sell Stop";
                    }
                    break;
                case Enums.TrxLogTransTypes_Enum._SLTP:
                    return "SLTP";
                case Enums.TrxLogTransTypes_Enum._Money:

                    // For Money rows the whole description comes from ApplicationManager, keyed by
                    // the sub type read as a money transaction kind.
                    return ApplicationManager.GetMoneyDescription((Enums.MoneyTransaction_Enum)(int) TrxSubTypeId);
            }

            return "";
        }


        #endregion Methods

        #region IDisposable
        /// <summary>
        /// The item holds no resources; Dispose only sets the flag and stops the finalizer from
        /// running.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument is not used; a second call returns early because the flag is
        /// already set.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }

        ~LiveTransactionItem()
        {
            Dispose(false);
        }
       
        #endregion IDisposable

    }
}
