/*
 * Represents one live user session for display. Assigning UserId fills the display name, username
 * and user type from ApplicationManager.Users when the id is known. Assigning LoginTime produces
 * its formatted text, and assigning DeviceType splits a combined "device@mac" string into the
 * device and MAC properties. The icon properties follow the expanded state. Disposal only records
 * a flag.
 */
using System;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Forms;


namespace Backoffice_Mobile.Items
{
    public class LiveUserItem : BaseItem, IDisposable
    {
        #region Fields - Basic

        private string _ipAddress;
        private DateTime _loginTime;
        private string _formattedLoginTime;

        private string _redisKey;

        /// <summary>
        /// Both start as "N/A" and keep that value until DeviceType supplies the matching part.
        /// </summary>
        private string _deviceType = "N/A";
        private string _MacAddress = "N/A";


        private long _userId;
        private string _UserType;
        private string _displayText;
        private string _Username;

        private bool _disposed;
        #endregion Fields - Basic

        #region Properties - Basic

        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress != value)
                {
                    SetProperty(ref _ipAddress, value);
                }
            }
        }


        public DateTime LoginTime
        {
            get { return _loginTime; }
            set
            {
                if (_loginTime != value)
                {
                    _loginTime = value;

                    FormattedLoginTime = ApplicationManager.FormatSystemDateTime(_loginTime, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);
                }
            }
        }

        public string FormattedLoginTime
        {
            get
            {
                return _formattedLoginTime;
            }

            set
            {
                if(_formattedLoginTime != value)
                {
                    SetProperty(ref _formattedLoginTime, value);
                }
            }
        }


        public string DeviceType
        {
            get { return _deviceType; }
            set
            {
                if(value != null)
                {
                    // Split always returns at least one element, so the first part is always
                    // present. Example: "Phone@M1" sets the device to "Phone" and the MAC to "M1".
                    // "Phone" alone leaves MacAddress unchanged. Any parts after the second are
                    // ignored, and a null value is ignored entirely.
                    var _values = value.Split('@');
                    if (_values.Length > 0)
                    {
                        // The getter returns only the device part, so assigning the same combined
                        // string again still compares each part separately.
                        if (_values[0] != _deviceType)
                        {
                            _deviceType = _values[0];
                            SetProperty(ref _deviceType, _values[0]);
                        }
                        if (_values.Length > 1)
                        {
                            if (_values[1] != _MacAddress)
                            {
                                _MacAddress = _values[1];
                                SetProperty(ref _MacAddress, _values[1]);
                            }
                        }
                    }
                }
            }
        }

        public string MacAddress
        {
            get { return _MacAddress; }
            set
            {
                if (_MacAddress != value)
                {
                    SetProperty(ref _MacAddress, value);
                }
            }
        }

        #endregion Properties - Basic


        #region Properties UI

        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                if (_IconSource != value)
                {
                    SetProperty(ref _IconSource, value);

                }
            }
        }

        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set
            {
                if (_ExpandIconSource != value)
                {
                    SetProperty(ref _ExpandIconSource, value);

                }
            }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value);

                    if (_IsExpanded == true)
                        ExpandIconSource = "expand_less.png";
                    else
                        ExpandIconSource = "expand_more.png";

                }
            }
        }


        #endregion Properties UI

        #region Fields
        /// <summary>
        /// The connected icon is the fixed default; nothing in this class changes it.
        /// </summary>
        private string _IconSource = "connected.png";
        private string _ExpandIconSource = "expand_more.png";
        private bool _IsExpanded = false;
        #endregion Fields

        /// <summary>
        /// Stored directly without SetProperty; no other member of this class reads it.
        /// </summary>
        public string RedisKey
        {
            get { return _redisKey; }
            set
            {
                if (_redisKey != value)
                {
                    _redisKey = value;
                }
            }
        }

        public long UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    _userId = value;

                    // All three texts need the user record; for an unknown id they keep their
                    // previous values (null on a new item). An id of 0 on a new item never enters
                    // the setter body.
                    if (ApplicationManager.Users.ContainsKey(_userId))
                    {
                        DisplayText = ApplicationManager.GetUserNodeName(_userId, false, true);
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        UserType = ApplicationManager.Users[_userId].UserType.ToString();
                    }
                }
            }
        }

        public string UserType
        {
            get { return _UserType; }
            set
            {
                if (_UserType != value)
                {
                    SetProperty(ref _UserType, value);
                }
            }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                if (_displayText != value)
                {
                    SetProperty(ref _displayText, value);

                }
            }
        }

        public string Username
        {
            get { return _Username; }
            set
            {
                if (_Username != value)
                {
                    SetProperty(ref _Username, value);

                }
            }
        }


        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument is not used; the method only sets the flag once and returns early
        /// after that.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }

        ~LiveUserItem()
        {
            Dispose(false);
        }


        #endregion IDisposable
    }
}
