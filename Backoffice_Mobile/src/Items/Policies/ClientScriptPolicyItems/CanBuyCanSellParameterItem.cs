/*
 * Policy parameter row that adds two plain flags, CanBuy and CanSell, to the base parameter item.
 */
namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class CanBuyCanSellParameterItem : BasePolicyParameterItem
    {
        bool _CanBuy;
        bool _CanSell;

        public bool CanBuy { get => _CanBuy; set => _CanBuy = value; }
        public bool CanSell { get => _CanSell; set => _CanSell = value; }
    }
}
