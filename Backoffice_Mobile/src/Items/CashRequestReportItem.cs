/*
 * Holds one cash request report row for display: ids, requester name, a decimal amount, status,
 * comment and time text, plus expand and icon state for the row's UI. Most setters store the value
 * and then call BaseItem's OnPropertyChanged with the property's name. UserId, RequestID and
 * DateTime only store. The amount is kept as a decimal and formatted through Utils.FormatMoney on
 * every read, so Amount's setter also announces AmountString. Dispose only marks the item as
 * disposed.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class CashRequestReportItem : BaseItem, IDisposable
    {
        private long _userId;
        private decimal _amount;
        private DateTime _date;
        private string _formattedTime;
        private long _requestID;
        private string _name;
        private CashRequestCreditLoanStatus_Enum _status;
        private string _comment;

        private bool _IsExpanded;
        private string _IconSource;
        private string _ExpandIconSource;

        /// <summary>
        /// Stored without any OnPropertyChanged call, as are RequestID and DateTime, so a change
        /// made after binding is not announced.
        /// </summary>
        public long UserId
        {
            get { return _userId; }
            set
            {
                _userId = value;
            }
        }
        public long RequestID
        {
            get { return _requestID; }
            set
            {
                _requestID = value;
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public DateTime DateTime
                {
            get { return _date; }
            set
            {
                _date = value;
            }
        }
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
                // AmountString has no setter and no backing field, so this call is the only way
                // its readers learn that the formatted text changed.
                OnPropertyChanged("AmountString");
            }
        }
        /// <summary>
        /// Formatted fresh from _amount on every read, so it always matches Amount.
        /// </summary>
        public string AmountString
        {
            get
            {
                return Utils.FormatMoney(_amount);
            }
        }
        public CashRequestCreditLoanStatus_Enum Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }
        public string FormattedTime
        {
            get { return _formattedTime; }
            set
            {
                _formattedTime = value;
                OnPropertyChanged("FormattedTime");
            }
        }
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                _IsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                _IconSource = value;
                OnPropertyChanged("IconSource");
            }
        }
        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set
            {
                _ExpandIconSource = value;
                OnPropertyChanged("ExpandIconSource");
            }
        }

        #region IDisposable Support
        private bool _disposed;
        /// <summary>
        /// Standard dispose pattern: Dispose(true), then GC.SuppressFinalize(this).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // Repeated calls return here. Setting _disposed is the only state this changes, so
            // calling Dispose more than once has no further effect.
            if (_disposed)
                return;

            _disposed = true;
        }
        #endregion

    }
}
