/*
 * Wraps a list of user ids as the JSON object {"ids": [...]}, with the same flag-only Dispose
 * pattern as the user model.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Models
{
	public class DisconnectUsersModel : IDisposable
	{

        #region Properties

        /// <summary>
        /// With no NullValueHandling here, a null list follows the serializer's own null setting.
        /// </summary>
        [JsonProperty("ids")]
        public List<long> UserIds { get; set; }

		#endregion Properties

		#region Rubbish Dispose Regions

		private bool _disposed;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
				}

				_disposed = true;
			}
		}

		#endregion Rubbish Dispose Regions
	}
}
