/*
 * Code-behind for the accounts tree page. Holding a tree node opens a popup. The chosen popup
 * action then opens a deal or order creation page for the account, or calls the mirror/unmirror
 * request and shows a localized result message. Account and user ids are read from labels on the
 * page.
 */
using Backoffice_Mobile.Behaviors;
using Backoffice_Mobile.BLL.Models.Settings;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ViewModels;
using System;
using System.Threading.Tasks;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Backoffice_Mobile.Services;

namespace Backoffice_Mobile.Views
{
    public partial class AccountsPage : ContentPage
    {
        public AccountsPage()
        {
            InitializeComponent();
        }
        #region Open_Creation_of_Deal_Form_on_Accounts_Tap
        /// <summary>
        /// Levels 0, 1 and 2 all open the same popup, and holding a node at any deeper level does
        /// nothing.
        /// </summary>
        private void treeView_ItemHolding(object sender, ItemHoldingEventArgs e)
        {
            switch (e.Node.Level)
            {
                case 0:
                   popupLayout.ShowPopup();
                break;

                case 1:
                   popupLayout.ShowPopup();
                break;

                case 2:
                   popupLayout.ShowPopup();
                break;
            }
            
        }
        /// <summary>
        /// Closes the popup and waits 400 ms before acting. Upper-casing action makes matching
        /// case-insensitive, so "mirror" and "MIRROR" take the same branch. An action that matches
        /// no case does nothing.
        /// </summary>
        private async void PopupItemTapped(string action)
        {
            popupLayout.IsOpen = false;
            await Task.Delay(400);
            string actionType = action.ToUpper();

            switch(actionType)
            {
                case "POSITION":
                    // Convert.ToInt64 turns null label text into 0 and throws FormatException on
                    // text that is not numeric.
                    await Shell.Current.Navigation.PushAsync(new DealsCreationPage(Convert.ToInt64(IdLabel.Text), false, true));
                    break;

                case "ORDER":
                    await Shell.Current.Navigation.PushAsync(new NewOrderPage(Convert.ToInt64(IdLabel.Text), false, true));
                    break;
                case "MIRROR":
                    // Task.Run unwraps the async call's Task<bool>, so response is the request's
                    // bool result. On true the save-success message is shown. On false the
                    // mirroring message is shown.
                    bool response = await Task.Run(() => ManageSettings.SendAccountMirrorUnMirrorOrderFormAsync(Convert.ToInt32(_userId.Text), Convert.ToInt32(_accountId.Text), true));
                    switch (response)
                    {
                        case true:
                            await AlertMessages.ShowMsgAsync("billing_filterLabel3_Text".Localize(), $"{"common_SavesuccessfullyTxt".Localize()}");
                            break;
                        case false:
                            await AlertMessages.ShowMsgAsync("billing_filterLabel3_Text".Localize(), $"{"manageusermsg_SchemaMirroring_Label_Text".Localize()}");
                            break;

                    }
                    break;

                case "UNMIRROR":
                    // This is the same request as MIRROR, with false as the last argument. Both
                    // outcomes show the same messages as the MIRROR branch.
                    bool response2 = await Task.Run(() => ManageSettings.SendAccountMirrorUnMirrorOrderFormAsync(Convert.ToInt32(_userId.Text), Convert.ToInt32(_accountId.Text), false));
                    switch (response2)
                    {
                        case true:
                            await AlertMessages.ShowMsgAsync("billing_filterLabel3_Text".Localize(), $"{"common_SavesuccessfullyTxt".Localize()}");
                            break;
                        case false:
                            await AlertMessages.ShowMsgAsync("billing_filterLabel3_Text".Localize(), $"{"manageusermsg_SchemaMirroring_Label_Text".Localize()}");
                            break;

                    }
                    break;

                default:
                    break;

            }
        }
        #endregion Open_Creation_of_Deal_Form_on_Accounts_Tap

        #region Accounts_SearchBar_Text_Filter
        /// <summary>
        /// Whatever the text, this puts the view model's full Tree_Account collection back as the
        /// tree source.
        /// </summary>
        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TreeView.ItemsSource = _accounts.Tree_Account;
        }
        #endregion Accounts_SearchBar_Text_Filter

    }
}
