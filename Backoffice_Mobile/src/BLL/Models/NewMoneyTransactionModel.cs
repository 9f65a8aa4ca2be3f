/*
 * Serialised by Newtonsoft.Json as one object with a list of transaction forms under
 * newMoneyTransactionForms; disposing the model disposes the list.
 */
using Backoffice_Mobile.BLL.Util;
using Newtonsoft.Json;
using System;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Models
{
    /// <summary>
    /// Request body of a money transaction: one form per transaction. TrxDate is already in the
    /// server's date format.
    /// </summary>
    public class NewMoneyTransactionModel : IDisposable
    {
        [JsonProperty("newMoneyTransactionForms")]
        public DisposableList<NewMoneyTransactionForm> NewMoneyTransactionForms { get; set; }

        public void Dispose()
        {
            // A model whose list was never set disposes without error because of the
            // null-conditional call.
            NewMoneyTransactionForms?.Dispose();
        }

        public class NewMoneyTransactionForm : IDisposable
        {
            [JsonProperty("userId")]
            public long UserId { get; set; }

            [JsonProperty("trxType")]
            public MoneyTransaction_Enum TrxType { get; set; }

            [JsonProperty("trxComment")]
            public string TrxComment { get; set; }

            /// <summary>
            /// The amount is decimal, so it is written with exact decimal digits.
            /// </summary>
            [JsonProperty("trxAmount")]
            public decimal TrxAmount { get; set; }

            [JsonProperty("trxDate")]
            public string TrxDate { get; set; }

            /// <summary>
            /// A form holds nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
