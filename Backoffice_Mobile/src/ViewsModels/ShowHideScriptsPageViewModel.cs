/*
 * Lets the user choose which quote scripts are visible. BindItems copies the quotes view model's
 * ScriptItems into checkable ShowHideScriptItem rows, and the select-all gesture toggles every row
 * together. Saving writes each row's Checked state back to the matching script's IsVisible,
 * rebinds the visible quotes, stores the checked ids as a preference and pops the page. BindItems
 * must run before the page is used, because otherwise Items stays null and both select-all and
 * save change nothing.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ShowHideScriptsPageViewModel : BasePageViewModel
    {
        #region Fields

        private ObservableCollection<ShowHideScriptItem> _Items;
        private bool _SelectAll = false;

        #endregion

        #region Public Properties

        public ICommand SaveCommand { get; private set; }

        public ICommand SelectAllTapGestureRecognizerCommand { get; private set; }

        #endregion

        #region Ctor

        public ShowHideScriptsPageViewModel()
        {
            try
            {
                Title = "Show Hide Scripts";
                SaveCommand = new Command(HandleSaveCommand, CanExecute);
                SelectAllTapGestureRecognizerCommand = new Command(HandleSelectAllTapGestureRecognizerCommand, CanExecute);
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// The flag toggles instead of reading the rows, so each tap sets every row to the opposite
        /// of the previous tap, not the opposite of the rows' current state.
        /// </summary>
        private void HandleSelectAllTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // Flips the flag and applies it to every item's Checked state.
                SelectAll = !SelectAll;
                if (Items != null)
                    foreach (var item in Items)
                        item.Checked = SelectAll;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Commands are disabled while the save runs, and this catch reports anything that
        /// SaveActionAsync lets escape.
        /// </summary>
        internal async void HandleSaveCommand(object obj)
        {
            try
            {
                CanExecuteCommands = false;
                await SaveActionAsync();
                CanExecuteCommands = true;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// The loading indicator is hidden and the page is popped even when the save threw, because
        /// the inner catch only reports the exception.
        /// </summary>
        private async Task SaveActionAsync()
        {
            DependencyService.Get<ToastMessage.IMessage>().ShowLoading();

            try
            {
                ApplicationManager.TrackEvent("Show Hide Scripts");

                // Builds a comma-separated id list with no leading comma; for ids 3 (checked), 5
                // (unchecked) and 7 (checked) it ends as "3,7".
                var visibleItems = string.Empty;
                if (Items != null && Items.Count() > 0)
                {
                    foreach (var item in Items)
                    {
                        // A row whose id is no longer among the script items is skipped entirely:
                        // it is neither updated nor saved.
                        if (ApplicationManager.viewModelLocator.QuotesViewModel.ScriptItems.ContainsKey(item.Id))
                        {
                            ApplicationManager.viewModelLocator.QuotesViewModel.ScriptItems[item.Id].IsVisible = item.Checked;

                            if (item.Checked)
                            {
                                if (string.IsNullOrEmpty(visibleItems))
                                    visibleItems = $"{item.Id}";
                                else
                                    visibleItems = $"{visibleItems},{item.Id}";
                            }
                        }
                    }

                    ApplicationManager.viewModelLocator.QuotesViewModel.BindVisibleQuotes();

                    // With no rows, neither the visible quotes nor this preference is touched.
                    // With rows but none checked, an empty string is saved.
                    ApplicationManager.SetPreference(PreferenceKeys.VisibleScriptsKey, visibleItems);
                }

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

            DependencyService.Get<ToastMessage.IMessage>().HideLoading();

            await Shell.Current.Navigation.PopAsync(true);
        }

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        #endregion

        #region Verbose Ones

        internal void BindItems()
        {
            try
            {
                if (ApplicationManager.viewModelLocator.QuotesViewModel.ScriptItems != null)
                {
                    Items = null;
                    // Each row starts checked when its script is currently visible, and the rows
                    // are ordered by ParentPlusName.
                    this.Items = new ObservableCollection<ShowHideScriptItem>(ApplicationManager.viewModelLocator.QuotesViewModel.ScriptItems.Values
                        .Select(x => new ShowHideScriptItem
                        {
                            Id = x.Id,
                            Name = x.Name,
                            ParentName = ApplicationManager.ScriptParentName(x.Id),
                            Checked = x.IsVisible
                        }).OrderBy(x => x.ParentPlusName).ToList());
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        public ObservableCollection<ShowHideScriptItem> Items
        {
            get => _Items;
            set
            {
                if (_Items != value)
                    SetProperty(ref _Items, value);
            }
        }

        /// <summary>
        /// Records only the last select-all tap; it does not change when individual rows are
        /// checked or unchecked.
        /// </summary>
        public bool SelectAll
        {
            get => _SelectAll; set
            {
                if (_SelectAll != value)
                    SetProperty(ref _SelectAll, value);

            }
        }

        #endregion
    }
}
