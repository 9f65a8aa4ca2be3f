/*
 * Code-behind for the sign-in page: the constructor publishes its SignInStackLayout through App,
 * and each time the page appears that layout is resized to App.ScreenMetrics.
 */
using Backoffice_Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        #region Constructor
        public LoginPage()
        {
            InitializeComponent();
            App.SignInStackLayout = SignInStackLayout;
        }
        #endregion

        #region Life-Cycle
        protected override void OnAppearing()
        {
            Backoffice_Mobile.Helpers.StackLayoutManager.ResizeLayout(App.SignInStackLayout, App.ScreenMetrics);
        }
        #endregion
    }
}
