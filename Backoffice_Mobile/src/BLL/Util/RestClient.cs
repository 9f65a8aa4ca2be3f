/*
 * Exposes GET, POST, PUT and DELETE calls that all go through one HttpProcessor owned by this
 * instance. The token given to UpdateToken therefore applies to every call made through it.
 * Dispose disposes that processor and drops the reference.
 */
using Backoffice_Mobile.BLL.Services.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Util
{
    public class RestClient : IRestClient
    {
        bool _disposed;
        protected HttpProcessor httpProcessor = new HttpProcessor();


        /// <summary>
        /// Get sends no data, so the request has no content. With CheckEmptyBody set and internet
        /// access present, it is always refused as EmptyBody before sending.
        /// </summary>
        public Task<RawApiResponse> Get(string url, bool CheckEmptyBody = false) => HttpRequest(url, HttpMethod.Get, null, CheckEmptyBody);
        public Task<RawApiResponse> Post(string url, string data, bool CheckEmptyBody = false) => HttpRequest(url, HttpMethod.Post, data, CheckEmptyBody);
        public Task<RawApiResponse> Put(string url, string data, bool CheckEmptyBody = false) => HttpRequest(url, HttpMethod.Put, data, CheckEmptyBody);
        public Task<RawApiResponse> Delete(string url, string data, bool CheckEmptyBody = false) => HttpRequest(url, HttpMethod.Delete, data, CheckEmptyBody);

        private Task<RawApiResponse> HttpRequest(string url, HttpMethod httpMethod, string data, bool CheckEmptyBody = false)
        {
            return httpProcessor.HttpRequestAsync(url, httpMethod, data, CheckEmptyBody);
        }

        #region [IDisposable Member]
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                httpProcessor.Dispose();
                // Once the field is null, any later request or UpdateToken call on this instance
                // throws NullReferenceException.
                httpProcessor = null;
            }

            _disposed = true;
        }
        ~RestClient()
        {
            Dispose(false);
        }
        #endregion [IDisposable Member]

        /// <summary>
        /// Forwards to the processor, which sends the value as a Bearer token on later requests.
        /// </summary>
        public void UpdateToken(string value)
        {
            httpProcessor.UpdateToken(value);
        }
    }
}
