/*
 * Carries a spread type, a whole-number spread value and a balance for a policy parameter. All are
 * set-only and default to PERCENTAGE and zero.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class SpreadParameterItem : BasePolicyParameterItem
    {
        private SpreadType_Enum _SpreadType = SpreadType_Enum.PERCENTAGE;
        private int _SpreadValue = 0;
        private int _SpreadBalance = 0;


        public SpreadType_Enum SpreadType { set => _SpreadType = value; }

        public int SpreadValue { set => _SpreadValue = value; }

        public int SpreadBalance { set => _SpreadBalance = value; }
    }
}
