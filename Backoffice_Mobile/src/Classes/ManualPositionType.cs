/*
 * Pairs a NewPosition_Enum value with a description string; both are given to the constructor and
 * both can still be set afterwards.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class ManualPositionType
    {
        public ManualPositionType(NewPosition_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public NewPosition_Enum Type { get; set; }
        public string Description { get; set; }
    }
}
