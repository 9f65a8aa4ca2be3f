/*
 * Code-behind for a money transactions list page that only loads its XAML and then picks the
 * list's templates per platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoneyTransactionsPage : ContentPage
    {
        #region Constructor
        public MoneyTransactionsPage()
        {
            InitializeComponent();

            #region WorkaroundForStaticResourceCrash
            // Android and iOS take the mobile item template and the double-tap selection gesture
            // from page resources, UWP takes the desktop template, and other platforms keep the
            // XAML values.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    MoneyTransactionsListView.ItemTemplate = (DataTemplate)Resources["MoneyTransactionsListViewMobileTemplate"];
                    MoneyTransactionsListView.SelectionGesture = (Syncfusion.ListView.XForms.TouchGesture)Resources["DoubleTapSelectionGesture"];
                    break;
                case Device.UWP:
                    MoneyTransactionsListView.ItemTemplate = (DataTemplate)Resources["MoneyTransactionsListViewDesktopTemplate"];
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion
    }
}
