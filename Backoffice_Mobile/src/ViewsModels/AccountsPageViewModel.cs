/*
 * Keeps two live lists of accounts for the Accounts screen, each keyed by user id. BindUsers
 * splits ApplicationManager.Users by type: Client and Office users go into ClientsDictionary, and
 * Dealer and Department users go into DealersDictionary. AddUser, RemoveUser and
 * UpdateUserNodeInUsersTree then patch single entries, and all three do nothing while the matching
 * dictionary is still null, that is, before BindUsers has filled it. Users of any other type
 * appear in neither list. Errors are passed to ApplicationManager.HandleException instead of
 * propagating.
 */
using Backoffice_Mobile.BLL.Extensions;
using Backoffice_Mobile.BLL.Reflections;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Items;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class AccountsPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// These flags control whether the search bars show on iOS. Like the other properties, they
        /// notify only when the value actually changes.
        /// </summary>
        private bool _iOsClientsSearchBarIsVisible;
        private bool _iOsDealersSearchBarIsVisible;

        /// <summary>
        /// Keyed by user id so that single-entry patches find their item without scanning.
        /// BindUsers replaces each dictionary wholesale, and the other methods change it in place.
        /// </summary>
        private ObservableConcurrentDictionary<long, UserItem> _clientsDictionary;
        private ObservableConcurrentDictionary<long, UserItem> _dealersDictionary;


        public bool iOsClientsSearchBarIsVisible
        {
            get
            {
                return _iOsClientsSearchBarIsVisible;
            }

            set
            {
                if (_iOsClientsSearchBarIsVisible != value)
                {
                    SetProperty(ref _iOsClientsSearchBarIsVisible, value);
                }
            }
        }
        public bool iOsDealersSearchBarIsVisible
        {
            get
            {
                return _iOsDealersSearchBarIsVisible;
            }

            set
            {
                if (_iOsDealersSearchBarIsVisible != value)
                {
                    SetProperty(ref _iOsDealersSearchBarIsVisible, value);
                }
            }
        }


        public AccountsPageViewModel()
        {
            Title = "Accounts";
        }


        public ObservableConcurrentDictionary<long, UserItem> ClientsDictionary
        {
            get
            {
                return _clientsDictionary;
            }

            set
            {
                if (_clientsDictionary != value)
                {
                    SetProperty(ref _clientsDictionary, value);
                }
            }
        }
        public ObservableConcurrentDictionary<long, UserItem> DealersDictionary
        {
            get
            {
                return _dealersDictionary;
            }

            set
            {
                if (_dealersDictionary != value)
                {
                    SetProperty(ref _dealersDictionary, value);
                }
            }
        }

        
        public void BindUsers()
        {
            try
            {
                // Clearing both dictionaries first means that if the rebuild below throws, both
                // end up null instead of showing stale entries. The patch methods then return
                // early until a later BindUsers succeeds.
                ClientsDictionary = null;
                DealersDictionary = null;


                // Each UserItem gets only Id and UserType copied from the source user. For
                // example, a user with Id 7 of type Office goes into ClientsDictionary under key
                // 7.
                ClientsDictionary = Classes.ApplicationManager.Users.Where(x => x.Value.UserType == Classes.Enums.UsersTypes_Enum.Client || x.Value.UserType == Classes.Enums.UsersTypes_Enum.Office).Select(x => new UserItem { Id = x.Value.Id, UserType = x.Value.UserType }).ToObservableConcurrentDictionary(x => x.Id);
                DealersDictionary = Classes.ApplicationManager.Users.Where(x => x.Value.UserType == Classes.Enums.UsersTypes_Enum.Dealer || x.Value.UserType == Classes.Enums.UsersTypes_Enum.Department).Select(x => new UserItem { Id = x.Value.Id, UserType = x.Value.UserType }).ToObservableConcurrentDictionary(x => x.Id);
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }


        /// <summary>
        /// Finds the changed user in the list that matches its type and calls SetDisplayText on the
        /// existing item. A user not yet in the list is not added here. _ref.Id is nullable, and a
        /// null Id makes .Value throw, which the catch reports.
        /// </summary>
        internal void UpdateUserNodeInUsersTree(UpdateUserRef _ref)
        {
            try
            {
                if (_ref == null)
                {
                    return;
                }

                // The type on the incoming reference decides which dictionary is searched. If the
                // user now has a type from the other group, the lookup misses and the entry stays
                // in the list it was bound into.
                if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Client || _ref.UserType == Classes.Enums.UsersTypes_Enum.Office)
                {
                    if (_clientsDictionary == null)
                    {
                        return;
                    }

                    if (_clientsDictionary.ContainsKey(_ref.Id.Value))
                    {
                        _clientsDictionary[_ref.Id.Value].SetDisplayText();
                    }
                }
                else if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Dealer || _ref.UserType == Classes.Enums.UsersTypes_Enum.Department)
                {
                    if (_dealersDictionary == null)
                    {
                        return;
                    }

                    if (_dealersDictionary.ContainsKey(_ref.Id.Value))
                    {
                        _dealersDictionary[_ref.Id.Value].SetDisplayText();
                    }
                }
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        /// <summary>
        /// Adds a new UserItem to the list for the user's type. If the dictionary for that type has
        /// not been built yet, the user is not added.
        /// </summary>
        internal void AddUser(User _ref)
        {
            try
            {
                if (_ref == null)
                {
                    return;
                }

                if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Client || _ref.UserType == Classes.Enums.UsersTypes_Enum.Office)
                {
                    if (_clientsDictionary == null)
                    {
                        return;
                    }

                    // Checking ContainsKey before Add keeps the existing item when a second add
                    // arrives for the same id, so no duplicate is created.
                    if (!_clientsDictionary.ContainsKey(_ref.Id))
                    {
                        _clientsDictionary.Add(_ref.Id, new UserItem
                        {
                            Id = _ref.Id,
                            UserType = _ref.UserType
                        });
                    }
                }
                else if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Dealer || _ref.UserType == Classes.Enums.UsersTypes_Enum.Department)
                {
                    if (_dealersDictionary == null)
                    {
                        return;
                    }

                    if (!_dealersDictionary.ContainsKey(_ref.Id))
                    {
                        _dealersDictionary.Add(_ref.Id, new UserItem
                        {
                            Id = _ref.Id,
                            UserType = _ref.UserType
                        });
                    }
                }
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        /// <summary>
        /// Removes the entry from the list chosen by the user's current type. An id that is not
        /// present is ignored.
        /// </summary>
        internal void RemoveUser(User _ref)
        {
            try
            {
                if (_ref == null)
                {
                    return;
                }

                if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Client || _ref.UserType == Classes.Enums.UsersTypes_Enum.Office)
                {
                    if (_clientsDictionary == null)
                    {
                        return;
                    }

                    if (_clientsDictionary.ContainsKey(_ref.Id))
                    {
                        _clientsDictionary.Remove(_ref.Id);
                    }
                }
                else if (_ref.UserType == Classes.Enums.UsersTypes_Enum.Dealer || _ref.UserType == Classes.Enums.UsersTypes_Enum.Department)
                {
                    if (_dealersDictionary == null)
                    {
                        return;
                    }

                    if (_dealersDictionary.ContainsKey(_ref.Id))
                    {
                        _dealersDictionary.Remove(_ref.Id);
                    }
                }
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }
    }
}
