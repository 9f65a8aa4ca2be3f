/*
 * Holds a user node shown in a list, with its text resolved from the node's ID and an icon that
 * starts as disconnected.png. Setting Id triggers SetDisplayText, which asks ApplicationManager
 * for the node name and raises PropertyChanged through DisplayText.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;

namespace Backoffice_Mobile.Items
{
    public class UserItem : BaseItem, IDisposable
    {
        string _displayText;
        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                if (_displayText != value)
                {
                    SetProperty(ref _displayText, value);
                }
            }
        }
        long _id;
        public long Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    SetDisplayText();
                }
            }
        }

        /// <summary>
        /// Any exception from GetUserNodeName is passed to ApplicationManager.HandleException, and
        /// DisplayText keeps its previous value. Assigning 0 to a new item never calls this, since
        /// 0 equals the field default, so DisplayText stays null.
        /// </summary>
        internal void SetDisplayText()
        {
            try
            {
                DisplayText = ApplicationManager.GetUserNodeName(_id, false, true);
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        UsersTypes_Enum _userType;
        public UsersTypes_Enum UserType
        {
            get
            {
                return _userType;
            }
            set
            {
                // Stores the type without raising PropertyChanged and without changing IconSource.
                if (_userType != value)
                {
                    _userType = value;
                }
            }
        }

        string _IconSource = "disconnected.png";
        public string IconSource
        {
            get
            {
                return _IconSource;
            }
            set
            {
                if (_IconSource != value)
                {
                    SetProperty(ref _IconSource, value);
                }
            }
        }

        #region IDisposable Support
        private bool _disposed; // To detect redundant calls

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only marks the item as disposed; there is nothing to release.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        ~UserItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
