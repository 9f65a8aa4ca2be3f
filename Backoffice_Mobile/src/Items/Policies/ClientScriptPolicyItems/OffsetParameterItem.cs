/*
 * Carries limit and stop offsets, each with its own offset type, plus an optional DPR value for a
 * client-script policy parameter. Every property is set-only, and unset fields keep zero,
 * PERCENTAGE or null.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class OffsetParameterItem : BasePolicyParameterItem
    {
        private int _LimitOffsetValue = 0;
        private int _StopOffsetValue = 0;
        private OffsetType_Enum _LimitOffsetType = OffsetType_Enum.PERCENTAGE;
        private OffsetType_Enum _StopOffsetType = OffsetType_Enum.PERCENTAGE;
        /// <summary>
        /// Null until DPR is assigned.
        /// </summary>
        private decimal? _DPR = null;


        public int LimitOffsetValue { set => _LimitOffsetValue = value; }

        public int StopOffsetValue { set => _StopOffsetValue = value; }

        public OffsetType_Enum LimitOffsetType { set => _LimitOffsetType = value; }

        public OffsetType_Enum StopOffsetType { set => _StopOffsetType = value; }

        public decimal? DPR { set => _DPR = value; }
    }
}
