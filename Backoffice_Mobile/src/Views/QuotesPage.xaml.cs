/*
 * Shows the quotes list and wires its search, bound to the shared quotes view model. On Android a
 * Shell search handler filters the list, and on other platforms the page's own search bar does it
 * through SearchBar_TextChanged. The view model's iOsSearchBarIsVisible flag picks which of the
 * two is shown. Both filters replace the ListView's ItemsSource directly with a case-insensitive
 * name match over VisibleScriptItems.Values. Tapping a script opens an action sheet whose choices
 * depend on dealer policy and platform, then navigates through Shell with the script's Id as a
 * query parameter.
 */
namespace Backoffice_Mobile.Views
{
    using Backoffice_Mobile.Classes;
    using Backoffice_Mobile.Items;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotesPage : ContentPage
    {
        /// <summary>
        /// These texts are both shown as action sheet buttons and compared with the returned
        /// choice, so one change here keeps display and matching in step.
        /// </summary>
        private string manualOpenPositionString = "Manual New Position";
        private string detailsString = "Details";

        public QuotesPage()
        {
            this.InitializeComponent();
            // The search handler and the text handler read VisibleScriptItems from this same
            // locator instance.
            BindingContext = ApplicationManager.viewModelLocator.QuotesViewModel;

            if (Device.RuntimePlatform == Device.Android)
            {
                Shell.SetSearchHandler(this,
                  new CustomeSearchHandler(this.QoutesListView)
                  {
                      Placeholder = "Search Quotes by Script",
                      SearchBoxVisibility = SearchBoxVisibility.Expanded,
                  }
                );

                // Android searches through the Shell handler, so the page's own search bar is
                // hidden.
                ApplicationManager.viewModelLocator.QuotesViewModel.iOsSearchBarIsVisible = false;
            }
            else
            {
                ApplicationManager.viewModelLocator.QuotesViewModel.iOsSearchBarIsVisible = true;
            }
        }

        async void QoutesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A null item casts to null and is skipped by the next check. A non-ScriptItem
                // would throw and reach the catch below.
                var scriptItem = (ScriptItem)e.Item;
                if (scriptItem != null)
                {
                    List<string> buttons = new List<string>();

                    // The manual option is offered only when a user exists and their policy allows
                    // manual positions.
                    if (ApplicationManager.appUser != null &&
                        ApplicationManager.appUser.DealerGenericPolicy.CanOpenCloseMannualPosition)
                    {
                        buttons.Add(this.manualOpenPositionString);
                    }

                    string action = null;

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android, Details is an ordinary button next to a lowercase "cancel",
                        // with no destruction button.
                        buttons.Add(this.detailsString);
                        action = await this.DisplayActionSheet(scriptItem.Name, "cancel", null, buttons.ToArray());
                    }
                    else
                    {
                        // Elsewhere, Details is passed as the destruction argument, and this
                        // overload is used only when there are other buttons to add.
                        if (buttons.Count() > 0)
                        {
                            action = await this.DisplayActionSheet(scriptItem.Name, "Cancel", this.detailsString, buttons.ToArray());
                        }
                        else
                        {
                            action = await this.DisplayActionSheet(scriptItem.Name, "Cancel", this.detailsString);
                        }
                    }

                    // Choosing cancel returns the cancel text, which matches neither branch, so
                    // nothing happens.
                    if (action != null)
                    {
                        // Policy is checked again before navigating, not just when the button was
                        // added.
                        if (action == this.manualOpenPositionString
                            && ApplicationManager.appUser.DealerGenericPolicy.CanOpenCloseMannualPosition)
                        {
                            // The "//" prefix makes this an absolute Shell route. For Id 42 it
                            // builds "//ManualPositionPage?MWScriptId=42". The details route below
                            // has no prefix, so it is resolved relative to the current location.
                            await Shell.Current.GoToAsync(string.Format("//{0}?{1}={2}", nameof(ManualPositionPage), nameof(ManualPositionPage.MWScriptId), scriptItem.Id));
                        }
                        else if (action == this.detailsString)
                        {
                            await Shell.Current.GoToAsync(string.Format("{0}?{1}={2}", nameof(ScriptDetailsPage), nameof(ScriptDetailsPage.MWScriptId), scriptItem.Id));
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                ApplicationManager.HandleException(e1);
            }
        }

        /// <summary>
        /// Keeps the page's ListView so the query can swap its ItemsSource directly.
        /// </summary>
        public class CustomeSearchHandler : SearchHandler
        {
            private readonly ListView list;

            public CustomeSearchHandler(ListView list)
            {
                this.list = list;
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                try
                {
                    base.OnQueryChanged(oldValue, newValue);

                    // A null old value with no new text is the first query callback, so it leaves
                    // the list as bound. Every other change, including the first letter typed and
                    // clearing the box, resets or filters ItemsSource.
                    if (oldValue == null && string.IsNullOrEmpty(newValue))
                        return;

                    // With no visible scripts, the list is left as it is whatever the query.
                    if (ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems != null &&
                      ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Count() > 0)
                    {
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            // Both sides are lowercased, so "eur" matches a script named "EURUSD".
                            // ToList makes a snapshot that holds until the next query change.
                            list.ItemsSource = ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Values
                               .Where(x => x.Name.ToLower().Contains(newValue.ToLower()))
                               .ToList();
                        }
                        else
                        {
                            // An empty query restores the full set, for example after the user
                            // clears the box.
                            list.ItemsSource = ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Values;
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationManager.HandleException(e);
                }
            }
        }

        /// <summary>
        /// Does the same filtering as the Shell handler, but reads the iOS search bar text and has
        /// no first-callback guard.
        /// </summary>
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems != null &&
                    ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(this.iOsSearchBar.Text))
                    {
                        QoutesListView.ItemsSource = ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Values
                          .Where(x => x.Name.ToLower().Contains(this.iOsSearchBar.Text.ToLower()))
                          .ToList();
                    }
                    else
                    {
                        QoutesListView.ItemsSource = ApplicationManager.viewModelLocator.QuotesViewModel.VisibleScriptItems.Values;
                    }
                }
            }
            catch (Exception e1)
            {
                ApplicationManager.HandleException(e1);
            }
        }

        async void CustomBarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Items are bound before navigating so the show/hide page opens with its data
                // ready. Navigation is animated.
                ApplicationManager.viewModelLocator.ShowHideScriptsViewModel.BindItems();

                await Shell.Current.GoToAsync(nameof(ShowHideScriptsPage), true);
            }
            catch (Exception e1)
            {
                ApplicationManager.HandleException(e1);
            }
        }
    }
}
