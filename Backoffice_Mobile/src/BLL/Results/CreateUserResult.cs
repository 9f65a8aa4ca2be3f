/*
 * Carries the id of a newly created user, which Json.NET writes from the "userId" key into a
 * private field. Dispose logs once under the label "CreateNewUserResult.Dispose".
 */
using Backoffice_Mobile.Classes;
using System;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class CreateUserResult : IDisposable
    {
        [JsonProperty("userId")]
        public long UserId
        {
            set { _userId = value; }
        
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        protected void Dispose(bool disposing)
        {
            // A repeated Dispose call finds _disposed already true and does nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    AppLog.SetLogMessage(0, 0, 0, "CreateNewUserResult.Dispose", "");

                }

                _disposed = true;

            }

        }


        private long _userId;
        private bool _disposed = false;

    }
}
