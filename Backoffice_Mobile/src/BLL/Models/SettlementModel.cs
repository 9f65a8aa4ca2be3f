/*
 * Carries the settlement filters: currency and user id lists, a date range, three enum selectors
 * and a demo-account flag. Dispose only records that it ran and releases nothing.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Models
{
    /// <summary>
    /// Request body for a settlement run. Json.NET serializes the properties through their
    /// JsonProperty attributes; each property reads and fills the matching private field.
    /// </summary>
    public class SettlementModel : IDisposable
    {
        #region Properties
        /// <summary>
        /// Of all these properties, only the two List properties can be null, so only CurrencyIds
        /// and UserIds are ever dropped from the JSON. An empty list is still written, as [].
        /// </summary>
        [JsonProperty("currencyIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> CurrencyIds { get => _currencyId; set => _currencyId = value; }

        /// <summary>
        /// DateTime is a value type, so NullValueHandling.Ignore never omits it. An unset FromDate
        /// or ToDate is sent as DateTime.MinValue.
        /// </summary>
        [JsonProperty("fromDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime FromDate { get => _fromDate; set => _fromDate = value; }

        [JsonProperty("toDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime ToDate { get => _toDate; set => _toDate = value; }

        /// <summary>
        /// Unset enum properties hold their zero value and are always serialized.
        /// </summary>
        [JsonProperty("posType", NullValueHandling = NullValueHandling.Ignore)]
        public NewPosition_Enum PosType { get => _posType; set => _posType = value; }

        [JsonProperty("settlementType", NullValueHandling = NullValueHandling.Ignore)]
        public SettlementBase_Enum SettlementType { get => _settlementType; set => _settlementType = value; }

        [JsonProperty("userIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> UserIds { get => _userIds; set => _userIds = value; }

        [JsonProperty("processType", NullValueHandling = NullValueHandling.Ignore)]
        public Settlement_Enum ProcessType { get => _processType; set => _processType = value; }

        /// <summary>
        /// A bool is never null, so withDemo is always sent, and it is false unless it was set.
        /// </summary>
        [JsonProperty("withDemo", NullValueHandling = NullValueHandling.Ignore)]
        public bool WithDemo { get => _withDemo; set => _withDemo = value; }
        #endregion Properties

        #region Methods

        #region IDisposable
        public void Dispose() { Dispose(true); }
        /// <summary>
        /// Runs its body once, setting _disposed on the first call, and ignores disposing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
        #endregion IDisposable

        #endregion Methods

        #region Fields
        private List<long> _currencyId; // Currency Ids
        private DateTime _fromDate; // from Date
        private DateTime _toDate; // To Date
        private NewPosition_Enum _posType; // Broker Position Mode 
        private SettlementBase_Enum _settlementType; // Base used for settlement
        private List<long> _userIds; // User Ids
        private Settlement_Enum _processType;
        private bool _withDemo; // Include Demo accounts or not 
        private bool _disposed;
        #endregion Fields
    }
}
