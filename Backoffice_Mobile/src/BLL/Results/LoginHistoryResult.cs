/*
 * Represents one login history row read by Json.NET: the user id, the login and logout times, the
 * IP address and the device type. Dispose only sets a flag.
 */
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
	public class LoginHistoryResult : IDisposable
	{
        private bool _disposed;

        #region Properties

        [JsonProperty("userID")]
        public long UserID { get; set; }

        /// <summary>
        /// Bound to the key loginDate, and LogoutTime below to logoutDate. A missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("loginDate")]
        public DateTime LoginTime { get; set; }

        [JsonProperty("logoutDate")]
        public DateTime LogoutTime { get; set; }

        [JsonProperty("userIP")]
        public string userIP { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        #endregion

        #region IDisposable

        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			_disposed = true;
		}

		~LoginHistoryResult()
		{
			Dispose(false);
		}

        #endregion
    }
}
