/*
 * Code-behind for the About page; its constructor only loads the XAML.
 */
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
