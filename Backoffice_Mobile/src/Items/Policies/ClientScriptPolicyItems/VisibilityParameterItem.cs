/*
 * Carries one set-only visibility flag, false unless assigned.
 */
namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class VisibilityParameterItem : BasePolicyParameterItem
    {
        private bool _Visible = false;


        public bool Visible { set => _Visible = value; }

    }
}
