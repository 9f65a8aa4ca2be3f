using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Generices
{
    /// <summary>
    /// A reply or reflection carrying one object.
    /// </summary>
    public class Row<T> : BaseRow
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
