/*
 * Holds one cash request history entry as deserialized from JSON. Json.NET matches each key named
 * in a JsonProperty attribute, such as "requestAmount", to a set-only property, and that setter
 * stores the value in a private field. Dispose writes one log line through AppLog and then marks
 * the object as disposed.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using System;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class CashRequestHistoryResult : IDisposable
    {
        /// <summary>
        /// The JSON key is matched through the attribute, so renaming the property does not change
        /// which key fills it.
        /// </summary>
        [JsonProperty("userId")]
        public long UserId
        {
            set { _userId = value; }
        }
        [JsonProperty("requestID")]
        public long RequestID
        {
            set { _RequestID = value; }
        }
        [JsonProperty("requestDate")]
        public DateTime requestDate 
        { 
            set { _requestDate = value; }
        }
        [JsonProperty("requestAmount")]
        public decimal Amount 
        {
            set { _amount = value; }
        }

        [JsonProperty("status")]
        public CashRequestCreditLoanStatus_Enum Status
        { 
            set { _status = value; }
        }

        [JsonProperty("requestComment")]
        public string Comment
        { 
            set { _comment = value; }
        }

        /// <summary>
        /// This is the public side of the dispose pattern: it runs Dispose(true) and then tells the
        /// garbage collector that no finalizer needs to run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        protected void Dispose(bool disposing)
        {
            // The _disposed flag makes any later call skip the logging, so each object logs at
            // most once.
            if (!_disposed)
            {
                if (disposing)
                {
                    AppLog.SetLogMessage(0, 0, 0, "CashRequestHistoryResult.Dispose", "");

                }

                _disposed = true;

            }

        }


        private long _userId;
        private long _RequestID;
        private DateTime _requestDate;
        private decimal _amount;
        private CashRequestCreditLoanStatus_Enum _status;
        private string _comment;
        private bool _disposed = false;

    }
}
