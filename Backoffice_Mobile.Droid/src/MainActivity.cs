using System;
using Backoffice_Mobile.Common.Styles;
using Backoffice_Mobile.Services;
using Backoffice_Mobile.ToastMessage;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;

namespace Backoffice_Mobile.Droid
{
    /// <summary>
    /// The head's start. Off a phone the Android activity is a console program: the platform
    /// stand-in plays the device and renderer, the head hands the shared code its services, and
    /// the user's commands come one a line on standard input until it closes.
    /// </summary>
    public static class MainActivity
    {
        public static int Main(string[] args)
        {
            Start();
            Console.WriteLine(ConsoleUser.Help);
            var user = new ConsoleUser();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                user.Do(line);
            }
            return 0;
        }

        /// <summary>
        /// What the activity does when it is created: the platform, the head's services, the app.
        /// </summary>
        public static App Start()
        {
            HeadlessPlatform.Init();
            DependencyService.Register<IMessage, MessageAndroid>();
            DependencyService.Register<IDeviceInfo, DeviceInfoAndroid>();
            DependencyService.Register<IAppTheme, AppThemeAndroid>();
            App.ScreenMetrics = Device.Info.ScaledScreenSize;

            var app = HeadlessPlatform.Start(() => new App());
            HeadlessPlatform.WaitIdle(TimeSpan.FromSeconds(60));
            return app;
        }
    }
}
