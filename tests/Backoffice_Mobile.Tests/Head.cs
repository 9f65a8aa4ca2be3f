using System;
using System.IO;
using System.Linq;
using System.Threading;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Droid;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using Newtonsoft.Json;
using StackExchange.Redis;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.StandIn;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// The app as its head starts it, against the back-office stand-in and Redis that
    /// ./run.sh test starts. Started once; each test begins on the login page.
    /// </summary>
    public static class Head
    {
        static App app;
        static ConnectionMultiplexer redis;

        public static App App
        {
            get
            {
                if (app == null)
                {
                    Environment.SetEnvironmentVariable("BACKOFFICE_PREFERENCES", Path.Combine(Path.GetTempPath(), $"backoffice-tests-{Guid.NewGuid():N}.json"));
                    if (Environment.GetEnvironmentVariable("BACKOFFICE_BROKERS_URL") == null)
                    {
                        Environment.SetEnvironmentVariable("BACKOFFICE_BROKERS_URL", "http://127.0.0.1:5055/serials/mobilecompanies.json");
                    }
                    app = MainActivity.Start();
                }
                return app;
            }
        }

        public static MessageAndroid Messages => (MessageAndroid)DependencyService.Get<IMessage>();

        public static Page Page => HeadlessPlatform.CurrentPage;

        /// <summary>
        /// Runs on the UI thread, then lets the app finish what it started.
        /// </summary>
        public static void Ui(Action action)
        {
            HeadlessPlatform.Invoke(action);
            Settle();
        }

        public static void Settle()
        {
            HeadlessPlatform.WaitIdle(TimeSpan.FromSeconds(60));
            Thread.Sleep(200);
            HeadlessPlatform.WaitIdle(TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// Waits for what arrives from outside (Redis).
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                if (HeadlessPlatform.Invoke(condition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The login page with nobody signed in.
        /// </summary>
        public static LoginPageViewModel LoginPage()
        {
            _ = App;
            if (Shell.Current.Navigation.NavigationStack.Count > 1)
            {
                Ui(() => Shell.Current.Navigation.PopToRootAsync());
            }
            if (ApplicationManager.appUser != null)
            {
                Menu("Logout");
            }
            if (!(Page is LoginPage))
            {
                Ui(() => Shell.Current.GoToAsync("//LoginPage"));
            }
            HeadlessPlatform.ClearDialogs();
            return (LoginPageViewModel)Page.BindingContext;
        }

        /// <summary>
        /// Signs in as a dealer of the default broker. The licence is the test's own: granted on
        /// the loaded broker for this login only.
        /// </summary>
        public static void LogIn(string user = "dealer", string password = "dealer123", bool rememberMe = false)
        {
            var login = LoginPage();
            login.Username = user;
            login.Password = password;
            login.RememberMe = rememberMe;
            ApplicationManager.SelectedBroker.HasAdminLicense = true;
            try
            {
                Ui(() => login.LoginCommand.Execute(null));
            }
            finally
            {
                ApplicationManager.SelectedBroker.HasAdminLicense = false;
            }
            Settle();
        }

        /// <summary>
        /// A flyout entry, as the user taps it.
        /// </summary>
        public static void Menu(string title)
        {
            Ui(() =>
            {
                var item = Shell.Current.Items.First(i => i.Title == title);
                if (item.GetType().GetProperty("MenuItem")?.GetValue(item) is MenuItem menuItem)
                {
                    ((IMenuItemController)menuItem).Activate();
                }
                else
                {
                    Shell.Current.CurrentItem = item;
                }
            });
        }

        /// <summary>
        /// A control of the page shown, by its x:Name.
        /// </summary>
        public static T Find<T>(string name) where T : Element => Page.FindByName<T>(name);

        /// <summary>
        /// The first control of a type on the page shown.
        /// </summary>
        public static T First<T>() where T : Element => Page.Descendants().OfType<T>().First();

        /// <summary>
        /// Reads the live users under the lock the app takes for them: a Redis handler changes them.
        /// </summary>
        public static T LiveUsers<T>(Func<System.Collections.ObjectModel.ObservableCollection<LiveUserItem>, T> read)
        {
            lock (ApplicationManager.viewModelLocator.LiveUsersViewModel.LockObj)
            {
                return read(ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary);
            }
        }

        public static string LastAlert => HeadlessPlatform.Alerts.LastOrDefault() is AlertArguments alert ? alert.Title + ": " + alert.Message : null;

        /// <summary>
        /// Publishes on a channel the app listens to, as the back office does.
        /// </summary>
        public static void Publish(string channel, object message)
        {
            redis ??= ConnectionMultiplexer.Connect("127.0.0.1:6379");
            redis.GetSubscriber().Publish(RedisChannel.Literal(channel), JsonConvert.SerializeObject(message));
        }
    }
}
