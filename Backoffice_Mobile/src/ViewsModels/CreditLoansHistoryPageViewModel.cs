/*
 * Shows credit loan history for one chosen status. SubmitCommand runs HandleSubmitCommand, which
 * needs SelectedCreditLoanStatusType set. It switches ViewState to Loading, fetches all rows
 * through CreditLoanHistoryManagement.Retrieve, keeps the rows whose CreditLoanStatusId equals the
 * selection's integer value and maps them into Data. Failed results and exceptions end in None
 * with a message.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Backoffice_Mobile.Items;
using System.ComponentModel;
using System.Linq;
using Backoffice_Mobile.Utilities;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.ViewsModels
{
    public class CreditLoansHistoryPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Pairs a status enum value with its display text and uses the same enum type as cash
        /// requests.
        /// </summary>
        public class CreditLoanStatus
        {
            private CashRequestCreditLoanStatus_Enum _Type;
            private String _Description;


            public CreditLoanStatus(CashRequestCreditLoanStatus_Enum type, String description)
            {

                _Type = type;
                _Description = description;
            }


            public CashRequestCreditLoanStatus_Enum Type { get => _Type; set => _Type = value; }

            public String Description { get => _Description; set => _Description = value; }
        }


        private ICommand _SubmitCommand;
        private List<CreditLoanReportItem> _Data = null;
        private BindingList<CreditLoanStatus> _CreditLoanStatusTypes;
        private CreditLoanStatus _SelectedCreditLoanStatusType;


        public CreditLoansHistoryPageViewModel() : base()
        {
            SubmitCommand = new Command(HandleSubmitCommand);
        }


        public ICommand SubmitCommand { get => _SubmitCommand; private set => _SubmitCommand = value; }

        public List<CreditLoanReportItem> Data { get => _Data; set => _Data = value; }


        private async void HandleSubmitCommand(object obj)
        {
            // With no selection nothing runs, not even the loading state.
            if (SelectedCreditLoanStatusType == null)
            {
                return;
            }

            ViewState = Classes.Enums.LayoutState.Loading;

            try
            {

            //SubmitApi
            Task<Backoffice_Mobile.BLL.Generices.MultiRows<Backoffice_Mobile.BLL.Results.CreditLoanHistoryResult>> submitApi = Backoffice_Mobile.BLL.CreditLoanHistoryManagement.Retrieve();

            // Awaiting WhenAll over one task is the same as awaiting submitApi itself, after which
            // Result does not block.
            await Task.WhenAll(submitApi);

            // A null or unsuccessful result leaves _Data as it was.
            if (submitApi.Result == null || submitApi.Result.Success == false)
            {

                ViewState = Classes.Enums.LayoutState.None;

                DisplayMessage("External Service", Classes.Global.Strings.Hud.WRONG_CREDENTIALS, "OK");

                return;
            }


            // Filtering happens here rather than in Retrieve, which takes no arguments.
            // DateTime.Parse uses the current culture and throws on a malformed Date string, which
            // sends the whole list to the catch. Amount is taken from ApprovedAmount.
            _Data = submitApi.Result.Rows.Where(result => result.CreditLoanStatusId == (Int32)SelectedCreditLoanStatusType.Type).Select(x => new CreditLoanReportItem()
            {
                CustomerCode = x.CustomerCode,
                CreditLoanId = x.CreditLoanId,
                CreditLoanStatusId = (CashRequestCreditLoanStatus_Enum)x.CreditLoanStatusId,
                CreditLoanStatusName = x.CreditLoanStatusName,
                BrokerOperationTypeName = x.BrokerOperationTypeName,
                CompanyName = x.CompanyName,
                IdentityNumber = x.IdentityNumber,
                BankName = x.BankName,
                AccountNumber = x.AccountNumber,
                Amount = x.ApprovedAmount,
                Date = DateTime.Parse(x.Date),
                RejectedDate = x.RejectedDate,
                RejectReason = x.RejectReason
            }).ToList();


            // Success is reached only once every matching row has been mapped.
            ViewState = Classes.Enums.LayoutState.Success;
            }
            catch (Exception)
            {
                // Exceptions get the same None state and message as a failed result.
                ViewState = Classes.Enums.LayoutState.None;

                DisplayMessage("External Service", Classes.Global.Strings.Hud.WRONG_CREDENTIALS, "OK");
            }
        }

        /// <summary>
        /// Status options offered beside the selection; the submit handler reads only the
        /// selection.
        /// </summary>
        public BindingList<CreditLoanStatus> CreditLoanStatusTypes
        {
            get
            {
                return _CreditLoanStatusTypes;
            }
            set
            {
                _CreditLoanStatusTypes = value;
            }
        }
        /// <summary>
        /// For example, a selection whose Type is 2 as an integer keeps only rows with
        /// CreditLoanStatusId 2.
        /// </summary>
        public CreditLoanStatus SelectedCreditLoanStatusType
        {
            get
            {
                return _SelectedCreditLoanStatusType;
            }
            set
            {
                _SelectedCreditLoanStatusType = value;
            }
        }
    }
}
