/*
 * Entry of a user tree, keyed by a UserTreeItmes_Enum value, with description text and an icon
 * source string. Only IconSource calls OnPropertyChanged, so the icon can be swapped on an item
 * already shown; Key and Description just store.
 */
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items
{
    public class UsersTreeItem : BaseItem, IDisposable
    {
        private UserTreeItmes_Enum _Key;
        private string _Description;
        private string _IconSource;
        public UserTreeItmes_Enum Key { get => _Key; set => _Key = value; }
        public string Description { get => _Description; set => _Description = value; }

        public string IconSource
        {
            get => _IconSource;
            set
            {
                _IconSource = value;
                OnPropertyChanged("IconSource");
            }
        }
        
        #region IDisposable Support
        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded so that repeat calls return early; it only sets _disposed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }
        #endregion
    }
}
