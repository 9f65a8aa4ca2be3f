/*
 * Backs the About screen. LoadBroker copies the selected broker's contact details from
 * ApplicationManager into bindable string properties and builds the version, build and rights
 * lines. Six tap commands pass those values to Xamarin.Essentials features: the browser, the mail
 * launcher, the phone dialer and the share sheet. The constructor only wires the commands, so the
 * page must call LoadBroker before the text properties hold anything. Every handler catches its
 * own exceptions and passes them to ApplicationManager.HandleException, so a failing tap does not
 * escape to the UI.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class AboutPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// These backing fields stay null until LoadBroker runs. The tap handlers read them through
        /// the properties at tap time, so they use whatever values were loaded last.
        /// </summary>
        private string _CompanyName;
        private string _CompanyWebsite;
        private string _CompanyEmail;
        private string _CompanyPhone;
        private string _CompanyFacebook;
        private string _CompanyWhatsApp;
        private string _Version;
        private string _Build;
        private string _Rights;

        /// <summary>
        /// Bound from the view's tap gesture recognizers. The private setters mean only the
        /// constructor assigns them.
        /// </summary>
        public ICommand WebsiteTapGestureRecognizerCommand { get; private set; }
        public ICommand EmailTapGestureRecognizerCommand { get; private set; }
        public ICommand PhoneTapGestureRecognizerCommand { get; private set; }
        public ICommand WhatsappTapGestureRecognizerCommand { get; private set; }
        public ICommand FacebookTapGestureRecognizerCommand { get; private set; }
        public ICommand ShareTapGestureRecognizerCommand { get; private set; }


        public AboutPageViewModel()
        {
            try
            {
                Title = "About";


                // Each Command wraps a handler that takes the tap's parameter object, and every
                // handler ignores that parameter.
                WebsiteTapGestureRecognizerCommand = new Command(HandleWebsiteTapGestureRecognizerCommand);
                EmailTapGestureRecognizerCommand = new Command(HandleEmailTapGestureRecognizerCommand);
                PhoneTapGestureRecognizerCommand = new Command(HandlePhoneTapGestureRecognizerCommand);
                WhatsappTapGestureRecognizerCommand = new Command(HandleWhatsappTapGestureRecognizerCommand);
                FacebookTapGestureRecognizerCommand = new Command(HandleFacebookTapGestureRecognizerCommand);
                ShareTapGestureRecognizerCommand = new Command(HandleShareTapGestureRecognizerCommand);
            }
            catch (Exception Ex)
            {
                // An exception part way through wiring is reported here, and any commands after
                // the failing one stay unassigned.
                Classes.ApplicationManager.HandleException(Ex);
            }
        }


        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }

            set
            {
                // This inequality guard matters because BasePageViewModel.SetProperty always
                // assigns and raises PropertyChanged. Without it, assigning the same string again
                // would still notify the view.
                if (_CompanyName != value)
                {
                    SetProperty(ref _CompanyName, value);
                }
            }
        }
        public string CompanyWebsite
        {
            get
            {
                return _CompanyWebsite;
            }

            set
            {
                if (_CompanyWebsite != value)
                {
                    SetProperty(ref _CompanyWebsite, value);
                }
            }
        }
        public string CompanyEmail
        {
            get
            {
                return _CompanyEmail;
            }

            set
            {
                if (_CompanyEmail != value)
                {
                    SetProperty(ref _CompanyEmail, value);
                }
            }
        }
        public string CompanyPhone
        {
            get
            {
                return _CompanyPhone;
            }

            set
            {
                if (_CompanyPhone != value)
                {
                    SetProperty(ref _CompanyPhone, value);
                }
            }
        }
        public string CompanyFacebook
        {
            get
            {
                return _CompanyFacebook;
            }

            set
            {
                if (_CompanyFacebook != value)
                {
                    SetProperty(ref _CompanyFacebook, value);
                }
            }
        }
        public string CompanyWhatsApp
        {
            get
            {
                return _CompanyWhatsApp;
            }

            set
            {
                if (_CompanyWhatsApp != value)
                {
                    SetProperty(ref _CompanyWhatsApp, value);
                }
            }
        }
        /// <summary>
        /// Version and Build hold full display text rather than bare numbers, because LoadBroker
        /// adds a prefix to each.
        /// </summary>
        public string Version
        {
            get
            {
                return _Version;
            }

            set
            {
                if (_Version != value)
                {
                    SetProperty(ref _Version, value);
                }
            }
        }
        public string Build
        {
            get
            {
                return _Build;
            }

            set
            {
                if (_Build != value)
                {
                    SetProperty(ref _Build, value);
                }
            }
        }
        public string Rights
        {
            get
            {
                return _Rights;
            }

            set
            {
                if (_Rights != value)
                {
                    SetProperty(ref _Rights, value);
                }
            }
        }


            
        public void LoadBroker()
        {
            try
            {
                // With no broker selected it returns without touching any property, so values from
                // an earlier load stay on screen. Otherwise each contact value is copied as is,
                // including null or empty ones.
                if (Classes.ApplicationManager.SelectedBroker == null)
                {
                    return;
                }

                CompanyName = Classes.ApplicationManager.SelectedBroker.CompanyName;
                CompanyEmail = Classes.ApplicationManager.SelectedBroker.CompanyEmail;
                CompanyPhone = Classes.ApplicationManager.SelectedBroker.CompanyPhone;

                CompanyWebsite = Classes.ApplicationManager.SelectedBroker.CompanyWebsite;
                CompanyFacebook = Classes.ApplicationManager.SelectedBroker.CompanyFacebook;
                CompanyWhatsApp = Classes.ApplicationManager.SelectedBroker.CompanyWhatsApp;

                // For example, if GetAppVersion returns "2.1", this label reads "Version 2.1".
                // Build works the same way with the prefix "Build ".
                Version = "Version " + Classes.ApplicationManager.GetAppVersion();
                Build = "Build " + Classes.ApplicationManager.GetAppBuild();

                // The rights text is fixed and does not depend on the selected broker.
                Rights = "© Northwind Software Co. All rights reserved.";
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private async void HandleWebsiteTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // CheckUrlHttp runs first, so a website stored without a scheme still opens. A
                // null CompanyWebsite throws inside CheckUrlHttp, and that exception ends up in
                // the catch below.
                await Browser.OpenAsync(CheckUrlHttp(CompanyWebsite), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private void HandleEmailTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // The address is appended to "mailto:" unchanged. A null CompanyEmail concatenates
                // as an empty string.
                Launcher.OpenAsync(new Uri("mailto:" + CompanyEmail));
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private void HandlePhoneTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // The number string goes to the dialer unchanged. Only the unsupported-device case
                // is swallowed without reporting, while every other error is reported.
                PhoneDialer.Open(CompanyPhone);
            }
            catch (FeatureNotSupportedException)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private async void HandleWhatsappTapGestureRecognizerCommand(object obj)
        {
            try
            {
                await Browser.OpenAsync(CheckUrlHttp(CompanyWhatsApp), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private async void HandleFacebookTapGestureRecognizerCommand(object obj)
        {
            try
            {
                await Browser.OpenAsync(CheckUrlHttp(CompanyFacebook), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private async void HandleShareTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // The message is rebuilt on each tap from fixed text with one store link per
                // platform, and Environment.NewLine separates the lines.
                string appDownloadLinkContent = "Hi," + Environment.NewLine +
                                                "Please download the Northwind Console App on your device using the below links:" + Environment.NewLine +
                                                "Android:" + Environment.NewLine +
                                                "https://play.google.com/store/apps/details?id=com.example.northwindconsole" + Environment.NewLine +
                                                "iOS:" + Environment.NewLine +
                                                "https://apps.apple.com/us/app/northwind-console/id0000000000";

                await ShareText(appDownloadLinkContent);
            }
            catch (Exception Ex)
            {
                Classes.ApplicationManager.HandleException(Ex);
            }
        }

        private string CheckUrlHttp(string originalUrl)
        {
            string url = originalUrl;

            if (url.StartsWith("https://") || url.StartsWith("http://"))
            {
                return url;
            }

            url = "http://" + url;

            return url;
        }

        /// <summary>
        /// Opens the platform share sheet with the given text and a fixed title. This method is
        /// public and awaitable and has no catch of its own, so exceptions reach the caller.
        /// </summary>
        public async Task ShareText(string text)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = text,
                Title = "Share App Link!"
            });
        }
    }
}
