/*
 * Represents one credit loan history entry read from JSON, with the same keys and status enum as
 * the cash request entry. Each set-only property stores its value in a private field. Dispose logs
 * once and then sets the disposed flag.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using System;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class CreditLoanHistoryResult : IDisposable
    {
          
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
        /// <summary>
        /// The property name is lower-case, but binding relies on the attribute key "requestDate",
        /// not on the property's casing.
        /// </summary>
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
        /// <summary>
        /// The status is converted to CashRequestCreditLoanStatus_Enum by Json.NET, which by
        /// default accepts either a member's number or its name.
        /// </summary>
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
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        protected void Dispose(bool disposing)
        {
            // The check on _disposed means that only the first call reaches the log and the flag
            // assignment.
            if (!_disposed)
            {
                if (disposing)
                {
                    AppLog.SetLogMessage(0, 0, 0, "CreditLoanHistoryResult.Dispose", "");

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
