/*
 * Shows a checkable list of script items from the shared view model and lets the user filter it,
 * tick single items, or tick or untick all visible items at once. The page binds to the view model
 * held by ApplicationManager's locator. The search handler switches the list's ItemsSource between
 * a filtered collection and the view model's full Items. The select-all handler acts on whatever
 * ItemsSource holds at that moment. Each handler passes any exception to
 * ApplicationManager.HandleException.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    /// <summary>
	/// Class: ShowHideScriptsPage
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowHideScriptsPage : ContentPage
    {
        #region Fields
        /// <summary>
        /// Last state applied by the select-all button; it starts false, so the first press checks
        /// every item and the next press unchecks them.
        /// </summary>
        bool SellectOrUnSelect;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public ShowHideScriptsPage()
        {
            InitializeComponent();
            BindingContext = ApplicationManager.viewModelLocator.ShowHideScriptsViewModel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// SearchBar TextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // With no items loaded the list is left as it is.
                if (ApplicationManager.viewModelLocator.ShowHideScriptsViewModel.Items != null && ApplicationManager.viewModelLocator.ShowHideScriptsViewModel.Items.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(ShowHideScriptsSearchBar.Text))
                    {
                        // Case-insensitive substring match on Name or ParentName, so the text "ab"
                        // matches a Name of "TAB".
                        ShowHideScriptsListView.ItemsSource = new ObservableCollection<ShowHideScriptItem>(ApplicationManager.viewModelLocator.ShowHideScriptsViewModel.Items.Where(x => (x.Name.ToLower().Contains(ShowHideScriptsSearchBar.Text.ToLower())) | (x.ParentName.ToLower().Contains(ShowHideScriptsSearchBar.Text.ToLower()))).ToList());
                    }
                    else
                    {
                        // Clearing the text restores the view model's own collection rather than a
                        // filtered one.
                        ShowHideScriptsListView.ItemsSource = ApplicationManager.viewModelLocator.ShowHideScriptsViewModel.Items;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// ListView ItemTapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ShowHideScriptsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ShowHideScriptItem script = (ShowHideScriptItem)e.Item;
                // A tap flips only the tapped item's Checked value.
                if (script != null)
                    script.Checked = !script.Checked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        void CustomBarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ShowHideScriptsListView.ItemsSource != null)
                {
                    // The flag is kept by the page and ignores the items' current values, so after
                    // single taps the first press may still check everything.
                    SellectOrUnSelect = !SellectOrUnSelect;

                    // Only the items currently shown are changed, so a filtered list limits the
                    // select-all to matches.
                    foreach (var item in ShowHideScriptsListView.ItemsSource)
                    {
                        ((ShowHideScriptItem)item).Checked = SellectOrUnSelect;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        #endregion
    }
}
