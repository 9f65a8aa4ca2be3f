/*
 * An IDisposable that owns nothing: Dispose and the finalizer only set the disposed flag, and any
 * later call returns at once.
 */
using System;

namespace Backoffice_Mobile.BLL.Util
{
    public class Dummy : IDisposable
    {
        bool _disposed;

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

            _disposed = true;
        }
        ~Dummy()
        {
            Dispose(false);
        }
        #endregion [IDisposable Member]

    }
}
