/*
 * Request body holding the list of settings to update, serialized by Json.NET as
 * updatePublicSettingForms. Dispose releases the list reference.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Models
{
    public class UpdateSpacestationSettingsModel
    {
        #region Properties
        [JsonProperty("updatePublicSettingForms")]
        public DisposableList<SpacestationSetting> UpdatePublicSettingForms { get => _updatePublicSettingForms; set => _updatePublicSettingForms = value; }
        #endregion Properties

        #region Methods

        #region IDisposable
        public void Dispose() { Dispose(true); }
        /// <summary>
        /// On the first call only, this drops the list reference, so UpdatePublicSettingForms
        /// returns null from then on. It calls nothing on the list or its items.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
                _updatePublicSettingForms = null;
            }
        }
        #endregion IDisposable

        #endregion Methods

        #region Fields
        private DisposableList<SpacestationSetting> _updatePublicSettingForms;
        private bool _disposed;
        #endregion Fields
    }
}
