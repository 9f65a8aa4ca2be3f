/*
 * Describes one step of a settlement progress display: title, description, Syncfusion step status,
 * integer progress, visibility and a start time kept as preformatted text. Deriving from
 * BasePageViewModel provides SetAndNotify, which every setter uses so bound views can follow
 * changes.
 */
using Backoffice_Mobile.ViewsModels;
using Syncfusion.XForms.ProgressBar;

namespace Backoffice_Mobile.Classes
{
    public class SettlementProgressDetails : BasePageViewModel
    {
        private string _SettlementTitle;
        private string _Description;
        private StepStatus _Status;
        private int _ProgressValue;
        private string _StartingTime;
        private bool _IsVisible;
        
        /// <summary>
        /// Assigns through the properties rather than the fields, so each initial value also passes
        /// through SetAndNotify.
        /// </summary>
        public SettlementProgressDetails(string title, string description, StepStatus status, int progressValue, bool isVisible, string startingTime)
        {
            SettlementTitle = title;
            Description = description;
            Status = status;
            ProgressValue = progressValue;
            IsVisible = isVisible;
            StartingTime = startingTime;
        }

        public string SettlementTitle
        {
            get => _SettlementTitle;
            set => SetAndNotify(ref _SettlementTitle, value);
        }

        public string Description
        {
            get => _Description;
            set => SetAndNotify(ref _Description, value);
        }

        public StepStatus Status
        {
            get => _Status;
            set => SetAndNotify(ref _Status, value);
        }

        public int ProgressValue
        {
            get => _ProgressValue;
            set => SetAndNotify(ref _ProgressValue, value);
        }

        /// <summary>
        /// StartingTime is a string, so callers format the time before assigning it.
        /// </summary>
        public string StartingTime
        {
            get => _StartingTime;
            set => SetAndNotify(ref _StartingTime, value);
        }

        public bool IsVisible
        {
            get => _IsVisible;
            set => SetAndNotify(ref _IsVisible, value);
        }
    }
}
