/*
 * Holds a country as two strings, a Type value and its display Description. Both are set by the
 * constructor and can be changed afterwards through the setters.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Backoffice_Mobile.Classes
{
    public class Country
    {
        private string _type;
        private string _description;
        
        public Country(string type, string description)
        {
            Type = type;
            Description = description;
        }

        public string Type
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
