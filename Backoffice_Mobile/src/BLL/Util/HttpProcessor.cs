/*
 * Sends one HTTP request through the HttpClient held by ApplicationManager._ArkFactory and wraps
 * the outcome in a RawApiResponse. HttpRequestAsync first checks for internet access and, when
 * asked, for an empty body; either case sets HttpFailedError and sends nothing. Otherwise it puts
 * the token stored by UpdateToken into that client's default Authorization header, sends, and
 * keeps the body whatever the status code. Cancellations set Failed at once, while other
 * exceptions are reported and retried up to three attempts. Dispose clears the token.
 */
using Backoffice_Mobile.Classes;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Util
{
    public class HttpProcessor : IDisposable
    {
        bool _disposed;
        string Token { get; set; }
        /// <summary>
        /// Attempt counts calls starting at 1; callers leave it at its default so that the limit
        /// below gives three tries.
        /// </summary>
        public async Task<RawApiResponse> HttpRequestAsync(string url, HttpMethod method, string data, bool CheckEmptyBody = false, long Attempt = 1)
        {
            RawApiResponse rawApiResponse = new RawApiResponse();

            Stopwatch stopwatch = new Stopwatch();

            Exception exception = null;

            stopwatch.Start();

            try
            {
                // Neither this check nor the empty-body check sets Failed, so RawApiResponse.Get
                // turns both into a readable message instead of returning null.
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    rawApiResponse.HttpFailedError = HttpFailedError_Enum.NoInternet;
                }

                else if (CheckEmptyBody && (string.IsNullOrEmpty(data) || data == "{}"))
                {
                    rawApiResponse.HttpFailedError = HttpFailedError_Enum.EmptyBody;
                }

                else
                {
                    if (Token == null || string.IsNullOrEmpty(Token))
                    {
                        // The header lives on the shared client, so it stays on every later
                        // request through that client until a call here changes it.
                        ApplicationManager._ArkFactory.HttpClient.DefaultRequestHeaders.Authorization = null;
                    }
                    else
                    {
                        ApplicationManager._ArkFactory.HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    }

                    using (HttpRequestMessage request = new HttpRequestMessage() { Method = method, RequestUri = new Uri(url) })
                    {
                        if (!string.IsNullOrEmpty(data))
                        {
                            request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                        }

                        using (HttpResponseMessage responseMessage = await ApplicationManager._ArkFactory.HttpClient.SendAsync(request))
                        {
                            // SendAsync does not throw for error status codes, so error bodies
                            // come back the same way as successful ones.
                            rawApiResponse.Body = await responseMessage.Content.ReadAsStringAsync();
                        }
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // A timeout or cancellation is not retried: it sets Failed and leaves exception
                // null.
                rawApiResponse.Failed = true;
            }
            catch (OperationCanceledException)
            {
                rawApiResponse.Failed = true;
            }
            catch (Exception ex)
            {
                exception = ex;

                ApplicationManager.HandleException(ex, url);
            }

            if (exception != null)
            {
                // Example: failures on attempts 1 and 2 recurse with Attempt 2 and then 3. A third
                // failure sets Failed, and each retried call's response replaces this one.
                if (Attempt < 3)
                {
                    stopwatch.Stop();

                    return await HttpRequestAsync(url, method, data, CheckEmptyBody, Attempt + 1);
                }
                else
                {
                    rawApiResponse.Failed = true;
                }
            }

            stopwatch.Stop();

            return rawApiResponse;
        }

        internal void UpdateToken(string value)
        {
            Token = value;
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
                Token = null;
            }

            _disposed = true;
        }

        ~HttpProcessor()
        {
            Dispose(false);
        }
        #endregion [IDisposable Member]

    }
}
