/*
 * Serialised by Newtonsoft.Json as one object holding a list of position forms, each field under
 * its JsonProperty key. Disposing the model disposes that list.
 */
using Backoffice_Mobile.BLL.Util;
using Newtonsoft.Json;
using System;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Models
{
    /// <summary>
    /// Request body of a manual open position: one form per position. PosDate is already in the
    /// server's date format, with milliseconds.
    /// </summary>
    public class NewManualPositionModel : IDisposable
    {
        [JsonProperty("newManualPositionForms")]
        public DisposableList<NewManualPositionForm> NewManualPositionForms { get; set; }

        public void Dispose()
        {
            // The null-conditional call lets a model built without forms be disposed without
            // error.
            NewManualPositionForms?.Dispose();
        }

        public class NewManualPositionForm : IDisposable
        {
            [JsonProperty("userId")]
            public long UserId { get; set; }

            [JsonProperty("posType")]
            public NewPosition_Enum PosType { get; set; }

            [JsonProperty("posComment")]
            public string PosComment { get; set; }

            /// <summary>
            /// Amount, commission and price are decimal, so they are written with exact decimal
            /// digits.
            /// </summary>
            [JsonProperty("posAmount")]
            public decimal PosAmount { get; set; }

            [JsonProperty("posCurrencyId")]
            public long PosCurrencyId { get; set; }

            [JsonProperty("posOpenCommission")]
            public decimal PosOpenCommission { get; set; }

            [JsonProperty("posPrice")]
            public decimal PosPrice { get; set; }

            [JsonProperty("posDate")]
            public string PosDate { get; set; }

            /// <summary>
            /// A form holds nothing to release, so disposing it does nothing.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
