/*
 * Keeps the live-users list for a page, one entry per RedisKey, with the title showing the count.
 * BindLiveUsers rebuilds the list from a snapshot, AddNewLiveUser inserts or updates one session,
 * and DeleteLiveUserFromDictionary removes one. All three run under the base class's LockObj, so
 * these calls do not interleave on the collection.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class LiveUsersPageViewModel : BasePageViewModel
    {
        private bool _iOsSearchBarIsVisible;
        public bool iOsSearchBarIsVisible { get => _iOsSearchBarIsVisible; set { if (_iOsSearchBarIsVisible != value) { SetProperty(ref _iOsSearchBarIsVisible, value); } } }
        public LiveUsersPageViewModel()
        {
            Title = "Live Users";
        }
        private ObservableCollection<LiveUserItem> _liveUsersDictionary;
        public ObservableCollection<LiveUserItem> LiveUsersDictionary
        {
            get { return _liveUsersDictionary; }
            set
            {
                if (_liveUsersDictionary != value)
                {
                    SetProperty(ref _liveUsersDictionary, value);
                }
            }
        }
        /// <summary>
        /// A null snapshot leaves the list null, so later adds and deletes are ignored. Items
        /// sorted by ascending LoginTime and each inserted at index 0 put the latest login first:
        /// login times t1 &lt; t2 give [t2, t1]. The title is updated once at the end, not per
        /// item. AddNewLiveUser takes the same lock again, which the reentrant C# lock allows on
        /// the same thread. Snapshot entries with the same RedisKey collapse into one entry,
        /// holding the later login's fields.
        /// </summary>
        public void BindLiveUsers(DisposableList<LiveUser> items)
        {
            try
            {
                lock (LockObj)
                {
                    LiveUsersDictionary = null;
                    if (items != null)
                    {
                        LiveUsersDictionary = new ObservableCollection<LiveUserItem>();
                        foreach (LiveUser item in items.OrderBy(x => x.LoginTime))
                        {
                            AddNewLiveUser(item, false);
                        }
                        UpdateTitle();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        private void UpdateTitle()
        {
            try
            {
                Title = $"Live Users ({LiveUsersDictionary.Count()})";
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Copies the session fields into a new list item; returns null on failure, which
        /// AddNewLiveUser treats as nothing to insert.
        /// </summary>
        private LiveUserItem GenerateLiveUserItem(LiveUser x)
        {
            try
            {
                return new LiveUserItem()
                {
                    DeviceType = x.DeviceType,
                    IpAddress = x.IpAddress,
                    LoginTime = x.LoginTime,
                    RedisKey = x.RedisKey,
                    UserId = x.UserId,
                };
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

            return null;
        }

        /// <summary>
        /// Sessions are matched by RedisKey. A new key is inserted at the top. A known key is
        /// updated in place without moving it, and the title is left alone because the count does
        /// not change. Before the first successful bind, calls are ignored.
        /// </summary>
        internal void AddNewLiveUser(LiveUser liveUser, bool doUpdateTitle = true)
        {
            try
            {
                lock (LockObj)
                {
                    if (LiveUsersDictionary != null)
                    {
                        var liveUserItem = LiveUsersDictionary.FirstOrDefault(x => x != null && x.RedisKey == liveUser.RedisKey);
                        if (liveUserItem == null)
                        {
                            var item = GenerateLiveUserItem(liveUser);
                            if (item != null)
                            {
                                LiveUsersDictionary.Insert(0, item);
                                if (doUpdateTitle)
                                {
                                    UpdateTitle();
                                }
                            }
                        }
                        else
                        {
                            liveUserItem.UserId = liveUser.UserId;
                            liveUserItem.IpAddress = liveUser.IpAddress;
                            liveUserItem.LoginTime = liveUser.LoginTime;
                            liveUserItem.DeviceType = liveUser.DeviceType;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

        }

        /// <summary>
        /// Removes the first entry with the given RedisKey; the title is refreshed only when
        /// something was removed, and an unknown key changes nothing.
        /// </summary>
        internal void DeleteLiveUserFromDictionary(string redisKey)
        {
            try
            {
                lock (LockObj)
                {
                    if (LiveUsersDictionary != null)
                    {
                        var item = LiveUsersDictionary.FirstOrDefault(x => x != null && x.RedisKey == redisKey);
                        if (item != null)
                        {
                            LiveUsersDictionary.Remove(item);
                            UpdateTitle();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

        }
    }
}
