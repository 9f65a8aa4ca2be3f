/*
 * Represents one entry in a checkable list of scripts, with an ID, a name, a parent name and a
 * Checked flag. Name, ParentName and Checked go through SetProperty. ParentPlusName is computed on
 * each read from the two name fields.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items
{
    public class ShowHideScriptItem : BaseItem, IDisposable
    {
        public long Id { get; set; }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    SetProperty(ref _Name, value);
                }
            }
        }

        private string _ParentName;
        public string ParentName
        {
            get { return _ParentName; }
            set
            {
                if (_ParentName != value)
                {
                    SetProperty(ref _ParentName, value);
                }
            }
        }


        public string ParentPlusName
        {
            get
            {
                // Joined with no separator, and a null part counts as empty; for example, "A" and
                // "B" give "AB". Nothing here signals a change to this value when either name
                // changes.
                return _ParentName + _Name;
            }
        }


        private bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                if (_Checked != value)
                {
                    SetProperty(ref _Checked, value);
                }
            }
        }


        #region IDisposable Support
        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // Dispose only records that it ran, so later calls return immediately.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }
        ~ShowHideScriptItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
