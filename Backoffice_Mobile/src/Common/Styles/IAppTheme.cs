/*
 * Applies the given App.Theme value to the app.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Common.Styles
{
    public interface IAppTheme
    {
        void SetAppTheme(App.Theme theme);
    }
}
