using Newtonsoft.Json;
using System;
using System.Net;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Generices
{
    /// <summary>
    /// The envelope every server reply and every dealers_reflection message shares. Replies use
    /// Success, Message and HttpStatus; reflections use FunctionToken and AffectedId.
    /// </summary>
    public class BaseRow : IDisposable
    {
        private bool _disposed;

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("httpStatus")]
        public HttpStatusCode HttpStatus { get; set; }

        [JsonProperty("functionToken")]
        public Reflections_Enum FunctionToken { get; set; }

        [JsonProperty("affectedId")]
        public long AffectedId { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~BaseRow()
        {
            Dispose(false);
        }
    }
}
