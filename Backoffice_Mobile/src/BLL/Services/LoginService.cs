/*
 * Wraps the login API. LoginAsync POSTs the model as JSON to /login, and LogoutAsync sends a
 * DELETE to /logout. Both build their URL from BaseUrl plus "/login/api/v1" and go through this
 * instance's own RestClient. Any exception is passed to ApplicationManager.HandleException and the
 * method returns null. Disposal clears _url and then lets BaseService release the client.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.Classes;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services
{
    public class LoginService : BaseService, ILoginService
    {
        private string _url;

        private bool _disposed;
        public LoginService(string baseUrl) : base(baseUrl)
        {
            _url = this.BaseUrl + "/login/api/v1";
        }

        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                _url = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        ~LoginService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Sets the token on this service's client only. LoginAsync does not call it, so any token
        /// must be passed in by the caller.
        /// </summary>
        public void UpdateToken(string value)
        {
            this.RestClient.UpdateToken(value);
        }

        public async Task<Row<LoginResult>> LoginAsync(LoginModel model)
        {
            try
            {
                var url = _url + "/login";

                // The model is serialized with default JsonConvert settings, and the reply is read
                // as a single LoginResult row.
                var response = await this.RestClient.Post(url, JsonConvert.SerializeObject(model), false);
                var result = response.Get<Row<LoginResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        public async Task<Row<Util.Dummy>> LogoutAsync()
        {
            try
            {
                var url = _url + "/logout";

                // Sends a DELETE with a null body and reads the reply as a Dummy row.
                var response = await this.RestClient.Delete(url, null, false);
                var result = response.Get<Row<Util.Dummy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }
    }
}
