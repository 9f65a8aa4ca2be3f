/*
 * Pairs a TradingType_Enum value with its display text. The client script policy view model uses
 * this enum's Rfq member as the fixed spread group type when creating a policy.
 */
using System;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class TradingType
    {
        private TradingType_Enum _type;
        private string _description;

        public TradingType(TradingType_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public TradingType_Enum Type
        {
            get => _type;
            set => _type = value;
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }
    }
}
