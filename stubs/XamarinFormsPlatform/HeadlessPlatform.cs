// Stands in for the Xamarin.Forms Android renderer (Xamarin.Forms.Platform.Android), renderer half:
// Init() plays Forms.Init (platform services, idiom, system resources, Application.Properties store);
// Start()/Attach() play the activity that hosts the Application: they mark every element live
// (IsPlatformEnabled), create each Shell page from its ContentTemplate, send Appearing/Disappearing
// as the shown page changes and print it, and show alerts and action sheets by printing them and
// answering them (preset answers, else Cancel). Nothing is drawn and nothing is laid out.
//
// Threading: like Android, there is one UI ("main") thread, a message loop with a
// SynchronizationContext. Device.BeginInvokeOnMainThread, Device.StartTimer, bindings updated from
// other threads and the continuations of awaits made on the UI thread all run there, one at a time.
// Nothing in this stand-in ever blocks the UI thread, so app code may await navigation, alerts or
// HTTP from a BeginInvokeOnMainThread lambda. Hosts and tests run app work there with Invoke(...)
// or Device.InvokeOnMainThreadAsync(...) and wait for it to settle with WaitIdle().
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.StandIn
{
    /// <summary>The headless Xamarin.Forms platform: the host's and tests' view of the "device".</summary>
    public static class HeadlessPlatform
    {
        static readonly object Gate = new object();  // what is on screen (the UI thread and callers off it)
        static readonly object Lists = new object(); // the dialogs and exceptions seen
        static readonly object Subscriber = new object(); // MessagingCenter holds subscribers weakly
        static readonly List<AlertArguments> ShownAlerts = new List<AlertArguments>();
        static readonly List<ActionSheetArguments> ShownActionSheets = new List<ActionSheetArguments>();
        static readonly List<Exception> Unhandled = new List<Exception>();
        static readonly TaskCompletionSource<bool> Quit = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        static UiThread _ui;
        static Application _app;
        static Page _mainPage, _current;

        /// <summary>Where the printed lines ("[page] ...", "[alert] ...", ...) go; Console.WriteLine by default.</summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        /// <summary>Answers for the next alerts, in order (true = Accept); when empty, <see cref="AnswerAlert"/> decides.</summary>
        public static ConcurrentQueue<bool> AlertAnswers { get; } = new ConcurrentQueue<bool>();

        /// <summary>Answers (button texts) for the next action sheets, in order; when empty, <see cref="AnswerActionSheet"/> decides.</summary>
        public static ConcurrentQueue<string> ActionSheetAnswers { get; } = new ConcurrentQueue<string>();

        /// <summary>Default alert answer: false, i.e. Cancel (also the only button of a one-button alert, as on Android).</summary>
        public static Func<AlertArguments, bool> AnswerAlert { get; set; } = alert => false;

        /// <summary>Default action-sheet answer: the Cancel button (null when there is none).</summary>
        public static Func<ActionSheetArguments, string> AnswerActionSheet { get; set; } = sheet => sheet.Cancel;

        /// <summary>The page on screen: the top modal page, else the MainPage followed down through Shell/NavigationPage/TabbedPage.</summary>
        public static Page CurrentPage => _current;

        /// <summary>Every alert shown so far (Title, Message, Accept, Cancel; Result holds the answer).</summary>
        public static IReadOnlyList<AlertArguments> Alerts { get { lock (Lists) return ShownAlerts.ToList(); } }

        /// <summary>Every action sheet shown so far (Title, Cancel, Destruction, Buttons; Result holds the answer).</summary>
        public static IReadOnlyList<ActionSheetArguments> ActionSheets { get { lock (Lists) return ShownActionSheets.ToList(); } }

        /// <summary>Exceptions thrown by work on the UI thread (Android would crash); printed and kept here.</summary>
        public static IReadOnlyList<Exception> UnhandledExceptions { get { lock (Lists) return Unhandled.ToList(); } }

        /// <summary>Completes when the app calls Application.Quit().</summary>
        public static Task QuitRequested => Quit.Task;

        /// <summary>True on the UI thread.</summary>
        public static bool IsUiThread => _ui != null && _ui.IsCurrent;

        /// <summary>Forms.Init's part: starts the UI thread, sets Device.PlatformServices ("Android", Phone) and
        /// registers ISystemResourcesProvider and IDeserializer. Safe to call more than once.</summary>
        public static void Init()
        {
            lock (Gate)
            {
                if (_ui != null) return;
                _ui = new UiThread();
                Device.PlatformServices = new PlatformServices(_ui);
                Device.SetIdiom(TargetIdiom.Phone);
                Device.Info = new PhoneInfo();
                Color.SetAccent(Color.FromHex("#FF33B5E5"));
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, MemoryDeserializer>();
                MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) => OnAlert(alert));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) => OnActionSheet(sheet));
            }
        }

        /// <summary>What the activity does: on the UI thread, creates the app, attaches it and sends it OnStart.</summary>
        public static T Start<T>(Func<T> createApp) where T : Application
        {
            Init();
            return Invoke(() =>
            {
                var app = createApp();
                Attach(app);
                app.SendStart();
                return app;
            });
        }

        /// <summary>Hosts an already created app: marks its elements live and follows its MainPage from now on.</summary>
        public static void Attach(Application app)
        {
            Init();
            Invoke(() =>
            {
                Application old;
                lock (Gate) { old = _app; _app = app; }
                if (old != null)
                {
                    old.DescendantAdded -= OnDescendantAdded;
                    old.PropertyChanged -= OnAppPropertyChanged;
                }
                app.DescendantAdded += OnDescendantAdded;
                app.PropertyChanged += OnAppPropertyChanged;
                MarkLive(app);
                FollowMainPage();
            });
        }

        /// <summary>Runs the action on the UI thread and waits for it (inline when already there).</summary>
        public static void Invoke(Action action)
        {
            Init();
            _ui.Send(_ => action(), null);
        }

        /// <summary>Runs the function on the UI thread and returns its value (inline when already there).</summary>
        public static T Invoke<T>(Func<T> function)
        {
            var result = default(T);
            Invoke(() => { result = function(); });
            return result;
        }

        /// <summary>Waits until the UI thread has nothing queued and no async-void method (event handler, Command,
        /// BeginInvokeOnMainThread lambda) started on it is still running; false on timeout (default 10 s).
        /// Work awaited off the UI thread that has not yet posted back is not seen.</summary>
        public static bool WaitIdle(TimeSpan? timeout = null) => WaitIdleAsync(timeout).GetAwaiter().GetResult();

        /// <inheritdoc cref="WaitIdle"/>
        public static async Task<bool> WaitIdleAsync(TimeSpan? timeout = null)
        {
            Init();
            if (_ui.IsCurrent) throw new InvalidOperationException("WaitIdle on the UI thread would wait for itself.");
            var clock = Stopwatch.StartNew();
            for (int idleChecks = 0; clock.Elapsed < (timeout ?? TimeSpan.FromSeconds(10)); await Task.Delay(5))
                if (!_ui.IsIdle) idleChecks = 0;
                else if (++idleChecks == 3) return true;
            return false;
        }

        /// <summary>Forgets the alerts and action sheets shown so far and any preset answers.</summary>
        public static void ClearDialogs()
        {
            lock (Lists) { ShownAlerts.Clear(); ShownActionSheets.Clear(); }
            while (AlertAnswers.TryDequeue(out _)) { }
            while (ActionSheetAnswers.TryDequeue(out _)) { }
        }

        internal static void Print(string line) => Output?.Invoke(line);

        internal static void ReportUnhandled(Exception e)
        {
            lock (Lists) Unhandled.Add(e);
            Print($"[ui] unhandled exception: {e}");
        }

        internal static void RequestQuit()
        {
            Print("[app] quit");
            Quit.TrySetResult(true);
        }

        static string OneLine(string text) => text?.Replace("\r\n", " ").Replace('\n', ' ');

        static void OnAlert(AlertArguments alert)
        {
            lock (Lists) ShownAlerts.Add(alert);
            bool answer = AlertAnswers.TryDequeue(out var preset) ? preset : AnswerAlert(alert);
            var buttons = alert.Accept == null ? alert.Cancel : $"{alert.Accept}/{alert.Cancel}";
            Print($"[alert] {OneLine(alert.Title)}: {OneLine(alert.Message)} [{buttons}] -> {(answer ? alert.Accept ?? alert.Cancel : alert.Cancel)}");
            alert.SetResult(answer);
        }

        static void OnActionSheet(ActionSheetArguments sheet)
        {
            lock (Lists) ShownActionSheets.Add(sheet);
            var answer = ActionSheetAnswers.TryDequeue(out var preset) ? preset : AnswerActionSheet(sheet);
            var buttons = new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Cancel).Where(b => b != null);
            Print($"[action sheet] {OneLine(sheet.Title)}: {string.Join(" | ", buttons)} -> {answer}");
            sheet.SetResult(answer);
        }

        // A renderer exists for every element added to the tree; without it Page.DisplayAlert/
        // DisplayActionSheet only queue their message and never complete. (Forms raises DescendantAdded
        // for the added element and for each of its descendants.)
        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement visual) visual.IsPlatformEnabled = true;
        }

        static void MarkLive(Element element)
        {
            if (element is VisualElement visual) visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) MarkLive(child);
        }

        static void OnAppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) FollowMainPage();
        }

        // The lock only guards which app/page is followed; app code (page constructors, OnAppearing)
        // never runs under it.
        static void FollowMainPage()
        {
            Page old, page;
            lock (Gate)
            {
                old = _mainPage;
                page = _mainPage = _app?.MainPage;
            }
            if (page != old)
            {
                if (old != null)
                {
                    if (old is Shell oldShell) oldShell.Navigated -= OnNavigated;
                    old.PropertyChanged -= OnMainPagePropertyChanged;
                    ((IPageController)old).SendDisappearing();
                }
                if (page != null)
                {
                    if (page is Shell shell) shell.Navigated += OnNavigated;
                    page.PropertyChanged += OnMainPagePropertyChanged;
                    MarkLive(page);
                    ((IPageController)page).SendAppearing();
                }
            }
            ShowCurrentPage();
        }

        static void OnNavigated(object sender, ShellNavigatedEventArgs e) => ShowCurrentPage();

        // Shell: CurrentState/CurrentItem change as soon as Shell moves, but Shell.Navigated waits for
        // the new ShellContent to appear, i.e. for its page, which only a renderer creates.
        // NavigationPage/TabbedPage as MainPage: CurrentPage.
        static void OnMainPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(Shell.CurrentState) || e.PropertyName == nameof(Shell.CurrentItem))
                ShowCurrentPage();
        }

        // Called whenever what is on screen may have changed.
        static void ShowCurrentPage()
        {
            var root = _app?.MainPage;
            // Shell creates a ShellContent's page only when a renderer asks for it.
            if (root is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();

            var modals = root?.Navigation.ModalStack;
            var page = modals != null && modals.Count > 0 ? modals[modals.Count - 1] : root;
            while (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                page = container.CurrentPage;

            Page previous;
            lock (Gate)
            {
                if (page == _current) return;
                previous = _current;
                _current = page;
            }
            if (previous != null) ((IPageController)previous).SendDisappearing();
            if (page == null) return;
            page.IsPlatformEnabled = true;
            Print(string.IsNullOrEmpty(page.Title) ? $"[page] ({page.GetType().Name})" : $"[page] {OneLine(page.Title)} ({page.GetType().Name})");
            ((IPageController)page).SendAppearing();
        }
    }
}
