/*
 * Policy parameter row that adds a required-margin setting as a RequiredMarginType_Enum plus a
 * decimal value; both only store.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class MarginParameterItem : BasePolicyParameterItem
    {
        RequiredMarginType_Enum _ReqMarginType;
        decimal _ReqMarginValue;

        public RequiredMarginType_Enum ReqMarginType { get => _ReqMarginType; set => _ReqMarginType = value; }
        public decimal ReqMarginValue { get => _ReqMarginValue; set => _ReqMarginValue = value; }
    }
}
