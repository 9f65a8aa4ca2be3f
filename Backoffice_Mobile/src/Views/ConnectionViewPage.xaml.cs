/*
 * Code-behind for a StackLayout view whose content is defined in XAML and built by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionViewPage : StackLayout
    {
        public ConnectionViewPage()
        {
            InitializeComponent();
        }
    }
}
