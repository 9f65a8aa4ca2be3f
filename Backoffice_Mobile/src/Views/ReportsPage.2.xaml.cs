/*
 * Code-behind for the reports page. Its one handler copies the SfPicker's selected item, as text,
 * into the ReportsViewModel's Logins property whenever the picker selection changes.
 */
using Backoffice_Mobile.ViewModels;
using Syncfusion.SfPicker.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : ContentPage
    {
        #region Constructor
        public ReportsPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        private void picker_SelectionChanged(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            var picker = (SfPicker)sender;            
            ((ReportsViewModel)BindingContext).Logins = picker.SelectedItem.ToString();
        }
        #endregion
    }
}
