/*
 * Pairs a MoneyTransaction_Enum value with a description string; both are given to the constructor
 * and both can still be set afterwards.
 */
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Classes
{
    public class MoneyTransactionType
    {
        public MoneyTransactionType(MoneyTransaction_Enum type, string description)
        {
            Type = type;
            Description = description;
        }

        public MoneyTransaction_Enum Type { get; set; }
        public string Description { get; set; }
    }
}
