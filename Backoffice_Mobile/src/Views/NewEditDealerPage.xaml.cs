/*
 * Code-behind for a dealer form built on Syncfusion tree views and policy search bars, with all
 * logic in the NewEditDealerViewModel held in BindingContext. When a tree's selection changes, the
 * view model recounts clients or dealers for its CurrentDealer and stores the result in
 * TotalClients or TotalDealers. Each search bar forwards its new text to its own filter method, so
 * adding a list means adding both a handler here and a filter on the view model.
 */
using Backoffice_Mobile.ViewModels;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewEditDealerPage : ContentPage
    {
        #region Constructor
        public NewEditDealerPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Recounts after every selection change, whether items were added or removed, so
        /// TotalClients follows the tree. The count comes from CurrentDealer rather than from the
        /// event arguments.
        /// </summary>
        private void ClientsTreeView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).TotalClients = ((NewEditDealerViewModel)BindingContext).CountClients(((NewEditDealerViewModel)BindingContext).CurrentDealer);
        }

        /// <summary>
        /// Works like the clients handler, writing CountDealers for CurrentDealer into
        /// TotalDealers.
        /// </summary>
        private void DealersTreeView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).TotalDealers = ((NewEditDealerViewModel)BindingContext).CountDealers(((NewEditDealerViewModel)BindingContext).CurrentDealer);
        }

        private void clientsTreeSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).ClientsFilter(e.NewTextValue);
        }

        private void dealersTreeSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).DealersFilter(e.NewTextValue);
        }

        private void scriptPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).ScriptPolicyFilter(e.NewTextValue);
        }

        private void genPolicysearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).GenericPolicyFilter(e.NewTextValue);
        }

        /// <summary>
        /// The canControl search bars call filter methods separate from the ScriptPolicyFilter and
        /// GenericPolicyFilter used by the two bars above.
        /// </summary>
        private void canControlClientScriptPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).ClientScriptPolicyFilter(e.NewTextValue);
        }
        
        private void canControlDealerScriptPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).DealerScriptPolicyFilter(e.NewTextValue);
        }

        private void canControlClientGenericPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).ClientGenericPolicyFilter(e.NewTextValue);
        }

        private void canControlDealerGenericPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).DealerGenericPolicyFilter(e.NewTextValue);
        }

        private void canControlRoboPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).RoboPolicyFilter(e.NewTextValue);
        }

        private void canControlCopierPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).CopierPolicyFilter(e.NewTextValue);
        }

        private void canControlAgentPolicySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((NewEditDealerViewModel)BindingContext).AgentPolicyFilter(e.NewTextValue);
        }
        #endregion
    }
}
