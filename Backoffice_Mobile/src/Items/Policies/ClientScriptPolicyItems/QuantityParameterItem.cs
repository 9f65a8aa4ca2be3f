/*
 * Carries per-deal amount bounds, a maximum quantity and an optional maximum value for a policy
 * parameter. Properties are set-only; decimals default to 0.00 and MaxValue to null.
 */
namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class QuantityParameterItem : BasePolicyParameterItem
    {
        private decimal _MinAmountPerDealValue = 0.00M;
        private decimal _MaxAmountPerDealValue = 0.00M;
        private decimal _MaxQuantityValue = 0.00M;
        /// <summary>
        /// Stays null until MaxValue is assigned.
        /// </summary>
        private decimal? _MaxValue = null;


        public decimal MinAmountPerDealValue { set => _MinAmountPerDealValue = value; }

        public decimal MaxAmountPerDealValue { set => _MaxAmountPerDealValue = value; }

        public decimal MaxQuantityValue { set => _MaxQuantityValue = value; }

        public decimal? MaxValue { set => _MaxValue = value; }
    }
}
