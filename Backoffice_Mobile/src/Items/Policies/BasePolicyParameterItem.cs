/*
 * Base row for a policy parameter list, holding a script id and name, a parent id and name, and a
 * checked flag. Only IsChecked calls OnPropertyChanged; the others just store. Subclasses add
 * their parameter values and inherit the Dispose that only sets a flag.
 */
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items.Policies
{
    public class BasePolicyParameterItem : BaseItem, IDisposable
    {
        private long _ScriptID;
        /// <summary>
        /// ParentID is a plain public field, unlike the properties around it.
        /// </summary>
        public long ParentID;
        private string _ParentName;
        private bool _IsChecked;
        private string _ScriptName;
        public long ScriptID { get => _ScriptID; set => _ScriptID = value; }

        public string ParentName { get => _ParentName; set => _ParentName = value; }
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public string ScriptName { get => _ScriptName; set => _ScriptName = value; }

        #region IDisposable Support
        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }
        #endregion
    }
}
