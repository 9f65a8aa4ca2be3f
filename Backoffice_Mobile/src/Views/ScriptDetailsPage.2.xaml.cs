using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScriptDetailsPage : ContentPage
    {
    }
}
