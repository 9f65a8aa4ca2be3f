/*
 * Pairs a Reports_Enum value with a description string; both are set by the constructor and can be
 * changed later.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class ReportType
    {
        public ReportType(Reports_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public Reports_Enum Type { get; set; }
        public string Description { get; set; }
    }
}
