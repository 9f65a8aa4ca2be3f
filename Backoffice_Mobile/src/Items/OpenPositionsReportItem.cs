/*
 * Represents one row of the open positions report for binding, showing figures for the part of
 * each position that is still open. UserId and PosCurrencyID resolve the user and script from
 * ApplicationManager; price, PnL, value and commission are then computed on read from the stored
 * amounts and that script. Every figure uses OpenAmount minus CloseAmount, so both amounts must be
 * set before the text is read. Most plain properties are auto-properties with no change
 * notification; only IsExpanded, IconSource and ExpandIconSource raise it.
 */
using System;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewsModels;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items
{
   public class OpenPositionsReportItem : BaseItem, IDisposable
    {
        private string _IconSource = "Open.png";
        private string _ExpandIconSource = "expand_more.png";

        private long _posCurrencyId;
        private DateTime _posDate;
        private long _userId;
        private string _formattedDateTime;

        /// <summary>
        /// These defaults remain when UserId does not match a user in ApplicationManager.Users.
        /// </summary>
        public string Account { get; set; } = "No Privilege Node";
        public string Username { get; set; } = "No Privilege Node";

        /// <summary>
        /// A new id fills Username and Account from the user cache. Assigning the same id again
        /// does no lookup, and an unknown id leaves both names unchanged.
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
        public long TicketID { get; set; }
        public string ClientTelePass { get; set; }

        /// <summary>
        /// Resolves the script used by every price and PnL getter, along with CurrencyName and,
        /// when the parent id is also known, ParentCurrencyName. An unknown id leaves _script
        /// untouched.
        /// </summary>
        public long PosCurrencyID
        {
            get => _posCurrencyId;
            set
            {
                if (value != _posCurrencyId)
                {
                    _posCurrencyId = value;
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_posCurrencyId))
                    {
                        _script = ApplicationManager.Scripts[_posCurrencyId];
                        CurrencyName = _script.Name;
                        if (ApplicationManager.Scripts.ContainsKey(_script.ParentId))
                        {
                            ParentCurrencyName = ApplicationManager.Scripts[_script.ParentId].Name;
                        }
                    }
                }
            }
        }

        public string CurrencyName { get; set; } = "No Privilege Node";
        public string ParentCurrencyName { get; set; } = "No Privilege Node";
        /// <summary>
        /// Storing a new date recomputes FormattedDateTime, so that text always follows the last
        /// date set.
        /// </summary>
        public DateTime PosDate
        {
            get => _posDate;
            set
            {
                if (value != _posDate)
                {
                    _posDate = value;
                    FormattedDateTime = ApplicationManager.FormatSystemDateTime(_posDate, DateTimeFormat_Enum.DateTime);
                }
            }
        }

        public decimal OpenAmount { get; set; }
        /// <summary>
        /// Shows the remaining open amount: an open amount of 10 with 4 closed is formatted as 6.
        /// </summary>
        public string OpenAmountString
        {
            get
            {
                return ApplicationManager.FormatAmount(OpenAmount - CloseAmount);
            }
        }
        public decimal CloseAmount { get; set; }

        public NewPosition_Enum PosType { get; set; }

        /// <summary>
        /// With a script, the stored price is formatted to the script's DecimalDigits and then
        /// parsed back with Convert.ToDecimal, so PnL, value and PriceAmountDescription all use the
        /// rounded price. Without a script the raw price is returned.
        /// </summary>
        public decimal PosPrice
        {
            get
            {
                if (_script == null)
                    return _price;
                return Convert.ToDecimal(ApplicationManager.FormatPrice(_price, _script.DecimalDigits));
            }
            set
            {
                if (value != _price)
                {
                    _price = value;
                }
            }
        }

        public decimal OpenCommission { get; set; }
        /// <summary>
        /// Scales the commission by the fraction still open and negates it. For example, open 10,
        /// closed 4 and commission 5 give (6 / 10) * 5 * -1 = -3. A zero OpenAmount returns "0"
        /// before the division runs.
        /// </summary>
        public string OpenCommissionString
        {
            get
            {
                if (OpenAmount == 0)
                    return "0";

                return ApplicationManager.FormatMoney(((OpenAmount - CloseAmount) / OpenAmount) * OpenCommission * -1);
            }
        }

        public string PosComment { get; set; }

        public string FormattedDateTime
        {
            get
            {
                return _formattedDateTime;
            }
            set
            {
                if (value != _formattedDateTime)
                {
                    _formattedDateTime = value;
                }
            }
        }

        public BLL.Results.Script _script = null;
        private decimal _price;

        /// <summary>
        /// Passes the remaining amount and the rounded PosPrice to the script's CalculatePnL;
        /// without a script it returns 0.
        /// </summary>
        public decimal posPnl
        {
            get
            {
                if (_script == null)
                    return 0;

                return _script.CalculatePnL(OpenAmount - CloseAmount, PosPrice, PosType, false);
            }
        }

        public String posPnlString
        {
            get
            {
                return ApplicationManager.FormatMoney(posPnl);
            }
        }

        /// <summary>
        /// Buy positions read the script's Bid and all other types its Ask, giving 0 when no script
        /// is resolved.
        /// </summary>
        public decimal posCurrentPrice
        {
            get
            {
                if (_script == null)
                    return 0;

                if (PosType == NewPosition_Enum.Buy)
                    return _script.Bid;
                return _script.Ask;
            }
        }

        /// <summary>
        /// Unlike the price getter, this returns an empty string when there is no script.
        /// </summary>
        public String posCurrentPriceString
        {
            get
            {
                if (_script == null)
                    return "";

                return ApplicationManager.FormatPrice(posCurrentPrice, _script.DecimalDigits);
            }
        }

        /// <summary>
        /// Uses the script's CalculateValue on the remaining amount, the rounded price and the
        /// side, or 0 without a script.
        /// </summary>
        public decimal posValue
        {
            get
            {
                if (_script == null)
                    return 0;

                return _script.CalculateValue(OpenAmount - CloseAmount, PosPrice, PosType);
            }
        }

        public String posValueString
        {
            get
            {
                return ApplicationManager.FormatMoney(posValue);
            }
        }

        /// <summary>
        /// Combines TicketID with the enum description from GetEnumDescription rather than the
        /// enum's name.
        /// </summary>
        public string PosDescription
        {
            get
            {
                return string.Format("{0} {1}", TicketID, ApplicationManager.GetEnumDescription(PosType));
            }
        }

        /// <summary>
        /// Gives the formatted remaining amount, then " @ ", then PosPrice in the decimal's default
        /// text, so 6 remaining at 1.2345 reads like "6 @ 1.2345".
        /// </summary>
        public string PriceAmountDescription
        {
            get
            {
                return string.Format("{0} @ {1}", OpenAmountString, PosPrice);
            }
        }

        private bool _IsExpanded;
        /// <summary>
        /// Changing the flag also switches ExpandIconSource to the less or more chevron image.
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

        private bool _disposed = false;
        public void Dispose()
        {
            // Dispose only sets the disposed flag; suppressing finalization keeps the finalizer
            // from repeating that work.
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

        ~OpenPositionsReportItem()
        {
            Dispose(false);
        }

    }
}
