/*
 * Shared base for the service classes. It holds the gateway URL and one RestClient per instance,
 * and builds query strings. It also runs the dispose pattern, which derived services extend by
 * clearing their own state before calling base.Dispose.
 */
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.BLL.Util;
using System;
using System.Linq;
using System.Text;
using System.Web;


namespace Backoffice_Mobile.BLL.Services
{
    public abstract class BaseService : IBaseService
    {
        public string BaseUrl;
        private bool _disposed;
        public virtual IRestClient RestClient { get; set; }

        public BaseService(string baseUrl)
        {
            this.RestClient = new RestClient();
            // No separator is added here: baseUrl "X/" gives "X/apigateway".
            BaseUrl = baseUrl + "apigateway";
        }

        /// <summary>
        /// Reads prms as name, value pairs and skips any pair whose value is null. The first kept
        /// pair gets "?" and later ones "&amp;", with both parts passed through ToString and
        /// URL-encoded. Example: ("a", 1, "b", null, "c", true) gives "?a=1&amp;c=True". A null
        /// array returns null and all-null values return "", and either adds nothing when appended
        /// to a URL.
        /// </summary>
        public static string GetQueryParameters(params object[] prms)
        {
            string returnValue = null;
            if (prms != null)
            {
                var sb = new StringBuilder();
                for (var i = 0; i <= prms.Length - 1; i += 2)
                {
                    if (prms[i + 1] != null)
                    {
                        if (sb.Length == 0) sb.Append("?");
                        else if (sb.Length > 0) sb.Append("&");

                        sb.AppendFormat("{0}={1}", HttpUtility.UrlEncode(prms[i].ToString()), HttpUtility.UrlEncode(prms[i + 1].ToString()));
                    }
                }

                returnValue = sb.ToString();
            }

            return returnValue;
        }

        public virtual void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            
            if (disposing)
            {
                // Runs on the managed path only, so the client is released here and never from the
                // finalizer.
                this.RestClient.Dispose();
                this.RestClient = null;
                this.BaseUrl = null;
            }

            _disposed = true;
        }

        ~BaseService()
        {
            this.Dispose(false);
        }
    }
}
