/*
 * Represents one row of the robo dealing report for binding, pairing a requested order with the
 * position that was accepted from it. UserId and CurrencyId resolve the user names and the script
 * from ApplicationManager; the price getters use that script's DecimalDigits when one is found.
 * The date, amount and commission strings are all computed on read, and only IsExpanded,
 * IconSource and ExpandIconSource raise change notifications.
 */
using System;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewsModels;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items
{
   public class OpenRoboReportItem : BaseItem, IDisposable
    {
        private string _IconSource = "Open.png";
        private string _ExpandIconSource = "expand_more.png";
        private long _userId;

        public long Id { get; set; }

        /// <summary>
        /// These start as null, so rows whose UserId is unknown show empty names.
        /// </summary>
        public string Account { get; set; }
        public string Username { get; set; }
        
        /// <summary>
        /// A changed id fills Username and Account from the user cache. Assigning the same id
        /// again, or an id missing from the cache, leaves both names as they were.
        /// </summary>
        public long UserId
        {
            get { return _userId; }
            set
            {
                if (value != _userId)
                {
                    _userId = value;
                    if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_userId))
                    {
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        Account = ApplicationManager.GetUserNodeName(_userId);
                    }
                }
            }
        }
        public long AcceptedOpenPositionId { get; set; }

        private long _currencyId;
        /// <summary>
        /// Resolves the script and CurrencyName from ApplicationManager.Scripts. An unknown id
        /// keeps the previous script, and no parent currency name is looked up here.
        /// </summary>
        public long CurrencyId
        {
            get { return _currencyId; }
            set
            {
                if (value != _currencyId)
                {
                    _currencyId = value;
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_currencyId))
                    {
                        script = ApplicationManager.Scripts[_currencyId];
                        CurrencyName = script.Name;
                    }
                }
            }
        }
        public decimal Amount { get; set; }
        public string AmountString
        {
            get
            {
                return ApplicationManager.FormatAmount(Amount);
            }
        }

        public decimal RequestedPrice { get; set; }
        /// <summary>
        /// A zero price is treated as absent and shown as an empty string. Without a script the raw
        /// decimal ToString is used; otherwise the price is formatted to the script's
        /// DecimalDigits.
        /// </summary>
        public string RequestedPriceString
        {
            get
            {
                if (RequestedPrice == 0)
                    return "";
                if (script == null)
                    return RequestedPrice.ToString();
                return ApplicationManager.FormatPrice(RequestedPrice, script.DecimalDigits);
            }
        }

        public decimal AcceptedPrice { get; set; }
        /// <summary>
        /// Follows the same rules as RequestedPriceString: empty for zero, raw text without a
        /// script, and script digits otherwise.
        /// </summary>
        public string AcceptedPriceString
        {
            get
            {
                if (AcceptedPrice == 0)
                    return "";

                if (script == null)
                    return AcceptedPrice.ToString();
                return ApplicationManager.FormatPrice(AcceptedPrice, script.DecimalDigits);
            }
        }

        public NewPosition_Enum MarketOrderTypeId { get; set; }
        public string Comment { get; set; }
        public string MethodType { get; set; }
        public string CurrencyName { get; set; }

        public bool HasSLTP { get; set; }
        public DateTime RequestedCreatedDate { get; set; }
        /// <summary>
        /// Formatted on every read, so it always follows the current RequestedCreatedDate.
        /// </summary>
        public String FormattedRequestedDate
        {
            get
            {
                return ApplicationManager.FormatSystemDateTime(RequestedCreatedDate, DateTimeFormat_Enum.DateTime);
            }
        }
        public DateTime AcceptedCreatedDate { get; set; }
        public String FormattedAcceptedDate
        {
            get
            {
                return ApplicationManager.FormatSystemDateTime(AcceptedCreatedDate, DateTimeFormat_Enum.DateTime);
            }
        }
        public bool FullyClosed { get; set; }
        public decimal ClosedAmount { get; set; }
        public string ClosedAmountString
        {
            get
            {
                return ApplicationManager.FormatAmount(ClosedAmount);
            }
        }
        public decimal ManagedAmount { get; set; }
        public string ManagedAmountString
        {
            get
            {
                return ApplicationManager.FormatAmount(ManagedAmount);
            }
        }

        public bool OnHold { get; set; }
        public decimal OpenCommission { get; set; }

        /// <summary>
        /// Shows the negated commission as money, plus a policy suffix when the commission is
        /// non-zero and the type is not Nothing. For example, a commission of 2 with value 0.5
        /// gives FormatMoney(-2) followed by " @(0.5" + the commission character + ")".
        /// </summary>
        public string OpenCommissionString
        {
            get
            {
                string commType = ApplicationManager.GetCommissionCharacter(PolicyCommissionType);
                return ApplicationManager.FormatMoney(OpenCommission * -1) +
                    (OpenCommission == 0 ? "" :  PolicyCommissionType == CommissionType_Enum.Nothing ? "" : string.Format(" @({0}{1})", PolicyCommissionValue, commType));
            }
        }
        public decimal PolicyCommissionValue { get; set; }
        public CommissionType_Enum PolicyCommissionType { get; set; }
        public decimal HandlingMarkup { get; set; }
        public decimal HandlingValue { get; set; }
        public RoboHandling_Enum HandlingModeType { get; set; }
        public RoboDealerParametersTypes_Enum roboDealerParameterType { get; set; }
        public string IpAddress { get; set; }


        private bool _IsExpanded;
        /// <summary>
        /// Changing the flag also switches ExpandIconSource between the expand_less and expand_more
        /// images.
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

        public bool PercentageFeatureEnabled => ApplicationManager.PercentageFeatureEnabled();

        /// <summary>
        /// Combines the row Id with the description from GetEnumDescription for the order type.
        /// </summary>
        public string PosDescription
        {
            get
            {
                return string.Format("{0} {1}", Id, ApplicationManager.GetEnumDescription(MarketOrderTypeId));
            }
        }

        private bool _disposed = false;
        public void Dispose()
        {
            // Dispose only marks the item as disposed; suppressing finalization keeps the
            // finalizer from doing it a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            else
                _disposed = true;
        }

        ~OpenRoboReportItem()
        {
            Dispose(false);
        }

        /// <summary>
        /// Set only through the CurrencyId setter and read by the two price-string getters.
        /// </summary>
        private BLL.Results.Script script;
    }
}
