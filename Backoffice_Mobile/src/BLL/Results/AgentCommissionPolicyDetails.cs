/*
 * Holds an agent commission policy for JSON, with readable and writable properties that each wrap
 * one private field. The opening and the closing commission are each a decimal value paired with a
 * CommissionType_Enum. Beside them sit the currency id and a broker-commission flag. Dispose uses
 * the same flag-guarded pattern as the other result types and only marks the instance as disposed.
 */
using System;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class AgentCommissionPolicyDetails : IDisposable
    {
        #region Members

        private long _CurrencyId;
        private decimal _OpenCommissionValue;
        private CommissionType_Enum _OpenCommissionType;
        private decimal _CloseCommissionValue;
        private CommissionType_Enum _CloseCommissionType;
        private bool _IsBrokerCommission;

        #endregion

        #region Properties

        [JsonProperty("currencyId")]
        public long CurrencyId
        {
            get => _CurrencyId;
            set => _CurrencyId = value;
        }

        [JsonProperty("openCommissionValue")]
        public decimal OpenCommissionValue
        {
            get => _OpenCommissionValue;
            set => _OpenCommissionValue = value;
        }

        [JsonProperty("openCommissionType")]
        public CommissionType_Enum OpenCommissionType
        {
            get => _OpenCommissionType;
            set => _OpenCommissionType = value;
        }

        /// <summary>
        /// The JSON keys say "closed" while the property names say "Close". Renaming either side
        /// without updating the attribute would stop the value from mapping.
        /// </summary>
        [JsonProperty("closedCommissionValue")]
        public decimal CloseCommissionValue
        {
            get => _CloseCommissionValue;
            set => _CloseCommissionValue = value;
        }

        [JsonProperty("closedCommissionType")]
        public CommissionType_Enum CloseCommissionType
        {
            get => _CloseCommissionType;
            set => _CloseCommissionType = value;
        }

        [JsonProperty("isBrokerCommission")]
        public bool IsBrokerCommission
        {
            get => _IsBrokerCommission;
            set => _IsBrokerCommission = value;
        }

        #endregion

        #region Methods

        #region Constructor

        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The first call sets the flag and any repeat call returns at once, so Dispose can be
        /// called more than once.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
            }

            _disposed = true;
        }

        #endregion

        #endregion
    }
}
