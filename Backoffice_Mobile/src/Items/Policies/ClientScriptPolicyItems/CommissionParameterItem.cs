/*
 * Policy parameter row holding commission settings for three cases, open, close and intraday, each
 * as a CommissionType_Enum plus a decimal value. All six properties only store, and none calls
 * OnPropertyChanged. How a type applies to its value is not decided in this class.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Items.Policies.ClientScriptPolicyItems
{
    public class CommissionParameterItem : BasePolicyParameterItem
    {

        CommissionType_Enum _OpenCommType;
        decimal _OpenCommValue;

        CommissionType_Enum _CloseCommType;
        decimal _CloseCommValue;

        CommissionType_Enum _IntradayCommType;
        decimal _IntradayCommValue;

        public CommissionType_Enum OpenCommType { get => _OpenCommType; set => _OpenCommType = value; }
        public decimal OpenCommValue { get => _OpenCommValue; set => _OpenCommValue = value; }
        public CommissionType_Enum CloseCommType { get => _CloseCommType; set => _CloseCommType = value; }
        public decimal CloseCommValue { get => _CloseCommValue; set => _CloseCommValue = value; }
        public CommissionType_Enum IntradayCommType { get => _IntradayCommType; set => _IntradayCommType = value; }
        public decimal IntradayCommValue { get => _IntradayCommValue; set => _IntradayCommValue = value; }
    }
}
