/*
 * Pairs a Settlement_Enum value with its display text, so a list can show the description while
 * code reads the enum. Both are set in the constructor and stay writable.
 */
using static Backoffice_Mobile.Classes.Enums;
using System;

namespace Backoffice_Mobile.Classes
{
    public class SettlementType
    {
        private Settlement_Enum _type;
        private string _description;

        public SettlementType(Settlement_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public Settlement_Enum Type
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
