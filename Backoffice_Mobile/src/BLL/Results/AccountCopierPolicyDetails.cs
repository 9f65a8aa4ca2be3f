/*
 * Carries account copier policy settings read from JSON. Newtonsoft maps each camelCase key onto a
 * write-only property, and the property stores the value in a matching private field. The class
 * has no getters, so the stored values stay inside the instance. Disposal only records that the
 * object was disposed.
 */
using System;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class AccountCopierPolicyDetails : IDisposable
    {
        #region Members

        private long _CurrencyId;
        private decimal _PercentageValue;
        private long _Slippage;
        private TypesToMirror _TypesToMirror;
        private OrdersToMirror _OrdersToMirror;
        private bool _Enable;
        private bool _SameDirection;
        private bool _OppositeMirrorIfCloseNotFound;

        #endregion

        #region Properties

        [JsonProperty("currencyId")]
        public long CurrencyId
        {
            set => _CurrencyId = value;
        }

        [JsonProperty("percentageValue")]
        public decimal PercentageValue
        {
            set => _PercentageValue = value;
        }

        [JsonProperty("slippage")]
        public long Slippage
        {
            set => _Slippage = value;
        }

        /// <summary>
        /// The JSON key has a Type suffix that the property name lacks, so this attribute is what
        /// links "typesToMirrorType" to the setter. The same holds for "ordersToMirrorType" below.
        /// </summary>
        [JsonProperty("typesToMirrorType")]
        public TypesToMirror TypesToMirror
        {
            set => _TypesToMirror = value;
        }

        [JsonProperty("ordersToMirrorType")]
        public OrdersToMirror OrdersToMirror
        {
            set => _OrdersToMirror = value;
        }

        [JsonProperty("enable")]
        public bool Enable
        {
            set => _Enable = value;
        }

        [JsonProperty("sameDirection")]
        public bool SameDirection
        {
            set => _SameDirection = value;
        }

        [JsonProperty("oppositeMirrorIfCloseNotFound")]
        public bool OppositeMirrorIfCloseNotFound
        {
            set => _OppositeMirrorIfCloseNotFound = value;
        }

        #endregion

        #region Methods

        #region Constructor

        /// <summary>
        /// Guards Dispose(bool) so that only its first call does anything; later calls return
        /// early.
        /// </summary>
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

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
