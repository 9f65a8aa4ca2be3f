/*
 * Code-behind for a StackLayout-based view; the constructor only loads its XAML.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    public partial class ConnectionViewPage : StackLayout
    {
        public ConnectionViewPage()
        {
            InitializeComponent();
        }
    }
}
