/*
 * Holds one pending order history record as read by Newtonsoft.Json, linking the order to its
 * owner, its maker, its currency and a position ticket id. The stop loss, take profit, hit, order
 * and reference hit prices are strings, unlike the decimal OrderAmount, so any arithmetic on them
 * needs a parse first. BuySell and OrderType are bound to enums. Disposal only sets a flag.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class PendingOrdersHistoryResult : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("orderMakerUserID")]
        public long OrderMakerUserID { get; set; }

        [JsonProperty("orderCurrencyID")]
        public long OrderCurrencyID { get; set; }

        [JsonProperty("orderDate")]
        public System.DateTime OrderDate { get; set; }

        /// <summary>
        /// The JSON key is orderID while the property is OrderId; only the JsonProperty name
        /// matters for binding.
        /// </summary>
        [JsonProperty("orderID")]
        public long OrderId { get; set; }

        [JsonProperty("orderAmount")]
        public decimal OrderAmount { get; set; }

        [JsonProperty("orderSLPrice")]
        public string OrderSLPrice { get; set; }

        [JsonProperty("orderTPPrice")]
        public string OrderTPPrice { get; set; }

        [JsonProperty("orderHitPrice")]
        public string OrderHitPrice { get; set; }

        [JsonProperty("orderComment")]
        public string OrderComment { get; set; }

        [JsonProperty("buySell")]
        public NewPosition_Enum BuySell { get; set; }

        [JsonProperty("orderType")]
        public OrderType_Enum OrderType { get; set; }

        [JsonProperty("orderPrice")]
        public string OrderPrice { get; set; }

        [JsonProperty("posTicketID")]
        public long PosTicketID { get; set; }

        [JsonProperty("orderRefSymHitPrice")]
        public string OrderRefSymHitPrice { get; set; }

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

        ~PendingOrdersHistoryResult()
        {
            Dispose(false);
        }
    }
}
