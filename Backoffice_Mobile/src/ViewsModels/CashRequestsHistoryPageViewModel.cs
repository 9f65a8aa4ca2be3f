/*
 * Shows cash request history for one chosen status. SubmitCommand runs HandleSubmitCommand, which
 * needs SelectedCashRequestStatusType set. It switches ViewState to Loading, fetches all rows
 * through CashRequestHistoryManagement.Retrieve, keeps the rows matching the selection, maps them
 * into Data and ends in Success. Failed results and exceptions both end in None with a message.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Backoffice_Mobile.Items;
using System.ComponentModel;
using System.Linq;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Utilities;

namespace Backoffice_Mobile.ViewsModels
{
    public class CashRequestsHistoryPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Pairs a status enum value with its display text; rows are matched against the enum's
        /// integer value.
        /// </summary>
        public class CashRequestStatus
        {
            private CashRequestCreditLoanStatus_Enum _Type;
            private String _Description;


            public CashRequestStatus(CashRequestCreditLoanStatus_Enum type, String description)
            {

                _Type = type;
                _Description = description;
            }


            public CashRequestCreditLoanStatus_Enum Type { get => _Type; set => _Type = value; }

            public String Description { get => _Description; set => _Description = value; }
        }


        private ICommand _SubmitCommand;
        private List<CashRequestReportItem> _Data = null;
        private BindingList<CashRequestStatus> _CashRequestStatusTypes;
        private CashRequestStatus _SelectedCashRequestStatusType;


        public CashRequestsHistoryPageViewModel() : base()
        {
            SubmitCommand = new Command(HandleSubmitCommand);
        }


        public ICommand SubmitCommand { get => _SubmitCommand; private set => _SubmitCommand = value; }

        public List<CashRequestReportItem> Data { get => _Data; set => _Data = value; }


        /// <summary>
        /// Errors inside the try block are caught here, since an async void method gives no task
        /// that a caller could observe.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {

            // With no selection the handler exits before touching ViewState, so nothing visible
            // happens.
            if (SelectedCashRequestStatusType == null)
            {
                return;
            }

            ViewState = Classes.Enums.LayoutState.Loading;

            try
            {

            //SubmitApi
            Task<Backoffice_Mobile.BLL.Generices.MultiRows<Backoffice_Mobile.BLL.Results.CashRequestHistoryResult>> submitApi = Backoffice_Mobile.BLL.CashRequestHistoryManagement.Retrieve();

            // With a single task this behaves like awaiting submitApi directly, and Result is then
            // read without blocking.
            await Task.WhenAll(submitApi);

            // A null result and an unsuccessful one are handled alike, and _Data is left
            // unchanged.
            if (submitApi.Result == null || submitApi.Result.Success == false)
            {

                ViewState = Classes.Enums.LayoutState.None;

                DisplayMessage("External Service", Classes.Global.Strings.Hud.WRONG_CREDENTIALS, "OK");

                return;
            }


            // The filter reads SelectedCashRequestStatusType.Type for every row; submitting without
            // a selection returns early. Int32.Parse and DateTime.Parse throw on malformed
            // service strings, and that aborts the whole list. Parsing uses the current culture.
            _Data = submitApi.Result.Rows.Where(result => result.CashRequestStatusId == (Int32)SelectedCashRequestStatusType.Type).Select(x => new CashRequestReportItem()
            {
                CashRequestId = x.CashRequestId,
                CashRequestStatusId = (CashRequestCreditLoanStatus_Enum)x.CashRequestStatusId,
                CashRequestStatusName = x.CashRequestStatusName,
                CollectiveFundId = Int32.Parse(x.CollectiveFundId),
                CollectiveFundName = x.CollectiveFundName,
                CustomerCode = x.CustomerCode,
                BrokerOperationTypeName = x.BrokerOperationTypeName,
                Amount = x.Amount,
                Rate = x.Rate,
                RejectReason = x.RejectReason,
                BankName = x.BankName,
                AccountNumber = x.AccountNumber,
                Date = DateTime.Parse(x.Date),
                RejectedDate = x.RejectedDate,
                PaylaodId = x.PaylaodId
            }).ToList();


            // Success is set only after the whole list is built, so a parse failure partway
            // through lands in the catch instead.
            ViewState = Classes.Enums.LayoutState.Success;
            }
            catch (Exception)
            {
                // Resets to None and shows the same message as a failed result, so the two cases
                // look identical to the user.
                ViewState = Classes.Enums.LayoutState.None;

                DisplayMessage("External Service", Classes.Global.Strings.Hud.WRONG_CREDENTIALS, "OK");
            }
        }

        /// <summary>
        /// Status options offered alongside the selection; the submit handler never reads this
        /// list.
        /// </summary>
        public BindingList<CashRequestStatus> CashRequestStatusTypes
        {
            get
            {
                return _CashRequestStatusTypes;
            }
            set
            {
                _CashRequestStatusTypes = value;
            }
        }
        /// <summary>
        /// HandleSubmitCommand reads this selection's Type for each row. For example, a Type whose
        /// integer value is 3 keeps only rows with CashRequestStatusId 3.
        /// </summary>
        public CashRequestStatus SelectedCashRequestStatusType
        {
            get
            {
                return _SelectedCashRequestStatusType;
            }
            set
            {
                _SelectedCashRequestStatusType = value;
            }
        }
    }
}
