/*
 * Holds the state a closed-summary page binds to: a dictionary of ClosedSummaryItem entries keyed
 * by a long id, a separate totals item, and whether the totals area is shown. Each settable
 * property goes through SetProperty only when the new value differs from the stored one, so bound
 * views are notified only on real changes. A tap command flips the totals visibility and swaps the
 * expand icon to match, starting from a visible panel with expand_more.png. Errors raised while
 * toggling go to ApplicationManager.HandleException instead of reaching the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Input;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ClosedSummaryPageViewModel : BasePageViewModel
    {
        public ICommand IsExpandedTapGestureRecognizerCommand { private set; get; }
        private string _TotalExpandIconSource = "expand_more.png";
        private bool _TotalIsVisible = true;
        /// <summary>
        /// Keyed by a long id; the collection is replaced as a whole through
        /// ClosedSummaryDictionary, which notifies only when a different instance is assigned.
        /// </summary>
        private ObservableConcurrentDictionary<long, ClosedSummaryItem> _closedSummaryDictionary;
        private ClosedSummaryItem _closedSummaryTotals;
        public ClosedSummaryPageViewModel()
        {
            Title = "Closed Summary";
            IsExpandedTapGestureRecognizerCommand = new Command(HandleIsExpandedTapGestureRecognizerCommand);
        }

        public ObservableConcurrentDictionary<long, ClosedSummaryItem> ClosedSummaryDictionary
        {
            get { return _closedSummaryDictionary; }
            set 
            {
                if (_closedSummaryDictionary != value)
                {
                    this.SetProperty(ref _closedSummaryDictionary, value, "ClosedSummaryDictionary");
                }
            }
        }


        /// <summary>
        /// Totals row kept apart from the dictionary entries, so it is set and notified on its own.
        /// </summary>
        public ClosedSummaryItem ClosedSummaryTotals
        {
            get { return _closedSummaryTotals; }
            set
            {
                if (_closedSummaryTotals != value)
                {
                    this.SetProperty(ref _closedSummaryTotals, value, "ClosedSummaryTotals");
                }
            }
        }

        /// <summary>
        /// Read from ApplicationManager on every get with no backing field, so nothing in this
        /// class raises a change notification for it.
        /// </summary>
        public Boolean PercentageFeatureEnabled
        {
            get { return ApplicationManager.PercentageFeatureEnabled(); }
        }
        public string TotalExpandIconSource
        {
            get { return _TotalExpandIconSource; }
            set
            {
                if (_TotalExpandIconSource != value)
                {
                    this.SetProperty(ref _TotalExpandIconSource, value, "TotalExpandIconSource");
                }
            }
        }

        public bool TotalIsVisible
        {
            get { return _TotalIsVisible; }
            set
            {
                if (_TotalIsVisible != value)
                {
                    this.SetProperty(ref _TotalIsVisible, value, "TotalIsVisible");
                }
            }
        }
        /// <summary>
        /// Visibility flips first and the icon follows it: shown gives expand_more.png and hidden
        /// gives expand_less.png, the same pairing as the initial field values.
        /// </summary>
        private void HandleIsExpandedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TotalIsVisible = !TotalIsVisible;
                if (TotalIsVisible)
                {
                    TotalExpandIconSource = "expand_more.png";
                }
                else
                {
                    TotalExpandIconSource = "expand_less.png";
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }
    }
}
