/*
 * Holds one row of the robo dealer close report as a bindable item. Most values are plain
 * auto-properties; setting UserId fills Username and Account, and setting CurrencyId resolves the
 * script that supplies CurrencyName and the decimal digits for the price strings. The string
 * properties are computed on each read: zero prices become empty strings, the commission shows
 * reversed sign with the policy rate appended, and dates are formatted from server time. Only
 * IconSource, IsExpanded and ExpandIconSource go through SetProperty.
 */
using System;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class CloseRoboReportItem : ViewsModels.BaseItem, IDisposable
    {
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

        long _userId;

        /// <summary>
        /// Combined with MarketOrderTypeId to build PosDescription.
        /// </summary>
        public long Id { get; set; }

        public string Account { get; set; }

        public string Username { get; set; }

        public long UserId
        {
            get => _userId;
            set
            {
                if (value != _userId)
                {
                    _userId = value;

                    // Unlike the history item, this lookup needs only the user table and not a
                    // signed-in user; an unknown ID leaves Username and Account as they were, null
                    // at first.
                    if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_userId))
                    {
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        Account = ApplicationManager.GetUserNodeName(_userId, false, true);
                    }
                }
            }
        }

        public NewPosition_Enum MarketOrderTypeId { get; set; }

        long _currencyId;
        public long CurrencyId
        {
            get => _currencyId;
            set
            {
                if (value != _currencyId)
                {
                    _currencyId = value;

                    // script stays as it was, null at first, when the currency is unknown, and the
                    // price strings then fall back to plain ToString.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_currencyId))
                    {
                        script = ApplicationManager.Scripts[_currencyId];
                        CurrencyName = script.Name;
                    }
                }
            }
        }
        public string CurrencyName { get; set; }

        public long AcceptedClosedPositionId { get; set; }

        public long OpenPositionId { get; set; }

        public decimal CloseAmount { get; set; }

        public string ClosedAmountString => ApplicationManager.FormatAmount(CloseAmount);


        public decimal RequestedClosePrice { get; set; }

        public string RequestedPriceString
        {
            get
            {
                // A zero price counts as not set and shows as an empty string; AcceptedPriceString
                // and CloseRefCurrencyPriceString follow the same three-way rule.
                if (RequestedClosePrice == 0)
                    return "";
                else if (script == null)
                    return RequestedClosePrice.ToString();
                else
                    return ApplicationManager.FormatPrice(RequestedClosePrice, script.DecimalDigits);
            }
        }

        public decimal AcceptedClosePrice { get; set; }

        public string AcceptedPriceString
        {
            get
            {
                if (AcceptedClosePrice == 0)
                    return "";
                else if (script == null)
                    return AcceptedClosePrice.ToString();
                else
                    return ApplicationManager.FormatPrice(AcceptedClosePrice, script.DecimalDigits);
            }
        }

        public decimal CloseRefCurrencyPrice { get; set; }

        public string CloseRefCurrencyPriceString
        {
            get
            {
                if (CloseRefCurrencyPrice == 0)
                    return "";
                else if (script == null)
                    return CloseRefCurrencyPrice.ToString();
                else
                    return ApplicationManager.FormatPrice(CloseRefCurrencyPrice, script.DecimalDigits);
            }
        }

        public string CloseComment { get; set; }

        public string MethodType { get; set; }

        public decimal CloseProfit { get; set; }

        /// <summary>
        /// Unlike CloseCommissionString, the profit keeps its own sign.
        /// </summary>
        public string CloseProfitString => ApplicationManager.FormatMoney(CloseProfit);

        public decimal CloseCommission { get; set; }

        public string CloseCommissionString
        {
            get
            {
                var commisionCharacter = ApplicationManager.GetCommissionCharacter(PolicyCommissionType);
                var formattedCommission = ApplicationManager.FormatMoney(CloseCommission * -1);
                // Example: CloseCommission 3, a type other than NoCommission and
                // PolicyCommissionValue 0.5 give FormatMoney(-3) followed by " @(0.5", the type's
                // character and ")". A zero commission or NoCommission shows only the formatted
                // amount.
                return $"{formattedCommission}{(CloseCommission == 0 ? "" : PolicyCommissionType == CommissionType_Enum.NoCommission ? "" : $" @({PolicyCommissionValue}{commisionCharacter})")}";
            }
        }

        public decimal PolicyCommissionValue { get; set; }

        public CommissionType_Enum PolicyCommissionType { get; set; }

        public DateTime RequestedCreatedDate { get; set; }

        public string FormattedRequestedDate
        {
            get
            {
                // Formatted from server time on each read, so no stored string has to be kept in
                // step with the date.
                return ApplicationManager.FormatSystemDateTime(RequestedCreatedDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
            }
        }

        public DateTime AcceptedCreatedDate { get; set; }

        public string FormattedAcceptedDate
        {
            get
            {
                return ApplicationManager.FormatSystemDateTime(AcceptedCreatedDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
            }
        }

        public decimal HandlingMarkup { get; set; }

        public decimal HandlingValue { get; set; }

        public RoboHandling_Enum HandlingModeType { get; set; }

        public RoboDealerParametersTypes_Enum roboDealerParameterType { get; set; }

        public string IpAddress { get; set; }

        bool _IsExpanded;

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    this.SetProperty(ref _IsExpanded, value, nameof(IsExpanded));
                    // Expanded shows expand_less and collapsed shows expand_more, matching the
                    // defaults of false and expand_more.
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

        public bool PercentageFeatureEnabled => ApplicationManager.PercentageFeatureEnabled();

        /// <summary>
        /// Uses the enum's description text rather than its member name: Id 7 gives "7 " followed
        /// by that description.
        /// </summary>
        public string PosDescription => $"{Id} {ApplicationManager.GetEnumDescription(MarketOrderTypeId)}";

        /// <summary>
        /// Set only by the CurrencyId setter and read by the three price strings.
        /// </summary>
        private BLL.Results.Script script;
        #region IDisposable Support

        private bool _disposed;

        protected void Dispose(bool disposing)
        {
            // Only records that disposal has happened; nothing else is released here.
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        ~CloseRoboReportItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
