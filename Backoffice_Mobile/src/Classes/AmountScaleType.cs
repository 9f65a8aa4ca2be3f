/*
 * Pairs an AmountScaleValue_Enum with its display text, so a list can bind to the text while code
 * works with the enum value. The constructor fills both through the property setters.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class AmountScaleType
    {
        private AmountScaleValue_Enum _value;
        private string _description;

        public AmountScaleType(AmountScaleValue_Enum value, string description)
        {
            Value = value;
            Description = description;
        }

        public AmountScaleValue_Enum Value
        {
            get => _value;
            set => _value = value;
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }
    }
}
