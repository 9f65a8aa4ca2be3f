/*
 * Holds one history record of a robo-handled open position as read by Newtonsoft.Json. It keeps
 * both sides of each request: the requested price and creation date beside the accepted price and
 * creation date, plus the id of the accepted open position. Closing state is split into
 * FullyClosed and ClosedAmount, and handling data into a markup, a value and two enum-typed modes.
 * Disposal only flips _disposed.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class OpenRoboHistoryResult : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        /// <summary>
        /// Id of the accepted open position, held apart from this record's own Id.
        /// </summary>
        [JsonProperty("acceptedOpenPositionId")]
        public long AcceptedOpenPositionId { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        /// <summary>
        /// RequestedPrice and AcceptedPrice are separate decimals, so any gap between the requested
        /// and the accepted price is read from both fields.
        /// </summary>
        [JsonProperty("requestedPrice")]
        public decimal RequestedPrice { get; set; }

        [JsonProperty("acceptedPrice")]
        public decimal AcceptedPrice { get; set; }

        [JsonProperty("marketOrderTypeId")]
        public NewPosition_Enum MarketOrderTypeId { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("methodType")]
        public string MethodType { get; set; }

        [JsonProperty("currencyName")]
        public string CurrencyName { get; set; }

        [JsonProperty("hasSLTP")]
        public bool HasSLTP { get; set; }

        [JsonProperty("requestedCreatedDate")]
        public System.DateTime RequestedCreatedDate { get; set; }

        [JsonProperty("acceptedCreatedDate")]
        public System.DateTime AcceptedCreatedDate { get; set; }

        /// <summary>
        /// The closed flag and the closed amount both arrive from the response; nothing here
        /// derives one from the other.
        /// </summary>
        [JsonProperty("fullyClosed")]
        public bool FullyClosed { get; set; }

        [JsonProperty("closedAmount")]
        public decimal ClosedAmount { get; set; }

        [JsonProperty("managedAmount")]
        public decimal ManagedAmount { get; set; }

        [JsonProperty("onHold")]
        public bool OnHold { get; set; }

        [JsonProperty("openCommission")]
        public decimal OpenCommission { get; set; }

        [JsonProperty("policyCommissionValue")]
        public decimal PolicyCommissionValue { get; set; }

        [JsonProperty("policyCommissionType")]
        public CommissionType_Enum PolicyCommissionType { get; set; }

        [JsonProperty("handlingMarkup")]
        public decimal HandlingMarkup { get; set; }

        [JsonProperty("handlingValue")]
        public decimal HandlingValue { get; set; }

        /// <summary>
        /// Both handling modes are bound to enums rather than raw numbers, and Json.NET converts
        /// the response values into them.
        /// </summary>
        [JsonProperty("handlingModeType")]
        public RoboHandling_Enum HandlingModeType { get; set; }

        [JsonProperty("roboDealerParameterType")]
        public RoboDealerParametersTypes_Enum roboDealerParameterType { get; set; }

        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~OpenRoboHistoryResult()
        {
            Dispose(false);
        }
    }
}
