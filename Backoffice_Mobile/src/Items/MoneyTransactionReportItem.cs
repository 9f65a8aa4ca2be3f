/*
 * Holds one money transaction row for a report and turns its raw amount into display strings.
 * Setting UserId looks the user up in ApplicationManager.Users and picks two percentage factors
 * from the app user's dealer policy. Amount, AmountBR and AmountSB then split OriginalAmount by
 * those factors. The *String properties show withdrawals and credit-outs as negative. The expand
 * and icon properties go through BaseItem.SetProperty, unlike most other properties here.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items {
    public class MoneyTransactionReportItem : BaseItem, IDisposable {

        private long _userId;
        /// <summary>
        /// Recomputes the name, account and factors only when the id changes; setting the current
        /// id again does nothing.
        /// </summary>
        public long UserId {
            get {
                return _userId;
            }
            set {
                if (value != _userId) {
                    _userId = value;
                    // If there is no app user, no user list, or the id is not in it, the factors
                    // stay at their defaults of one and Username and Account keep "NoPrivNode". In
                    // that case Amount equals OriginalAmount, AmountBR is zero and AmountSB equals
                    // OriginalAmount.
                    if(ApplicationManager.appUser != null && ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_userId)) {
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        Account = ApplicationManager.GetUserNodeName(_userId, withType: true);
                        // The policy flags are tested in order and the first true one wins. Each
                        // branch takes two neighbouring percentage levels of the row's user,
                        // divided by 100. The first level feeds Amount and the second feeds
                        // AmountSB.
                        if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1) {
                            firstPercentageVal = decimal.One;
                            secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel1 / 100;
                        } else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2) {
                            firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel1 / 100;
                            secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel2 / 100;
                        } else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3) {
                            firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel2 / 100;
                            secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel3 / 100;
                        } else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4) {
                            firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel3 / 100;
                            secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel4 / 100;
                        } else {
                            // With no control flag set, only the first factor is used. It is level
                            // 4 when the percentage feature is on and one otherwise. A second
                            // factor of zero makes AmountSB zero and AmountBR equal to the
                            // unrounded first share.
                            firstPercentageVal = ApplicationManager.PercentageFeatureEnabled() ? ApplicationManager.Users[_userId].PercentageLevel4 / 100 : decimal.One;
                            secondPercentageVal = 0;
                        }
                    }
                }
            }
        }

        public long TrxId { get; set; }

        private DateTime _date;
        public DateTime DateTime {
            get {
                return _date;
            }
            set {
                if (value != _date) {
                    _date = value;
                    FormattedTime = ApplicationManager.FormatSystemDateTime(_date, DateTimeFormat_Enum.DateTime, Backoffice_Mobile.Classes.Enums.Format_Enum.FromServer);
                }
            }
        }

        private decimal _amount;
        public decimal OriginalAmount {
            get {
                return _amount;
            }
            set {
                if (value != _amount) {
                    if (value != _amount) {
                        // The amount is stored rounded, so later changes are compared against the
                        // rounded value.
                        _amount = ApplicationManager.MathRound(value);
                    }
                }
            }
        }

        /// <summary>
        /// Both factors start at one and change only through the UserId setter, so UserId must be
        /// set for the split to apply.
        /// </summary>
        decimal firstPercentageVal = decimal.One;
        decimal secondPercentageVal = decimal.One;
        public decimal Amount {
            get {
                // Only Amount is rounded. AmountBR and AmountSB are passed to FormatMoney
                // unrounded.
                return ApplicationManager.MathRound(OriginalAmount * firstPercentageVal);
            }
        }
        public string AmountString {
            get {
                // The sign flip is for display only. Amount itself stays as computed.
                if (TransactionTypeId == MoneyTransaction_Enum.Withdrawal || TransactionTypeId == MoneyTransaction_Enum.Credit_Out) {
                    return ApplicationManager.FormatMoney(Amount * -1);
                } else {
                    return ApplicationManager.FormatMoney(Amount);
                }
            }
        }

        public decimal AmountBR {
            get {
                // The share between the two factors. With factors 0.8 and 0.6 and OriginalAmount
                // 100, Amount is 80, AmountBR is 20 and AmountSB is 60.
                return OriginalAmount * (firstPercentageVal - secondPercentageVal);
            }
        }
        public string AmountBRString {
            get {
                if (TransactionTypeId == MoneyTransaction_Enum.Withdrawal || TransactionTypeId == MoneyTransaction_Enum.Credit_Out) {
                    return ApplicationManager.FormatMoney(AmountBR * -1);
                } else {
                    return ApplicationManager.FormatMoney(AmountBR);
                }
            }
        }

        public decimal AmountSB {
            get {
                return OriginalAmount * secondPercentageVal;
            }
        }
        public string AmountSBString {
            get {
                if (TransactionTypeId == MoneyTransaction_Enum.Withdrawal || TransactionTypeId == MoneyTransaction_Enum.Credit_Out) {
                    return ApplicationManager.FormatMoney(AmountSB * -1);
                } else {
                    return ApplicationManager.FormatMoney(AmountSB);
                }
            }
        }

        public string StringTransactionType { get; set; }

        private MoneyTransaction_Enum _moneyTransaction_Enum;
        public MoneyTransaction_Enum TransactionTypeId {
            get {
                return _moneyTransaction_Enum;
            }
            set {
                if (value != _moneyTransaction_Enum) {
                    _moneyTransaction_Enum = value;
                    // The description is filled only on a change. If the type is never set to a
                    // value other than the enum default, StringTransactionType stays null and
                    // TicketWithType shows only the id.
                    StringTransactionType = ApplicationManager.GetEnumDescription(_moneyTransaction_Enum);
                }
            }
        }
        public string Comment { get; set; }

        private string _formattedTime;
        public string FormattedTime {
            get {
                return _formattedTime;
            }
            set {
                if (value != _formattedTime) {
                    _formattedTime = value;
                }
            }
        }


        private bool _IsExpanded;
        public bool IsExpanded {
            get {
                return _IsExpanded;
            }
            set {
                if (_IsExpanded != value) {
                    // The icon is switched after the flag is stored, so ExpandIconSource always
                    // matches IsExpanded after a change.
                    SetProperty(ref _IsExpanded, value);
                    if (_IsExpanded) {
                        ExpandIconSource = "expand_less.png";
                    } else {
                        ExpandIconSource = "expand_more.png";
                    }
                }
            }
        }
        public string Account { get; set; } = "NoPrivNode";
        public string Username { get; set; } = "NoPrivNode";
        private string _IconSource = "Money.png";
        public string IconSource {
            get {
                return _IconSource;
            }
            set {
                if (_IconSource != value) {
                    SetProperty(ref _IconSource, value);
                }
            }
        }

        private string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource {
            get {
                return _ExpandIconSource;
            }
            set {
                if (_ExpandIconSource != value) {
                    SetProperty(ref _ExpandIconSource, value);
                }
            }
        }

        public bool PercentageFeatureEnabled {
            get {
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }
        public string AmountStringDesc {
            get {
                return "Amount: " + AmountString;
            }
        }

        public string TicketWithType {
            get {
                return string.Format("{0} {1}", TrxId, StringTransactionType);
            }
        }

        #region IDisposable Support
        private bool _disposed = false;

        /// <summary>
        /// Disposal only marks the object. No resources are released, and repeated calls return
        /// early.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }
            _disposed = true;
        }

        ~MoneyTransactionReportItem() {
            Dispose(false);
        }
        #endregion
    }
}
