/*
 * Carries one currency's trading-policy settings read from JSON. These cover visibility, buy-only
 * and sell-only flags, open, closed and intraday commission types and values, limit and stop
 * offsets, deal, quantity and value limits, a percentage, margin and spread. Every property only
 * stores into its field, so values arrive through Newtonsoft deserialization. Because no property
 * can be read, none of them is emitted when serializing. Dispose resets every field to its type's
 * default the first time it runs and then marks the object disposed.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class ScriptPolicyDetails : IDisposable
    {
        /// <summary>
        /// A key absent from the JSON leaves its field at zero, at false, or at the enum's 0 value.
        /// </summary>
        long _currencyId;
        bool _visible;
        bool _buyOnly;
        bool _sellOnly;
        /// <summary>
        /// Each commission kind is held as a type field plus a separate decimal value field, paired
        /// for open, closed and intraday.
        /// </summary>
        CommissionType_Enum _closedCommissionType;
        OffsetType_Enum _limitOffsetType;
        OffsetType_Enum _stopOffsetType;
        decimal _closedCommissionValue;
        decimal _entryAutoBroker;
        int _limitOffset;
        int _stopOffset;
        decimal _marketAutoBroker;
        decimal _maximumAmountPerDeal;
        decimal _maximumQuantity;
        decimal _maximumValue;
        decimal _percentage;
        decimal _minimumAmountPerDeal;
        CommissionType_Enum _openCommissionType;
        decimal _openCommissionValue;
        CommissionType_Enum _intraDayCommissionType;
        decimal _intraDayCommissionValue;
        decimal _requiredMargin;
        RequiredMarginType_Enum _requiredMarginType;
        int _spread;
        int _spreadBalance;
        SpreadType_Enum _spreadType;

        bool _disposed = false;
        [JsonProperty("currencyId")]
        public long CurrencyId { set => _currencyId = value; }
        [JsonProperty("visible")]
        public bool Visible { set => _visible = value; }
        [JsonProperty("buyOnly")]
        public bool BuyOnly { set => _buyOnly = value; }
        [JsonProperty("sellOnly")]
        public bool SellOnly { set => _sellOnly = value; }
        /// <summary>
        /// Several keys end in Id although the property holds the enum itself. The attribute, not
        /// the property name, decides which key fills the field, so a property rename needs no JSON
        /// change.
        /// </summary>
        [JsonProperty("closedCommissionTypeId")]
        public CommissionType_Enum ClosedCommissionTypeId { set => _closedCommissionType = value; }
        [JsonProperty("limitOffsetTypeId")]
        public OffsetType_Enum LimitOffsetTypeId { set => _limitOffsetType = value; }
        [JsonProperty("stopOffsetTypeId")]
        public OffsetType_Enum StopOffsetTypeId { set => _stopOffsetType = value; }
        /// <summary>
        /// Only this property starts in lower case. Because the attribute fixes the JSON key, the
        /// casing of the C# name does not affect which value lands in _closedCommissionValue.
        /// </summary>
        [JsonProperty("closedCommissionValue")]
        public decimal closedCommissionValue { set => _closedCommissionValue = value; }
        [JsonProperty("entryAutoBroker")]
        public decimal EntryAutoBroker { set => _entryAutoBroker = value; }
        [JsonProperty("limitOffset")]
        public int LimitOffset { set => _limitOffset = value; }
        [JsonProperty("stopOffset")]
        public int StopOffset { set => _stopOffset = value; }
        [JsonProperty("marketAutoBroker")]
        public decimal MarketAutoBroker { set => _marketAutoBroker = value; }
        [JsonProperty("maximumAmountPerDeal")]
        public decimal MaximumAmountPerDeal { set => _maximumAmountPerDeal = value; }
        [JsonProperty("maximumQuantity")]
        public decimal MaximumQuantity { set => _maximumQuantity = value; }
        [JsonProperty("maximumValue")]
        public decimal MaximumValue { set => _maximumValue = value; }
        [JsonProperty("percentage")]
        public decimal Percentage { set => _percentage = value; }
        [JsonProperty("minimumAmountPerDeal")]
        public decimal MinimumAmountPerDeal { set => _minimumAmountPerDeal = value; }
        [JsonProperty("openCommissionTypeId")]
        public CommissionType_Enum OpenCommissionType { set => _openCommissionType = value; }
        [JsonProperty("openCommissionValue")]
        public decimal OpenCommissionValue { set => _openCommissionValue = value; }
        [JsonProperty("intraDayCommissionTypeId")]
        public CommissionType_Enum IntraDayCommissionType { set => _intraDayCommissionType = value; }
        [JsonProperty("intraDayCommissionValue")]
        public decimal IntraDayCommissionValue { set => _intraDayCommissionValue = value; }
        [JsonProperty("requiredMargin")]
        public decimal RequiredMargin { set => _requiredMargin = value; }
        /// <summary>
        /// The key ends in Id while the property name does not, so the attribute string has to be
        /// matched exactly to the incoming JSON.
        /// </summary>
        [JsonProperty("requiredMarginTypeId")]
        public RequiredMarginType_Enum RequiredMarginType { set => _requiredMarginType = value; }
        [JsonProperty("spread")]
        public int Spread { set => _spread = value; }
        [JsonProperty("spreadBalance")]
        public int SpreadBalance { set => _spreadBalance = value; }
        [JsonProperty("spreadTypeId")]
        public SpreadType_Enum SpreadType { set => _spreadType = value; }

        #region IDisposable Implementation
        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            // Passing true is the only call in this class that clears the fields.
            Dispose(true);
        }

        /// <summary>
        /// Disposes of the object and, optionally, the managed resources
        /// held by this object.
        /// </summary>
        /// <param name="disposing">
        /// Whether to dispose of managed resources held by this object.  Native
        /// resources held by this object are always disposed.
        /// </param>
        protected void Dispose(bool disposing)
        {
            // The inner if forms the outer one's whole body, so the flag below is set on every
            // call. Once it is set, later calls leave the fields untouched.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _currencyId = default(long);
                    _visible = default(bool);
                    _buyOnly = default(bool);
                    _sellOnly = default(bool);
                    // Enum resets store 0, which need not match a named member of
                    // CommissionType_Enum, OffsetType_Enum or the other enums.
                    _closedCommissionType = default(CommissionType_Enum);
                    _limitOffsetType = default(OffsetType_Enum);
                    _stopOffsetType = default(OffsetType_Enum);
                    _closedCommissionValue = default(decimal);
                    _entryAutoBroker = default(decimal);
                    _limitOffset = default(int);
                    _stopOffset = default(int);
                    _marketAutoBroker = default(decimal);
                    _maximumAmountPerDeal = default(decimal);
                    _maximumQuantity = default(decimal);
                    _maximumValue = default(decimal);
                    _percentage = default(decimal);
                    _minimumAmountPerDeal = default(decimal);
                    _openCommissionType = default(CommissionType_Enum);
                    _openCommissionValue = default(decimal);
                    _intraDayCommissionType = default(CommissionType_Enum);
                    _intraDayCommissionValue = default(decimal);
                    _requiredMargin = default(decimal);
                    _requiredMarginType = default(RequiredMarginType_Enum);
                    _spread = default(int);
                    _spreadBalance = default(int);
                    _spreadType = default(SpreadType_Enum);
                }
            // This is set even when disposing is false. A Dispose(false) call would therefore mark
            // the object disposed without clearing anything, and a later Dispose(true) would then
            // skip the resets.
            _disposed = true;
        }
        #endregion
    }
}
