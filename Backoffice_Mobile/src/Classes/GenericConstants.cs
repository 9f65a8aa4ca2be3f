/*
 * Collects fixed strings and ids shared across the app, such as placeholder labels, user messages
 * and the root dealer id. It also holds one regular expression for id lists.
 */
using System.Text.RegularExpressions;
using Xamarin.Essentials;

namespace Backoffice_Mobile.Classes
{
    internal static class GenericConstants
    {
        internal const string DedicatedCompanyName = "";
        internal const string AndroidDownloadLink = "https://play.google.com/store/apps/details?id=com.cysaria.draletec";
        internal const string IOsDownloadLink = "https://apps.apple.com/us/app/id0000000000";
        internal const string CompanyLogosLink = "https://vendor.example/serials/mobilelogos";
        internal const string NoPrivNode = "No Privilege Node";
        internal const string DontChangeParameterTag = "#OldParameter#";

        /// <summary>
        /// No Privilage Policy
        /// </summary>
        internal const string NoPrivPolicy = "No Privilege Policy";

        /// <summary>
        /// Not Assigned
        /// </summary>
        internal const string NotAssigned = "Not Assigned";

        internal const string SuperDealerNode = "[Super Dealer (All)]";

        internal const string ChangeAnyValue = "Please Change Any Value In Order To Update.";

        internal const string RequiredOTPMessage = "required otp verification.";

        /// <summary>
        /// Root Dealer Id
        /// </summary>
        internal const long RootDealer = 1;

        /// <summary>
        /// Ids List Regexp, Could Be List For Long Or Array
        /// </summary>
        public static Regex IdsListRegex = new Regex(@"\[(\d+(,*))+\d+\]|\d+");
    }
}
