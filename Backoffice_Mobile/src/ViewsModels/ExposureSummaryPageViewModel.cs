/*
 * Backs the exposure-summary page with its title and a totals item that notifies bound views when
 * a different value is assigned.
 */
using System.Collections.Concurrent;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ExposureSummaryPageViewModel : BasePageViewModel
    {
        private ExposureSummaryItem _ExposureSummaryTotals;

        /// <summary>
        /// Raises a change notification only when the assigned value differs from the stored one.
        /// </summary>
        public ExposureSummaryItem ExposureSummaryTotals
        {
            get { return _ExposureSummaryTotals; }
            set
            {
                if (_ExposureSummaryTotals != value)
                {
                    this.SetProperty(ref _ExposureSummaryTotals, value, "ExposureSummaryTotals");
                }
            }
        }
        public ExposureSummaryPageViewModel()
        {
            Title = "Exposure Summary";

        }
        public void BindExposureSummaries(DisposableList<ExposureSummary> lazyExposureSummaries)
        {

        }
    }
}
