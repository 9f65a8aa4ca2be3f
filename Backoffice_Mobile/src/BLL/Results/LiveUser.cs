/*
 * Records one live session as a subclass of Message, which Json.NET fills from the attribute keys:
 * IP address, login time, device type, Redis key and user id. Dispose and the finalizer only set a
 * flag, and repeated calls return early.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
	public class LiveUser : Message, IDisposable
	{
        private bool _disposed;

        #region Properties

        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        [JsonProperty("loginTime")]
        public DateTime LoginTime { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("redisKey")]
        public string RedisKey { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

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

		~LiveUser()
		{
			Dispose(false);
		}

        #endregion
    }
}
