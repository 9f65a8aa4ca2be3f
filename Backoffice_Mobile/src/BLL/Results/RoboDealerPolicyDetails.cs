/*
 * Holds one currency's handling settings in three groups, market, limit and stop, each made of a
 * mode, a value and a markup. Every property only assigns its backing field, so the object is
 * filled by Newtonsoft deserialization. Having no getters, the properties are not written out when
 * the object is serialized. Dispose resets the fields to zero once and then marks the object
 * disposed.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class RoboDealerPolicyDetails : IDisposable
    {
        /// <summary>
        /// A key missing from the JSON leaves its field at zero, which is the same state Dispose
        /// restores.
        /// </summary>
        long _currencyId;
        RoboHandling_Enum _marketHandlingMode;
        long _marketHandlingValue;
        long _marketHandlingMarkup;
        RoboHandling_Enum _limitHandlingMode;
        long _limitHandlingValue;
        long _limitHandlingMarkup;
        RoboHandling_Enum _stopHandlingMode;
        long _stopHandlingValue;
        long _stopHandlingMarkup;
        bool _disposed = false;
        [JsonProperty("currencyId")]
        public long CurrencyId { set => _currencyId = value; }
        /// <summary>
        /// The JSON key carries a Type suffix that the property name drops, so renaming either the
        /// key or the attribute alone stops this field from being filled.
        /// </summary>
        [JsonProperty("marketHandlingModeType")]
        public RoboHandling_Enum MarketHandlingMode { set => _marketHandlingMode = value; }
        [JsonProperty("marketHandlingValue")]
        public long MarketHandlingValue { set => _marketHandlingValue = value; }
        [JsonProperty("marketHandlingMarkup")]
        public long MarketHandlingMarkup { set => _marketHandlingMarkup = value; }
        [JsonProperty("limitHandlingModeType")]
        public RoboHandling_Enum LimitHandlingMode { set => _limitHandlingMode = value; }
        [JsonProperty("limitHandlingValue")]
        public long LimitHandlingValue { set => _limitHandlingValue = value; }
        [JsonProperty("limitHandlingMarkup")]
        public long LimitHandlingMarkup { set => _limitHandlingMarkup = value; }
        [JsonProperty("stopHandlingModeType")]
        public RoboHandling_Enum StopHandlingMode { set => _stopHandlingMode = value; }
        [JsonProperty("stopHandlingValue")]
        public long StopHandlingValue { set => _stopHandlingValue = value; }
        [JsonProperty("stopHandlingMarkup")]
        public long StopHandlingMarkup { set => _stopHandlingMarkup = value; }

        #region IDisposable Implementation
        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            // Passing true is the only path in this class that runs the field resets.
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
            // With no braces, the inner if is this test's whole body, so _disposed = true runs on
            // every call. A second Dispose finds the flag already set and skips the resets.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _currencyId = default(long);
                    // The default of an enum is the value 0, whether or not RoboHandling_Enum
                    // names a member for it.
                    _marketHandlingMode = default(RoboHandling_Enum);
                    _marketHandlingValue = default(long);
                    _marketHandlingMarkup = default(long);
                    _limitHandlingMode = default(RoboHandling_Enum);
                    _limitHandlingValue = default(long);
                    _limitHandlingMarkup = default(long);
                    _stopHandlingMode = default(RoboHandling_Enum);
                    _stopHandlingValue = default(long);
                    _stopHandlingMarkup = default(long);
                }
            _disposed = true;
        }
        #endregion
    }
}
