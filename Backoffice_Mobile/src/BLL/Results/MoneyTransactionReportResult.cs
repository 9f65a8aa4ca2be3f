/*
 * Holds one row of a money transaction report as read by Newtonsoft.Json: the user, the amount,
 * the MoneyTransaction_Enum type, a comment and the time. Dispose only sets _disposed, and the
 * guard makes repeated calls and the finalizer do nothing further.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class MoneyTransactionReportResult : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("transactionTypeId")]
        public MoneyTransaction_Enum TransactionTypeId { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("transactionTime")]
        public System.DateTime TransactionTime { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // Skips the finalizer once Dispose has already run.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~MoneyTransactionReportResult()
        {
            Dispose(false);
        }
    }
}
