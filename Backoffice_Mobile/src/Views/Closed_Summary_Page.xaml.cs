/*
 * Shows the closed summary list bound to the shared ClosedSummaryViewModel from the locator, and
 * picks a search UI by platform: on Android a Shell search handler given the list view, elsewhere
 * an in-page search bar whose text filters the list directly. Tapping a row toggles its expansion,
 * the toolbar item navigates to the SpeceficPeriodPage route, and each event handler passes
 * exceptions to ApplicationManager.HandleException.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClosedSummaryPage : ContentPage
    {
        public ClosedSummaryPage()
        {
            InitializeComponent();
            // The page uses the locator's view model instance, so the search bar flag set below
            // lands on the same object this page binds to.
            BindingContext = ApplicationManager.viewModelLocator.ClosedSummaryViewModel;

            if (Device.RuntimePlatform == "Android")
            {
                Shell.SetSearchHandler(this, new CustomeSearchHandler(ClosedSummaryListView)
                {
                    Placeholder = "Search by Script Name",
                    SearchBoxVisibility = SearchBoxVisibility.Collapsible
                });

                // Android gets the Shell search box, so the flag for the in-page search bar is
                // turned off; the else branch turns it on for every other platform.
                ApplicationManager.viewModelLocator.ClosedSummaryViewModel.iOsSearchBarIsVisible = false;
            }
            else
            {
                ApplicationManager.viewModelLocator.ClosedSummaryViewModel.iOsSearchBarIsVisible = true;
            }
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // On iOS the cell's size is recomputed after a tap, so a row whose expansion
                // changes its height is laid out again.
                if (Device.RuntimePlatform == "iOS")
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // An item that is not a ClosedSummaryItem throws InvalidCastException here, which
                // the catch hands to HandleException.
                var request = (ClosedSummaryItem)e.Item;
                request.IsExpanded = !request.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private async void CustomBarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A relative Shell route; a navigation failure, such as an unknown route, is
                // caught below.
                await Shell.Current.GoToAsync("SpeceficPeriodPage");
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // With a null or empty dictionary the ItemsSource is left as it is.
                if (ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary != null && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(iOsSearchBar.Text))
                    {
                        // The match is a case-insensitive substring test on CurrencyName: typing
                        // "Us" becomes "us" and keeps an item named "USD".
                        ClosedSummaryListView.ItemsSource = ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Values.Where(x => x.CurrencyName.ToLower().Contains(iOsSearchBar.Text.ToLower())).ToList();
                    }
                    else
                    {
                        // Clearing the text restores all dictionary values, unfiltered.
                        ClosedSummaryListView.ItemsSource = ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Values;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
