/*
 * Fixed key strings, one for each value named by its field, kept in one place so that every reader
 * and writer uses the same spelling.
 */
namespace Backoffice_Mobile.Classes
{
    static class PreferenceKeys
    {
        internal static readonly string UsernameKey = "USERNAME";
        internal static readonly string PasswordKey = "PASSWORD";
        internal static readonly string CompanyNameKey = "COMPANYNAME";
        internal static readonly string RememberMeKey = "REMEMBERME";
        internal static readonly string VisibleScriptsKey = "VISIBLESCRIPTS";
    }
}
