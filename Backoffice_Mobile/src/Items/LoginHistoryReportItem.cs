/*
 * Represents one row of a login history report. Assigning UserID replaces the placeholder account,
 * username and user type texts with values from ApplicationManager.Users. The login and logout
 * times are formatted as they are assigned. DeviceType splits a "device@mac" string into the
 * device and the read-only MACAddress. Unlike the live items, the report fields are stored without
 * SetProperty, except for the expand and icon properties.
 */
using System;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Forms;


namespace Backoffice_Mobile.Items
{
    public class LoginHistoryReportItem : BaseItem, IDisposable
    {
        #region Fields - Basic

        private long _userId;
        private DateTime _loginDate;
        private DateTime _logoutDate;
        private string _ip;

        private string _deviceType = "N/A";
        private string _MacAddress = "N/A";

        private string _formattedloginDateTime;
        private string _formattedlogoutDateTime;

        private bool _disposed;

        #endregion Fields - Basic

        #region Properties - Basic
        /// <summary>
        /// The placeholder stays on all three texts when the user id is missing from Users, or when
        /// Users is null.
        /// </summary>
        public string Account { get; set; } = "No Privilege Node";
        public string Username { get; set; } = "No Privilege Node";
        public string StringUserType { get; set; } = "No Privilege Node";


        public long UserID
        {
            get { return _userId; }
            set
            {
                if (value != _userId)
                {
                    _userId = value;
                    // Users may be null here, and the check avoids the lookup in that case. An id
                    // of 0 on a new item never enters the setter body, so the placeholders remain.
                    if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_userId))
                    {
                        Username = ApplicationManager.Users[_userId].GetUsername();
                        StringUserType = ApplicationManager.GetEnumDescription(ApplicationManager.Users[_userId].UserType);
                        Account = ApplicationManager.GetUserNodeName(_userId, false, true);
                    }
                }
            }
        }

        public DateTime LoginTime
        {
            get { return _loginDate; }
            set
            {
                if (value != _loginDate)
                {
                    _loginDate = value;

                    FormattedLoginDateTime= ApplicationManager.FormatSystemDateTime(_loginDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);

                }
            }
        }
        public DateTime LogoutTime
        {
            get { return _logoutDate; }
            set
            {
                // A logout time equal to the default DateTime leaves FormattedLogoutDateTime null
                // instead of a formatted date.
                if (value != _logoutDate)
                {
                    _logoutDate = value;

                    FormattedLogoutDateTime = ApplicationManager.FormatSystemDateTime(_logoutDate, DateTimeFormat_Enum.DateTime, Format_Enum.FromServer, true, false);

                }
            }
        }

        public string userIP
        {
            get { return _ip; }
            set
            {
                if (value != _ip)
                {
                    _ip = value;
                }
            }
        }

        /// <summary>
        /// Has no setter; the value is only filled as the second part of a DeviceType string and
        /// otherwise stays "N/A".
        /// </summary>
        public string MACAddress
        {
            get { return _MacAddress; }
        }


        public string DeviceType
        {
            get { return _deviceType; }
            set
            {
                // A null is ignored. "Phone@M1" sets the device to "Phone" and MACAddress to "M1",
                // while a string without '@' changes only the device.
                if (value != null)
                {
                    var _values = value.Split('@');
                    if (_values.Length > 0)
                    {
                        if (_values[0] != _deviceType)
                        {
                            _deviceType = _values[0];
                        }
                        if (_values.Length > 1)
                        {
                            if (_values[1] != _MacAddress)
                            {
                                _MacAddress = _values[1];
                            }
                        }
                    }
                }
            }
        }

        #endregion Properties - Basic



        #region Properties UI

        public string FormattedLoginDateTime
        {
            get
            {
                return _formattedloginDateTime;

            }
            set
            {
                // Assigned directly rather than through SetProperty, unlike the expand and icon
                // properties.
                if (value != _formattedloginDateTime)
                {
                    _formattedloginDateTime = value;
                }
            }
        }

        public string FormattedLogoutDateTime
        {
            get
            {
                return _formattedlogoutDateTime;

            }
            set
            {
                if (value != _formattedlogoutDateTime)
                {
                    _formattedlogoutDateTime = value;

                }
            }
        }
        #endregion Properties UI
        #region Properties - UI
        private bool _IsExpanded = false;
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
        #endregion Properties - UI
        #region Fields - UI
        private string _IconSource = "LoginHistory.png";

        private string _ExpandIconSource = "expand_more.png";
        #endregion Fields - UI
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
        #endregion Properties UI


        #region Properties UI

        /// <summary>
        /// Has no backing field; it asks ApplicationManager again on every read.
        /// </summary>
        public bool PercentageFeatureEnabled
        {
            get
            {
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }
        #endregion Properties UI
        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument is not used; only the flag is set, and a repeated call returns at
        /// once.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }

        ~LoginHistoryReportItem()
        {
            Dispose(false);
        }


        #endregion IDisposable
    }
}
