/*
 * Holds the live-transactions list shown on a page and keeps the title showing how many entries it
 * has. BindLiveTransactions replaces the whole list from a snapshot, and AddNewTransaction puts
 * single arrivals at the top. Both put the newest entries first. Items are converted through
 * ApplicationManager.GenerateLiveTransactionItem.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;

namespace Backoffice_Mobile.ViewsModels
{
    public class LiveTransactionsPageViewModel : BasePageViewModel
    {
        private bool _iOsSearchBarIsVisible;
        public bool iOsSearchBarIsVisible { get => _iOsSearchBarIsVisible; set { if (_iOsSearchBarIsVisible != value) { SetProperty(ref _iOsSearchBarIsVisible, value); } } }
        public LiveTransactionsPageViewModel()
        {
            Title = "Live Transactions";

        }
        private ObservableCollection<LiveTransactionItem> _liveTransactionsDictionary;
        public ObservableCollection<LiveTransactionItem> LiveTransactionsDictionary
        {
            get { return _liveTransactionsDictionary; }
            set
            {
                if (_liveTransactionsDictionary != value)
                {
                    SetProperty(ref _liveTransactionsDictionary, value);
                }
            }
        }
        /// <summary>
        /// A null snapshot leaves the collection null, so AddNewTransaction ignores arrivals until
        /// a later bind succeeds. Sorting by ascending Id and inserting each item at index 0
        /// reverses the order: ids 5, 7, 9 become 9, 7, 5, with the highest id on top.
        /// </summary>
        public void BindLiveTransactions(DisposableList<LiveTransaction> items)
        {
            try
            {
                LiveTransactionsDictionary = null;
                if (items != null)
                {
                    LiveTransactionsDictionary = new ObservableCollection<LiveTransactionItem>();
                    foreach (LiveTransaction item in items.OrderBy(x => x.Id))
                    {
                        LiveTransactionsDictionary.Insert(0, ApplicationManager.GenerateLiveTransactionItem(item));
                    }
                    UpdateTitle();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Puts the current entry count in the title, e.g. "Live Transactions (3)"; nothing changes
        /// while the list is unbound.
        /// </summary>
        private void UpdateTitle()
        {
            try
            {
                if (LiveTransactionsDictionary != null)
                {
                    Title = $"Live Transactions ({LiveTransactionsDictionary.Count()})";
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Arrivals before the first successful bind are dropped, and items that fail to convert
        /// are skipped. Otherwise the new item goes on top, matching the newest-first order set by
        /// BindLiveTransactions.
        /// </summary>
        internal void AddNewTransaction(LiveTransaction liveTransaction)
        {
            try
            {
                if (LiveTransactionsDictionary != null)
                {
                    var liveTransactionItem = ApplicationManager.GenerateLiveTransactionItem(liveTransaction);
                    if (liveTransactionItem != null)
                    {
                        LiveTransactionsDictionary.Insert(0, liveTransactionItem);
                        UpdateTitle();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
    }
}
