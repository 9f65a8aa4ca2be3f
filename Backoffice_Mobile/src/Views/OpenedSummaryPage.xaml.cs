/*
 * Code-behind for a list page whose items expand and collapse when tapped. Its binding context and
 * data come from the shared view model held by the application's locator. On Android it attaches a
 * Shell search handler to the list and tells the view model to hide the in-page search bar. On
 * other platforms it shows that bar, whose text filters the view model's dictionary values into
 * the list. Each handler passes exceptions to ApplicationManager.HandleException instead of
 * throwing them.
 */
using System;
using System.Linq;

using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenedSummaryPage : ContentPage
    {
        public OpenedSummaryPage()
        {
            InitializeComponent();
            
            // The page and the locator hold the same view model instance, so the visibility flag
            // set below and the dictionary read in SearchBar_TextChanged are shared state.
            BindingContext = ApplicationManager.viewModelLocator.OpenedSummaryViewModel;

            // Any platform other than Android takes the else branch and shows the in-page search
            // bar.
            if (Device.RuntimePlatform == "Android")
            {
                Shell.SetSearchHandler(this, new CustomeSearchHandler(OpenedSummaryListView)
                {
                    Placeholder = "Search by Script Name",
                    SearchBoxVisibility = SearchBoxVisibility.Expanded
                });
                ApplicationManager.viewModelLocator.OpenedSummaryViewModel.iOsSearchBarIsVisible = false;
            }
            else
            {
                ApplicationManager.viewModelLocator.OpenedSummaryViewModel.iOsSearchBarIsVisible = true;
            }
        }
        
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = (OpenedSummaryItem)e.Item;
                // A tapped item that isn't an OpenedSummaryItem makes the cast throw, which the
                // catch handles.
                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // ForceUpdateSize makes the tapped cell measure itself again, so an expanded or
                // collapsed row gets its new height on iOS.
                if (Device.RuntimePlatform == "iOS")
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // If the dictionary is null or empty, the list keeps its current source.
                if (ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary != null &&
                    ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(iOsSearchBar.Text))
                    {
                        // Both sides are lowercased, so typing "us" matches CurrencyName "USD". A
                        // null CurrencyName throws here and goes to the catch.
                        OpenedSummaryListView.ItemsSource = ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Values.Where(x => x.CurrencyName.ToLower().Contains(iOsSearchBar.Text.ToLower())).ToList();
                    }
                    else
                    {
                        OpenedSummaryListView.ItemsSource = ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Values;
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }
    }
}
