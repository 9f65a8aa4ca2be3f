using Backoffice_Mobile.BLL.Util;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Generices
{
    /// <summary>
    /// A reply carrying a list of rows.
    /// </summary>
    public class MultiRows<T> : BaseRow where T : IDisposable
    {
        [JsonProperty("data")]
        public DisposableList<T> Data { get; set; }
    }
}
