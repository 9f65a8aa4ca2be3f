/*
 * Lets the user pick a time range, either a preset or custom From/To dates, and loads the closed
 * summary for that range. The constructor fills Periods with nine options and selects the first,
 * and each change of SelectedPeriod recomputes IsCustomPeriod. Submit validates the choice through
 * IsSubmitEnable and requires ApplicationManager.RootNode. It then asks the trading service for
 * the root node's summary over the range, and on success hands the rows to the closed summary view
 * model and navigates back. Failures are shown as long alerts.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ToastMessage;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class SpeceficPeriodPageViewModel : BasePageViewModel
    {
        #region Fields

        private BindingList<SpecificPeriod> _Periods;
        private SpecificPeriod _SelectedPeriod;
        private bool _IsCustomPeriod;

        #endregion

        #region Public Properties

        public ICommand SubmitCommand { get; private set; }
        #endregion

        #region SubModels

        /// <summary>
        /// Pairs a period value with the text shown for it in the picker.
        /// </summary>
        public class SpecificPeriod
        {
            public SpecificPeriod(Periods_Enum type, string description)
            {
                Type = type;
                Description = description;
            }

            public Periods_Enum Type { get; set; }
            public string Description { get; set; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Both dates start at the application's current time when the view model is created.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        private DateTime _ToDate = ApplicationManager.AppNow();

        public SpeceficPeriodPageViewModel()
        {
            Title = "Specific Period";
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);

            this.Periods = new BindingList<SpecificPeriod>()
            {
                new SpecificPeriod(Periods_Enum.LastDay, ApplicationManager.GetEnumDescription(Periods_Enum.LastDay)),
                new SpecificPeriod(Periods_Enum.Last2Days, ApplicationManager.GetEnumDescription(Periods_Enum.Last2Days)),
                new SpecificPeriod(Periods_Enum.Last4Days, ApplicationManager.GetEnumDescription(Periods_Enum.Last4Days)),
                new SpecificPeriod(Periods_Enum.LastWeek, ApplicationManager.GetEnumDescription(Periods_Enum.LastWeek)),
                new SpecificPeriod(Periods_Enum.Last2Weeks, ApplicationManager.GetEnumDescription(Periods_Enum.Last2Weeks)),
                new SpecificPeriod(Periods_Enum.LastMonth, ApplicationManager.GetEnumDescription(Periods_Enum.LastMonth)),
                new SpecificPeriod(Periods_Enum.Last2Months, ApplicationManager.GetEnumDescription(Periods_Enum.Last2Months)),
                new SpecificPeriod(Periods_Enum.AllHistory, ApplicationManager.GetEnumDescription(Periods_Enum.AllHistory)),
                new SpecificPeriod(Periods_Enum.SpeceifecPeriod, ApplicationManager.GetEnumDescription(Periods_Enum.SpeceifecPeriod))
            };

            // Assigning through the property runs ConfigureIsCustomPeriod, so the page opens on
            // the first preset with IsCustomPeriod false.
            this.SelectedPeriod = this.Periods[0];
        }

        /// <summary>
        /// Commands are disabled while the request runs, since CanExecute reads CanExecuteCommands.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        private async Task SubmitActionAsync()
        {
            try
            {

                // Checks run in order: first a valid selection and date order, then a root node.
                // Each failed check shows its own alert and sends no request.
                if (IsSubmitEnable)
                {
                    if (ApplicationManager.RootNode is not null)
                    {
                        DependencyService.Get<IMessage>().ShowLoading();

                        #region Specific Period execution
                        // For a preset, the start comes from ApplicationManager and the end is
                        // left open at DateTime.MaxValue.
                        var from = ApplicationManager.SpecificPeriodInLocalTime(SelectedPeriod.Type);
                        var to = DateTime.MaxValue;
                        // A custom range covers whole days: From 5 March 14:30 becomes 5 March
                        // 00:00:00.000, and To 7 March becomes 7 March 23:59:59.999, so a
                        // single-day range is valid.
                        if (SelectedPeriod.Type == Periods_Enum.SpeceifecPeriod)
                        {
                            from = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0);
                            to = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                        }

                        MultiRows<ClosedSummary> result = await ApplicationManager._ArkFactory.TradingService.GetClosedSummaryAsync(ApplicationManager.RootNode.Id, from, to);

                        if (result != null)
                        {
                            // Only a successful result updates the summaries and leaves the page;
                            // an unsuccessful one shows the server's message and the page stays
                            // open.
                            if (result.Success)
                            {
                                ApplicationManager.viewModelLocator.ClosedSummaryViewModel.BindClosedSummaries(result.Data);
                                await Shell.Current.GoToAsync("..");
                            }
                            else
                                DependencyService.Get<IMessage>().LongAlert(result.Message);
                        }
                        else
                            DependencyService.Get<IMessage>().LongAlert("Unable To Request Specific Period, Please Try Again Later.");
                        #endregion

                        // Reached after a success, a failure or a null result alike, so the
                        // loading indicator is hidden in each of those cases.
                        DependencyService.Get<IMessage>().HideLoading();

                    }
                    else
                        DependencyService.Get<IMessage>().LongAlert("You do not have users in the client's tree");
                }
                else
                    DependencyService.Get<IMessage>().LongAlert("From date must be less than To date!");
            }
            catch (Exception ex)
            {
                // An exception skips the normal hide above, so the loading indicator is hidden
                // here instead.
                DependencyService.Get<IMessage>().LongAlert("Unable To Request Specific Period, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        #endregion

        #region Verbose Methods

        public DateTime FromDate { get => _FromDate; set { if (_FromDate != value) SetProperty(ref _FromDate, value); } }
        public DateTime ToDate { get => _ToDate; set { if (_ToDate != value) SetProperty(ref _ToDate, value); } }

        /// <summary>
        /// False when nothing is selected. For a custom period it requires FromDate to be no later
        /// than ToDate, with equal dates allowed. Any preset is always valid.
        /// </summary>
        private bool IsSubmitEnable
        {
            get
            {
                if (SelectedPeriod is not null)
                {
                    if (SelectedPeriod.Type == Periods_Enum.SpeceifecPeriod)
                    {
                        return FromDate <= ToDate;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
        }

        public BindingList<SpecificPeriod> Periods { get => _Periods; set { if (_Periods != value) SetProperty(ref _Periods, value); } }
        public SpecificPeriod SelectedPeriod
        {
            get => _SelectedPeriod; set
            {
                // Null is ignored, so clearing the picker keeps the previous period and its
                // IsCustomPeriod value.
                if (_SelectedPeriod != value && value is not null)
                {
                    SetProperty(ref _SelectedPeriod, value);

                    ConfigureIsCustomPeriod();
                }
            }
        }
        public bool IsCustomPeriod { get => _IsCustomPeriod; set { if (_IsCustomPeriod != value) SetProperty(ref _IsCustomPeriod, value); } }

        /// <summary>
        /// Relies on SelectedPeriod being set, which holds because the setter calls this only after
        /// storing a non-null value.
        /// </summary>
        private void ConfigureIsCustomPeriod()
        {
            IsCustomPeriod = SelectedPeriod.Type == Periods_Enum.SpeceifecPeriod;
        }

        #endregion
    }
}
