/*
 * Code-behind for the servers list: taps clear the list selection, and a CustomEntry becomes
 * editable once it receives focus.
 */
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServersPage : ContentPage
    {
        #region Constructor
        public ServersPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
        #endregion

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            // Clears IsReadOnly on focus, so the entry accepts typing only after the user focuses
            // it.
            var textBox = (sender as Backoffice_Mobile.CustomControls.CustomEntry);
            textBox.IsReadOnly = false;
        }
    }
}
