/*
 * Code-behind for the app's Shell: its constructor loads the XAML layout, and its menu-item
 * handler sends the user to the login route when no signed-in user is recorded.
 */
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }

        private async void OnMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                // The login route is used when the user id is 0 or no app properties are stored;
                // any exception from this check also leads there.
                if (Account.MTUserId == 0 || App.Current.Properties.Count == 0)
                    await Current.GoToAsync("//LoginPage");
            }
            catch
            {
                await Current.GoToAsync("//LoginPage");
            }
        }
    }
}
