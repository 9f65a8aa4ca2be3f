/*
 * Holds what the app shell binds to: a company name, the signed-in user's display name, and one
 * visibility flag per area (money transactions, manual open, open and close summaries, live
 * transactions, live users and reports). SetUserDescription is the only logic, and it reads
 * ApplicationManager.appUser. The flags are plain bindable booleans that start false and notify
 * only when their value changes.
 */
using System;

namespace Backoffice_Mobile.ViewsModels
{
    public class AppShellViewModel : BasePageViewModel
    {
        /// <summary>
        /// The property uses the same spelling, CompnayName, so any binding must use that exact
        /// name.
        /// </summary>
        private string _CompnayName;
        private string _UserDescription;
        private bool _MoneyTransactionsVisibility;
        private bool _ManualOpenVisibility;
        private bool _OpenSummaryVisibility;
        private bool _CloseSummaryVisibility;
        private bool _LiveTransactionsVisibility;
        private bool _LiveUsersVisibility;
        private bool _ReportsVisibility;

        public string CompnayName
        {
            get
            {
                return _CompnayName;
            }

            set
            {
                if (_CompnayName != value)
                {
                    SetProperty(ref _CompnayName, value);
                }
            }
        }
        public string UserDescription
        {
            get
            {
                return _UserDescription;
            }

            set
            {
                if (_UserDescription != value)
                {
                    SetProperty(ref _UserDescription, value);
                }
            }
        }

        /// <summary>
        /// Builds "FirstName LastName" with one space between them; for example, FirstName "A" and
        /// LastName "B" give "A B". With no signed-in user it returns and keeps the previous
        /// description. A null name part concatenates as empty, so a missing last name leaves a
        /// trailing space.
        /// </summary>
        public void SetUserDescription()
        {
            try
            {
                if (Classes.ApplicationManager.appUser == null)
                {
                    return;
                }

                UserDescription = Classes.ApplicationManager.appUser.FirstName + " " + Classes.ApplicationManager.appUser.LastName;
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }


        /// <summary>
        /// Each visibility flag starts false until a caller sets it. Assigning the same value again
        /// raises no PropertyChanged because of the inequality guard.
        /// </summary>
        public bool MoneyTransactionsVisibility
        {
            get
            {
                return _MoneyTransactionsVisibility;
            }

            set
            {
                if (_MoneyTransactionsVisibility != value)
                {
                    SetProperty(ref _MoneyTransactionsVisibility, value);
                }
            }
        }
        public bool ManualOpenVisibility
        {
            get
            {
                return _ManualOpenVisibility;
            }

            set
            {
                if (_ManualOpenVisibility != value)
                {
                    SetProperty(ref _ManualOpenVisibility, value);
                }
            }
        }
        public bool OpenSummaryVisibility
        {
            get
            {
                return _OpenSummaryVisibility;
            }

            set
            {
                if (_OpenSummaryVisibility != value)
                {
                    SetProperty(ref _OpenSummaryVisibility, value);
                }
            }
        }
        public bool CloseSummaryVisibility
        {
            get
            {
                return _CloseSummaryVisibility;
            }

            set
            {
                if (_CloseSummaryVisibility != value)
                {
                    SetProperty(ref _CloseSummaryVisibility, value);
                }
            }
        }
        public bool LiveTransactionsVisibility
        {
            get
            {
                return _LiveTransactionsVisibility;
            }

            set
            {
                if (_LiveTransactionsVisibility != value)
                {
                    SetProperty(ref _LiveTransactionsVisibility, value);
                }
            }
        }
        public bool LiveUsersVisibility
        {
            get
            {
                return _LiveUsersVisibility;
            }

            set
            {
                if (_LiveUsersVisibility != value)
                {
                    SetProperty(ref _LiveUsersVisibility, value);
                }
            }
        }
        public bool ReportsVisibility
        {
            get
            {
                return _ReportsVisibility;
            }

            set
            {
                if (_ReportsVisibility != value)
                {
                    SetProperty(ref _ReportsVisibility, value);
                }
            }
        }
    }
}
