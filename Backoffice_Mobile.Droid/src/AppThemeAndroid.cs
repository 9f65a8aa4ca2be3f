using System.Linq;
using Backoffice_Mobile.Common.Styles;
using Xamarin.Forms;

namespace Backoffice_Mobile.Droid
{
    /// <summary>
    /// Switches the app's colour dictionary between the dark and the light theme.
    /// </summary>
    public class AppThemeAndroid : IAppTheme
    {
        public void SetAppTheme(App.Theme theme)
        {
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            foreach (var old in dictionaries.Where(d => d is DarkTheme || d is LightTheme).ToList())
            {
                dictionaries.Remove(old);
            }
            dictionaries.Add(theme == App.Theme.Light ? new LightTheme() : new DarkTheme());
        }
    }
}
