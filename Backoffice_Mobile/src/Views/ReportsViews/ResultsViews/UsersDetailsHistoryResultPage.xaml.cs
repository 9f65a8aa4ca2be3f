/*
 * Shows the users-details report as a list bound to the shared view model's data, with the item
 * count in the page title. Tapping a row flips that item's expanded flag.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class UsersDetailsHistoryResultPage : ContentPage
    {
        ListView UsersDetailsReportListView;

        public UsersDetailsHistoryResultPage()
        {
            // This must run before the next lines, because it creates the list view they use.
            InitializeComponent();

            UsersDetailsReportListView.ItemsSource = ApplicationManager.viewModelLocator.UsersDetailsViewModel.Data;
            // The count is read only once, so the title won't change if Data changes later.
            Title = $"Users Details Report ({ApplicationManager.viewModelLocator.UsersDetailsViewModel.Data.Count})";
        }

        void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            UsersDetailsReportListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(LoadItemTemplate)
            };
            UsersDetailsReportListView.ItemTapped += ListView_ItemTapped;

            var layout = new StackLayout();
            layout.Children.Add(new ConnectionViewPage());
            layout.Children.Add(UsersDetailsReportListView);

            Content = layout;
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Rows can differ in height, so on iOS the cell is told to remeasure itself.
                if (Device.RuntimePlatform == Device.iOS)
                    (sender as ViewCell)?.ForceUpdateSize();
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item that isn't a UserDetailsItem makes this cast throw, and the error
                // is handled below.
                var name = (UserDetailsItem)e.Item;
                name.IsExpanded = !name.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
