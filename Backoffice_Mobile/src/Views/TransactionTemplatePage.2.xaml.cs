using Newtonsoft.Json;
using Backoffice_Mobile.Models;
using Backoffice_Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionTemplatePage : ContentView
    {
    }
}
