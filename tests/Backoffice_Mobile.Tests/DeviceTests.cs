/*
 * Checks the About page's bindings and tap commands, the no-network banner on the login page, and
 * the theme switch on the settings page. The first two tests start from Head.LoginPage with nobody
 * signed in. The About commands' device calls are recorded as text lines in DeviceLog.Opened.
 * Connectivity is switched off and always restored in a finally block, because the app's state
 * lasts across tests.
 */
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Common.Styles;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;
using Xunit;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// About, the connection banner, and the settings page's theme switch.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void About_shows_the_broker_and_opens_its_links_through_the_device()
        {
            Head.LoginPage();
            Head.Menu("About");
            var about = (AboutPageViewModel)Head.Page.BindingContext;
            Assert.Equal("Ark Technologies Demo", about.CompanyName);
            // The version text is AppInfo.VersionString with a "Version " prefix.
            Assert.Equal($"Version {AppInfo.VersionString}", about.Version);

            Head.Ui(() => about.WebsiteTapGestureRecognizerCommand.Execute(null));
            Head.Ui(() => about.WhatsappTapGestureRecognizerCommand.Execute(null));
            Head.Ui(() => about.EmailTapGestureRecognizerCommand.Execute(null));
            Head.Ui(() => about.PhoneTapGestureRecognizerCommand.Execute(null));
            Head.Ui(() => about.ShareTapGestureRecognizerCommand.Execute(null));

            // TakeLast(5) keeps only the five entries from the commands above, in the order run,
            // and ignores anything earlier tests recorded.
            var opened = DeviceLog.Opened.TakeLast(5).ToList();
            Assert.Equal("browser https://ark.example/", opened[0]);
            Assert.Equal("browser http://wa.me/15550101", opened[1]);
            Assert.Equal("launch mailto:support@ark.example", opened[2]);
            Assert.Equal("dial +1 555 0100", opened[3]);
            // Only the start of the share entry is checked: its quoted title followed by the
            // beginning of the text.
            Assert.StartsWith("share \"Share App Link!\": Hi,", opened[4]);
        }

        [Fact]
        public void Without_internet_the_banner_shows_and_no_request_is_sent()
        {
            var login = Head.LoginPage();
            var banner = Head.First<ConnectionViewPage>();
            try
            {
                Connectivity.SetNetworkAccess(NetworkAccess.None);
                // Settle lets the app react to the connectivity change before the banner and
                // IsNotConnected are read.
                Head.Settle();
                Assert.True(login.IsNotConnected);
                Assert.True(banner.IsVisible);

                login.Username = "dealer";
                login.Password = "dealer123";
                Head.Ui(() => login.LoginCommand.Execute(null));
                // LastAlert joins title and message with ": ", so the login is refused with a
                // "Login" alert before any request goes out.
                Assert.Equal("Login: Please Check Your Network Connection.", Head.LastAlert);
            }
            finally
            {
                // Restored in finally, so later tests have network even when an assertion above
                // fails.
                Connectivity.SetNetworkAccess(NetworkAccess.Internet);
                Head.Settle();
            }
            Assert.False(banner.IsVisible);
        }

        [Fact]
        public void The_settings_switch_changes_the_theme()
        {
            // Starting the app first makes Application.Current and its resources exist before the
            // page is built on the UI thread.
            _ = Head.App;
            var settings = HeadlessPlatform.Invoke(() => new SettingsPage());
            var toggle = settings.FindByName<Switch>("themeToggle");
            var dictionaries = Application.Current.Resources.MergedDictionaries;

            Head.Ui(() => toggle.IsToggled = true);
            Assert.Contains(dictionaries, d => d is DarkTheme);
            Head.Ui(() => toggle.IsToggled = false);
            Assert.Contains(dictionaries, d => d is LightTheme);
            // Switching back to light must replace the dark dictionary, not add another one beside
            // it.
            Assert.DoesNotContain(dictionaries, d => d is DarkTheme);
            Assert.Equal(Color.FromHex("#FFFFFF"), Application.Current.Resources["BackgroundColor"]);

            Head.Ui(() => toggle.IsToggled = true);
            // BackgroundColor follows the theme each time it changes: #FFFFFF for light and
            // #222222 for dark.
            Assert.Equal(Color.FromHex("#222222"), Application.Current.Resources["BackgroundColor"]);
        }
    }
}
