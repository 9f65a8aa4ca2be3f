/*
 * A List<T> whose Dispose also disposes every non-null item it holds. It does this on a
 * thread-pool task, so Dispose returns before the items are released.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Util
{
    public class DisposableList<T> : List<T>, IDisposable where T : IDisposable
    {
        bool _disposed;

        public DisposableList(IEnumerable<T> list)
            : base(list)
        {

        }

        public DisposableList()
            : base()
        {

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
                // The task enumerates this same list, so the list must stay unchanged until the
                // task ends; an exception raised there stays inside the task.
                Task.Run(() =>
                {
                    foreach (T item in this)
                    {
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                });
            }

            _disposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so items are never disposed from here.
        /// </summary>
        ~DisposableList()
        {
            Dispose(false);
        }
        #endregion [IDisposable Member]
    }
}
