/*
 * Binds the servers page to the shared servers view model, clears its search filter, and passes
 * each tapped list entry to the view model as the selected item.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServersPage : ContentPage
    {
        public ServersPage()
        {
            InitializeComponent();
            this.BindingContext = ApplicationManager.viewModelLocator.ServersViewModel;
            ApplicationManager.viewModelLocator.ServersViewModel.SearchText = "";
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Every list item must be a string, or this cast throws InvalidCastException.
            ApplicationManager.viewModelLocator.ServersViewModel.SelectedItem = (string)e.Item;
        }
    }
}
