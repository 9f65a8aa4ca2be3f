/*
 * Code-behind for a page that lists live users in a Syncfusion list. It picks item templates per
 * platform, forwards search text to the view model, and turns a long left swipe into a confirmed
 * disconnect followed by a reload. Every handler goes through the LiveUsersViewModel in
 * BindingContext, so the page must be bound to one before any handler runs. A nested SearchHandler
 * filters the list's string items for a shell search box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backoffice_Mobile.Constants;
using Backoffice_Mobile.Helpers;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views.SubViews;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveUsersPage : ContentPage
    {
        #region Constructor
        public LiveUsersPage()
        {
            InitializeComponent();

            #region WorkaroundForStaticResourceCrash
            // Chooses the item template from page resources by platform. Android and iOS get the
            // mobile template plus a double-tap selection gesture, and UWP gets the desktop
            // template with the default gesture. Any other platform keeps whatever the XAML set.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    LiveUsersListView.ItemTemplate = (DataTemplate)Resources["LiveUsersListViewMobileTemplate"];
                    LiveUsersListView.SelectionGesture = (TouchGesture)Resources["DoubleTapSelectionGesture"];
                    break;
                case Device.UWP:
                    LiveUsersListView.ItemTemplate = (DataTemplate)Resources["LiveUsersListViewDesktopTemplate"];
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Marks the tapped cell with a light grey background, and nothing here restores the
        /// colour.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            ((ViewCell)sender).View.BackgroundColor = Color.FromHex("#eeeeee");
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((LiveUsersViewModel)BindingContext).Filter(e.NewTextValue);
        }

        /// <summary>
        /// Clearing the selection right after a tap keeps rows from staying selected, so the same
        /// row can be tapped again.
        /// </summary>
        private void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            ((SfListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Each time the disconnect grid gets a new binding context, the list's SwipeOffset goes
        /// back to 0, the same value SwipeEnded sets after a short swipe.
        /// </summary>
        private void disconnectGrid_BindingContextChanged(object sender, EventArgs e)
        {
            LiveUsersListView.SwipeOffset = 0;
        }

        private async void Disconnect()
        {
            // The action sheet returns the tapped button's text. "Disconnect" or "OK" proceeds,
            // while "Cancel" or dismissing leave the user connected.
            string choice = await App.CurrentPage.DisplayActionSheet("Are you sure you want to disconnect ?", "Cancel", "Disconnect", "OK");
            if (choice == "Disconnect" || choice == "OK")
            {
                // The reload waits for the disconnect call to complete, so the refreshed list
                // reflects it; no user is passed, so the view model acts on state it already
                // holds.
                await ((LiveUsersViewModel)BindingContext).DisconnectUserAsync();
                ((LiveUsersViewModel)BindingContext).ReloadUsers();
            }
        }

        private void LiveUsersListView_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
        }

        private void LiveUsersListView_SwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
        {
            if (e.Direction == Syncfusion.ListView.XForms.SwipeDirection.Left)
            {
                // Left swipes report negative offsets, and only one past -88 asks to disconnect.
                // For example, -120 opens the confirmation, while -40 snaps the row back by
                // setting the offset to 0. Right swipes are ignored.
                if (e.SwipeOffset < -88)
                {
                    Disconnect();
                }
                else
                {
                    ((SfListView)sender).SwipeOffset = 0;
                }
            }
        }
        #endregion

        #region Custome SearchHandler
        public class CustomeSearchHandler : SearchHandler
        {
            private readonly SfListView listView;

            public CustomeSearchHandler(SfListView list)
            {
                listView = list;

                ShowsResults = true;
                Placeholder = "Search here...";                
                BackgroundColor = Color.Red;

                ItemTemplate = new DataTemplate(() => {
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(5, 0, 5, 15);
                    grid.HeightRequest = 40;
                    grid.VerticalOptions = LayoutOptions.Center;

                    Label lbl1 = new Label();
                    lbl1.VerticalOptions = LayoutOptions.Center;
                    lbl1.HorizontalOptions = LayoutOptions.Start;
                    lbl1.FontSize = 16;
                    lbl1.Margin = new Thickness(0, 0, 20, 0);
                    lbl1.SetBinding(Label.TextProperty, new Binding("DisplayName"));
                    grid.Children.Add(lbl1);

                    return grid;
                });
            }

            /// <summary>
            /// Results come from the list's ItemsSource only when it is a List&lt;string&gt;;
            /// otherwise temp stays empty and no results show. Matching lowercases both sides, so
            /// the query "ad" keeps "Admin" and "lead".
            /// </summary>
            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                List<string> temp = new List<string>();
                temp = listView.ItemsSource as List<string> ?? temp;

                var t = temp.Where(x => x.ToLower().Contains(newValue.ToLower())).ToList();
                ItemsSource = t;
            }
        }
        #endregion
    }
}
