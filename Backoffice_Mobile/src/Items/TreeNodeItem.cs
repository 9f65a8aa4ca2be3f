/*
 * A node of a tree with an id, parent id, text, numeric type and icon. SubTreeNodes holds its
 * children as an ObservableCollection of the same type. IsChecked is the only property that calls
 * OnPropertyChanged.
 */
using Backoffice_Mobile.ViewsModels;
using System;
using System.Collections.ObjectModel;

namespace Backoffice_Mobile.Items
{
    public class TreeNodeItem : BaseItem, IDisposable
    {
        private long _Id;
        private long _ParentId;
        private string _Text;
        private long _Type;
        /// <summary>
        /// Starts as null, so a node without assigned children has no collection. Code walking the
        /// tree must check for null before iterating or adding.
        /// </summary>
        private ObservableCollection<TreeNodeItem> _SubTreeNodes = null;
        private string _IconSource;
        private bool _IsChecked;

        #region properties


        public long Id { get => _Id; set => _Id = value; }
        public long ParentId { get => _ParentId; set => _ParentId = value; }
        public string Text { get => _Text; set => _Text = value; }
        public long Type { get => _Type; set => _Type = value; }
        public ObservableCollection<TreeNodeItem> SubTreeNodes { get => _SubTreeNodes; set => _SubTreeNodes = value; }

        public string IconSource { get => _IconSource; set => _IconSource = value; }
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }


        #endregion


        #region IDisposable Support

        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Children in SubTreeNodes are not disposed here; the method only sets the flag.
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
