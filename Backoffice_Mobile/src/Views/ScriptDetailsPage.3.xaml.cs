/*
 * Loads the script details page's XAML and does nothing else; the page has no handlers or state of
 * its own.
 */
using Backoffice_Mobile.Helpers;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views.SubViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScriptDetailsPage : ContentPage
    {
        #region Constructor
        public ScriptDetailsPage()
        {
            InitializeComponent();
        }
        #endregion
    }
}
