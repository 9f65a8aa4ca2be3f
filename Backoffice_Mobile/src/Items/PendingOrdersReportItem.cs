/*
 * Holds one pending-order row for a report and turns raw order data into display text. Setting an
 * ID looks up related data in ApplicationManager: user and maker names from Users, and the symbol
 * from Scripts. The symbol supplies the decimal digits for the formatted price strings. The date
 * and order-type setters fill in the formatted date and the icon, and IsExpanded switches the
 * expand arrow icon. Plain-field setters call neither SetProperty nor OnPropertyChanged, so only
 * IconSource, IsExpanded, ExpandIconSource and the three price strings report changes from this
 * class.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class PendingOrdersReportItem : BaseItem, IDisposable
    {
        private long _userId;
        private long _orderMakerUserID;
        private long _orderCurrencyID;
        private DateTime _orderDate;
        private long _orderID;
        private decimal _orderAmount;
        private string _orderSLPrice;
        private string _orderTPPrice;
        private string _orderHitPrice;
        private string _orderComment;
        private NewPosition_Enum _buySell;
        private OrderType_Enum _orderType;
        private string _orderPrice;
        private long _posTicketID;
        private string _orderRefSymHitPrice;
        private string _formattedDateTime;

        public long UserId
        {
            get { return _userId; }
            set
            {
                // The lookup runs only when the ID changes, so leaving the default 0 never
                // triggers it. If the user is missing from Users, Username and Account keep their
                // previous values, which are null on a fresh item.
                if (value != _userId)
                {
                    _userId = value;
                    if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_userId))
                    {
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        Account = ApplicationManager.GetUserNodeName(_userId,false, true);
                    }
                }
            }
        }
        public long OrderMakerUserID
        {
            get { return _orderMakerUserID; }
            set
            {
                if (value != _orderMakerUserID)
                {
                    _orderMakerUserID = value;
                    // If the maker is not in Users, MakerUsername keeps its "No Privilege Node"
                    // default or its last resolved name.
                    if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_orderMakerUserID))
                    {
                        MakerUsername = ApplicationManager.Users[_orderMakerUserID].GetUsername();
                    }
                }
            }
        }
        public string Account { get; set; }
        public string Username { get; set; }

        public long OrderCurrencyID
        {
            get { return _orderCurrencyID; }
            set
            {
                if (value != _orderCurrencyID)
                {
                    _orderCurrencyID = value;
                    // The script and CurrencyName are replaced only when the ID is found;
                    // otherwise the previously resolved script stays in use.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_orderCurrencyID))
                    {
                        script = ApplicationManager.Scripts[_orderCurrencyID];
                        CurrencyName = script.Name;
                        // The three price strings read script.DecimalDigits, so bindings are told
                        // to re-read them once a script is resolved.
                        OnPropertyChanged("OrderSLPriceString");
                        OnPropertyChanged("OrderTPPriceString");
                        OnPropertyChanged("OrderPriceString");
                    }
                }
            }
        }
        public DateTime OrderDate
        {
            get { return _orderDate; }
            set
            {
                if (value != _orderDate)
                {
                    _orderDate = value;
                    // FormattedDateTime is derived here once per change instead of being computed
                    // on every read.
                    FormattedDateTime = ApplicationManager.FormatSystemDateTime(_orderDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true);
                }
            }
        }
        public long OrderId
        {
            get { return _orderID; }
            set { if (value != _orderID) _orderID = value; }
        }

        public decimal OrderAmount
        {
            get { return _orderAmount; }
            set { if (value != _orderAmount) _orderAmount = value; }
        }
        public string OrderAmountString
        {
            get { return ApplicationManager.FormatAmount(OrderAmount); }
        }

        public string OrderSLPrice
        {
            get { return _orderSLPrice; }
            set
            {
                // A value of "0" is ignored and the previous price is kept, so an SL that was
                // never set stays null. Null itself is stored because it is not equal to "0".
                if (value != _orderSLPrice)
                {
                    if (value != "0")
                        _orderSLPrice = value;
                }
            }
        }
        public string OrderSLPriceString
        {
            get
            {
                // The || short-circuits, so Convert.ToDecimal runs only on text IsNumeric accepts;
                // zero also yields an empty string. Without a resolved script the raw text is
                // shown unformatted, and with one it is formatted to script.DecimalDigits.
                if (!ApplicationManager.IsNumeric(OrderSLPrice) || Convert.ToDecimal(OrderSLPrice) == 0)
                    return "";
                else if (script == null)
                    return OrderSLPrice;
                return ApplicationManager.FormatPrice(Convert.ToDecimal(OrderSLPrice), script.DecimalDigits);
            }
        }

        public string OrderTPPrice
        {
            get { return _orderTPPrice; }
            set
            {
                // Same rule as the SL setter: "0" leaves the stored TP price unchanged.
                if (value != _orderTPPrice)
                {
                    if (value != "0")
                        _orderTPPrice = value;
                }
            }
        }
        public string OrderTPPriceString
        {
            get
            {
                // Same three cases as OrderSLPriceString: empty for non-numeric or zero, raw text
                // with no script, formatted with script digits otherwise.
                if (!ApplicationManager.IsNumeric(OrderTPPrice) || Convert.ToDecimal(OrderTPPrice) == 0)
                    return "";
                else if (script == null)
                    return OrderTPPrice;

                return ApplicationManager.FormatPrice(Convert.ToDecimal(OrderTPPrice), script.DecimalDigits);
            }
        }

        public string OrderHitPrice
        {
            get { return _orderHitPrice; }
            set
            {
                if (value != _orderHitPrice)
                {
                    // "0" is dropped here too; this value has no formatted counterpart in this
                    // class.
                    if (value != "0")
                        _orderHitPrice = value;
                }
            }
        }

        public string OrderComment
        {
            get { return _orderComment; }
            set { if (value != _orderComment) _orderComment = value; }
        }

        public NewPosition_Enum BuySell
        {
            get { return _buySell; }
            set { if (value != _buySell) _buySell = value; }
        }


        public string StringOrderType
        {
            // Falls back to an empty string when GetEnumDescription gives null, so
            // OrderDescription never shows the word null.
            get { return ApplicationManager.GetEnumDescription(OrderType) ?? ""; }
        }

        public string StringTypeWithOpenPositionId
        {
            get
            {

                // Only SLTP orders are attached to an open position. For example, PosTicketID 1234
                // gives "#1234 (X)", where X is the enum member name of BuySell.
                if (OrderType != OrderType_Enum.SLTP)
                    return "";

                return string.Format("#{0} ({1})", PosTicketID, BuySell.ToString());
            }
        }
        public bool IsSLTP { get { return OrderType == OrderType_Enum.SLTP; } }

        public OrderType_Enum OrderType
        {
            get { return _orderType; }
            set
            {
                if (value != _orderType)
                {
                    _orderType = value;
                    // The icon changes only when the type actually changes. A fresh item that is
                    // set to its current default type keeps the initial "Money.png".
                    if (_orderType == OrderType_Enum.SLTP)
                    {
                        IconSource = "SLTP.png";
                    }
                    else
                    {
                        IconSource = "Pending.png";
                    }
                }
            }
        }

        public string OrderPrice
        {
            get { return _orderPrice; }
            set
            {
                if (value != _orderPrice)
                {
                    // As with the other prices, "0" is ignored. OrderPriceString treats the stored
                    // null as non-numeric.
                    if (value != "0")
                        _orderPrice = value;
                }
            }
        }
        public string OrderPriceString
        {
            get
            {
                // Same formatting rule as the SL and TP strings.
                if (!ApplicationManager.IsNumeric(OrderPrice) || Convert.ToDecimal(OrderPrice) == 0)
                    return "";
                else if (script == null)
                    return OrderPrice;

                return ApplicationManager.FormatPrice(Convert.ToDecimal(OrderPrice), script.DecimalDigits);
            }
        }

        public long PosTicketID
        {
            get { return _posTicketID; }
            set
            {
                if (value != _posTicketID)
                {
                    _posTicketID = value;
                }
            }
        }

        public string OrderRefSymHitPrice
        {
            get { return _orderRefSymHitPrice; }
            set
            {
                if (value != _orderRefSymHitPrice)
                {
                    // A value of "0" leaves the previous value in place.
                    if (value != "0")
                        _orderRefSymHitPrice = value;
                }
            }
        }

        public string FormattedDateTime
        {
            get { return _formattedDateTime; }
            set
            {
                if (value != _formattedDateTime)
                {
                    _formattedDateTime = value;
                }
            }
        }

        public string OrderDescription
        {
            get
            {
                // Joins the ID and type text with a space; for example, ID 42 whose type
                // description is "Limit" gives "42 Limit".
                return string.Format("{0} {1}", OrderId, StringOrderType);
            }
        }

        /// <summary>
        /// "Money.png" is shown until OrderType is first changed to a different value.
        /// </summary>
        private string _IconSource = "Money.png";
        public string IconSource
        {
            get { return _IconSource; }
            set { if (_IconSource != value) SetProperty(ref _IconSource, value); }
        }

        /// <summary>
        /// These placeholders remain visible when the maker or currency lookup does not find a
        /// match.
        /// </summary>
        public string MakerUsername { get; set; } = "No Privilege Node";
        public string CurrencyName { get; set; } = "No Privilege Node";

        /// <summary>
        /// Script
        /// </summary>
        private Script script;

        /// <summary>
        /// IsExpanded
        /// </summary>
        private bool _IsExpanded;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value);
                    // The arrow icon follows the state: expanded shows expand_less, collapsed
                    // shows expand_more. The field's initial icon matches the default false state.
                    if (_IsExpanded)
                    {
                        ExpandIconSource = "expand_less.png";
                    }
                    else
                    {
                        ExpandIconSource = "expand_more.png";
                    }
                }
            }
        }


        private string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set { if (_ExpandIconSource != value) SetProperty(ref _ExpandIconSource, value); }
        }

        public bool PercentageFeatureEnabled
        {
            // Not cached: ApplicationManager is asked again on every read.
            get { return ApplicationManager.PercentageFeatureEnabled(); }
        }

        #region IDisposable Support
        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, or the finalizer after Dispose, return at
            // once. No resources are released beyond setting it.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }
        ~PendingOrdersReportItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
