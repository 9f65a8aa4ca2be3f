/*
 * Code-behind for a client form with five policy search bars. Each bar passes its new text to a
 * matching filter method on the NewEditClientViewModel in BindingContext, which does the
 * filtering. The page holds no state of its own.
 */
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEditClientPage : ContentPage
    {
        #region Constructor
        public NewEditClientPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The cast needs BindingContext to be a NewEditClientViewModel; any other type throws
        /// InvalidCastException on the first keystroke.
        /// </summary>
        private void scriptPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditClientViewModel)BindingContext).ScriptPolicyFilter(e.NewTextValue);
        }

        private void genPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditClientViewModel)BindingContext).GenericPolicyFilter(e.NewTextValue);
        }

        private void roboPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditClientViewModel)BindingContext).RoboPolicyFilter(e.NewTextValue);
        }

        private void copierPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditClientViewModel)BindingContext).CopierPolicyFilter(e.NewTextValue);
        }

        private void agentPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditClientViewModel)BindingContext).AgentPolicyFilter(e.NewTextValue);
        }
        #endregion
    }
}
