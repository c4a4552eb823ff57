// The stand-in phone: runs a Xamarin.Forms application without a real device. It installs the
// platform services, runs the app on its own main thread, shows the screen as text and takes
// taps and typing, either from the console (one command a line) or from tests (public methods).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ConsoleDevice
{
    /// <summary>
    /// The stand-in phone. <see cref="Start"/> it once per process, <see cref="Run"/> an app on
    /// it, then drive it with <see cref="RunConsole"/> or with the methods below. Every method
    /// may be called from any thread: the work runs on the phone's main thread.
    /// </summary>
    public sealed class Phone
    {
        static readonly object StartGate = new object();

        /// <summary>How long the console waits for quiet before printing the screen.</summary>
        static readonly TimeSpan ConsoleQuiet = TimeSpan.FromMilliseconds(250);
        static Phone _current;

        /// <summary>Xamarin.Forms' own reset of MessagingCenter (its single instance is read-only).</summary>
        static readonly MethodInfo ClearMessageSubscribers = typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static);

        readonly PhoneThread _mainThread = new PhoneThread();
        readonly ScreenReader _reader = new ScreenReader();
        readonly PhoneDialogs _dialogs;
        readonly HttpActivity _http = new HttpActivity();
        readonly object _gate = new object();
        readonly List<string> _opened = new List<string>();
        readonly List<Exception> _errors = new List<Exception>();
        List<Page> _appeared = new List<Page>();
        TextWriter _output = Console.Out;

        Phone()
        {
            _mainThread.UnhandledException += OnUnhandledException;
            _mainThread.ItemDone += UpdateShownPages;
            Device.PlatformServices = new PhonePlatformServices(_mainThread);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new PhoneSystemResources());
            _dialogs = _mainThread.Invoke(() => new PhoneDialogs());
            AppDomain.CurrentDomain.SetData(PhoneSettings.OpensSink, new Action<string>(OnOpens));
            AppServices.Register();
            EssentialsPlatform.Install();
        }

        /// <summary>The running phone, or null before <see cref="Start"/>.</summary>
        public static Phone Current => _current;

        /// <summary>
        /// Starts the phone (platform services, main thread) once per process and returns it;
        /// later calls return the same phone.
        /// </summary>
        public static Phone Start()
        {
            lock (StartGate)
            {
                return _current ?? (_current = new Phone());
            }
        }

        /// <summary>The phone's main thread.</summary>
        public PhoneThread MainThread => _mainThread;

        /// <summary>
        /// What the phone handed to other apps since the app was loaded, oldest first:
        /// "browser: https://...", "external browser: ...", "dialler: 18005550100",
        /// "mail: mailto:...", "maps: geo:...", "share: title | text", "camera: path",
        /// "photo album: path".
        /// </summary>
        public IReadOnlyList<string> Opened
        {
            get
            {
                lock (_gate)
                {
                    return _opened.ToList();
                }
            }
        }

        /// <summary>Exceptions that escaped work on the main thread (a real phone would crash).</summary>
        public IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (_gate)
                {
                    return _errors.ToList();
                }
            }
        }

        /// <summary>Where the console commands and what the phone opens are printed.</summary>
        public TextWriter Output
        {
            get => _output;
            set => _output = value ?? TextWriter.Null;
        }

        /// <summary>
        /// Loads an application, as a platform head does: leaves nothing of a previous app to act
        /// on it, as its new process would (no alert, popup, busy overlay, message subscription,
        /// timer, geolocator or pending continuation of the previous app), sets the phone's locale
        /// (CONSOLEDEVICE_CULTURE), makes the app on the main thread, shows its main page, then
        /// sends it OnStart. Returns once the app is made; OnStart runs next on the main thread.
        /// </summary>
        public void Run(Func<Application> createApplication)
        {
            if (createApplication == null)
            {
                throw new ArgumentNullException(nameof(createApplication));
            }

            lock (_gate)
            {
                _opened.Clear();
                _errors.Clear();
            }

            Application application = null;
            _mainThread.Invoke(() =>
            {
                _mainThread.RenewContext();
                _mainThread.ClearTimers();
                _dialogs.Clear();
                ClearMessageSubscribers.Invoke(null, null);
                _dialogs.Subscribe();
                PopupNavigation.Renew();
                AppServices.RenewBusyIndicator();
                AppDomain.CurrentDomain.SetData(PhoneSettings.AppRunSlot, PhoneSettings.AppRun + 1);
                _appeared = new List<Page>();
                // The phone's locale, for the main thread and every other thread the app uses.
                var culture = PhoneSettings.Culture;
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
                application = createApplication();
                Application.Current = application;
            });
            _mainThread.Post(() => application.SendStart());
        }

        /// <summary>Reads the screen now.</summary>
        public Screen Screen()
        {
            return _mainThread.Invoke(() => _reader.Read(Overlays()));
        }

        /// <summary>
        /// Taps what shows <paramref name="target"/> as its AutomationId or its text: a button
        /// (click and command), a toolbar item, a switch or check box (toggles), a tab title,
        /// or anything inside a tap gesture (its command) or inside a list item (selects the item).
        /// With an alert open, taps one of its buttons.
        /// </summary>
        public void Tap(string target)
        {
            Require(target, nameof(target));
            if (_dialogs.Top != null)
            {
                Answer(target);
                return;
            }

            _mainThread.Invoke(() => PhoneActions.Tap(_reader, _reader.Read(Overlays()), target.Trim()));
        }

        /// <summary>
        /// Taps item <paramref name="index"/> of a list or carousel (selects it) or pin
        /// <paramref name="index"/> of a map. <paramref name="owner"/> is the list's AutomationId,
        /// or "list", "carousel" or "map" for the first of its kind on the screen.
        /// </summary>
        public void Tap(string owner, int index)
        {
            Require(owner, nameof(owner));
            RequireNoDialog();
            _mainThread.Invoke(() => PhoneActions.TapItem(_reader, _reader.Read(Overlays()), owner.Trim(), index));
        }

        /// <summary>
        /// Types <paramref name="text"/> into the entry, editor or search bar whose AutomationId
        /// (or placeholder) is <paramref name="target"/>, replacing its text; for a picker, picks
        /// the item shown as <paramref name="text"/>.
        /// </summary>
        public void Type(string target, string text)
        {
            Require(target, nameof(target));
            RequireNoDialog();
            _mainThread.Invoke(() => PhoneActions.Type(_reader.Read(Overlays()), target.Trim(), text ?? string.Empty));
        }

        /// <summary>Answers the open alert or action sheet with the button shown as <paramref name="button"/>.</summary>
        public void Answer(string button)
        {
            Require(button, nameof(button));
            var dialog = _dialogs.Top;
            if (dialog == null)
            {
                throw new InvalidOperationException("No alert is open.");
            }

            var answered = false;
            _mainThread.Invoke(() => answered = _dialogs.Answer(button));
            if (!answered)
            {
                throw new InvalidOperationException($"The {dialog.Kind} has no button \"{button}\"; its buttons: {string.Join(", ", dialog.Buttons)}.");
            }
        }

        /// <summary>
        /// Presses the back button: closes the top popup, else goes back in the top modal page or
        /// closes it, else goes back in the current tab's navigation stack.
        /// </summary>
        public void Back()
        {
            RequireNoDialog();
            _mainThread.Invoke(PhoneActions.Back);
        }

        /// <summary>Selects tab <paramref name="index"/> (from 0) of the tabbed page.</summary>
        public void Tab(int index)
        {
            RequireNoDialog();
            _mainThread.Invoke(() => PhoneActions.Tab(index));
        }

        /// <summary>Opens <paramref name="url"/> as an app link: the application's app-link handler gets it.</summary>
        public void Link(string url)
        {
            Require(url, nameof(url));
            var uri = new Uri(url, UriKind.Absolute);
            _mainThread.Invoke(() => RequireApplication().SendOnAppLinkRequestReceived(uri));
        }

        /// <summary>Sends the app to the background (OnSleep).</summary>
        public void Sleep()
        {
            _mainThread.Invoke(() => RequireApplication().SendSleep());
        }

        /// <summary>Brings the app back (OnResume).</summary>
        public void Resume()
        {
            _mainThread.Invoke(() => RequireApplication().SendResume());
        }

        /// <summary>
        /// Waits until the phone is quiet: nothing queued or due on the main thread, no web request
        /// in flight and no queued background work, for <paramref name="quiet"/> (default 100 ms)
        /// without a break. False if that did not happen within <paramref name="timeout"/> (default 10 s).
        /// </summary>
        public bool WaitIdle(TimeSpan? timeout = null, TimeSpan? quiet = null)
        {
            var quietMilliseconds = (long)(quiet ?? TimeSpan.FromMilliseconds(100)).TotalMilliseconds;
            var clock = Stopwatch.StartNew();
            var limit = timeout ?? TimeSpan.FromSeconds(10);
            var quietSince = -1L;
            while (clock.Elapsed < limit)
            {
                var idle = _mainThread.IsIdle(quietMilliseconds) && _http.InFlight == 0 && ThreadPool.PendingWorkItemCount == 0;
                if (!idle)
                {
                    quietSince = -1;
                }
                else if (quietSince < 0)
                {
                    quietSince = clock.ElapsedMilliseconds;
                }
                else if (clock.ElapsedMilliseconds - quietSince >= quietMilliseconds)
                {
                    return true;
                }

                Thread.Sleep(10);
            }

            return false;
        }

        /// <summary>
        /// Reads the screen until its title, page type, an item's text or an AutomationId contains
        /// <paramref name="text"/>, and returns that screen; throws a TimeoutException showing the
        /// last screen if that does not happen within <paramref name="timeout"/> (default 10 s).
        /// </summary>
        public Screen WaitFor(string text, TimeSpan? timeout = null)
        {
            Require(text, nameof(text));
            var clock = Stopwatch.StartNew();
            var limit = timeout ?? TimeSpan.FromSeconds(10);
            while (true)
            {
                var screen = Screen();
                if (screen.Contains(text))
                {
                    return screen;
                }

                if (clock.Elapsed >= limit)
                {
                    throw new TimeoutException($"\"{text}\" did not show within {limit.TotalSeconds:0.#} s. The screen:{Environment.NewLine}{screen}");
                }

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs one console command and returns what to print: the screen after the command has
        /// settled, or an error. Returns null for "quit".
        /// </summary>
        public string Execute(string commandLine)
        {
            var line = (commandLine ?? string.Empty).Trim();
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "":
                    case "screen":
                        break;
                    case "tap":
                        TapCommand(rest);
                        break;
                    case "type":
                        // A field named by several words is given in quotes: type "First Name" Ann
                        var quoted = rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0;
                        var split = quoted ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
                        Type(split < 0 ? rest : rest.Substring(0, split).Trim('"'), split < 0 || split >= rest.Length ? string.Empty : rest.Substring(split + 1));
                        break;
                    case "answer":
                        Answer(rest);
                        break;
                    case "back":
                        Back();
                        break;
                    case "tab":
                        Tab(int.Parse(rest));
                        break;
                    case "link":
                        Link(rest);
                        break;
                    case "sleep":
                        Sleep();
                        break;
                    case "resume":
                        Resume();
                        break;
                    case "quit":
                    case "exit":
                        return null;
                    default:
                        return "commands: tap <id or text> | tap <list, carousel or map> <n> | type <id or \"words\"> <text> | answer <button> | back | tab <n> | link <url> | sleep | resume | screen | quit";
                }
            }
            catch (Exception ex)
            {
                var known = ex is InvalidOperationException || ex is FormatException || ex is ArgumentException;
                WaitIdle(TimeSpan.FromSeconds(5), ConsoleQuiet);
                return "error: " + (known ? ex.Message : ex.ToString()) + Environment.NewLine + Screen();
            }

            WaitIdle(TimeSpan.FromSeconds(5), ConsoleQuiet);
            return Screen().ToString();
        }

        /// <summary>
        /// The console: prints the screen, then runs one command a line from
        /// <paramref name="input"/> (default standard input) and prints the screen after each,
        /// until "quit" or the end of the input.
        /// </summary>
        public void RunConsole(TextReader input = null, TextWriter output = null)
        {
            input = input ?? Console.In;
            if (output != null)
            {
                Output = output;
            }

            WaitIdle(TimeSpan.FromSeconds(10), ConsoleQuiet);
            Output.WriteLine(Screen());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var result = Execute(line);
                if (result == null)
                {
                    break;
                }

                Output.WriteLine(result);
            }
        }

        void TapCommand(string rest)
        {
            var last = rest.LastIndexOf(' ');
            if (last > 0 && int.TryParse(rest.Substring(last + 1), out var index) && _dialogs.Top == null)
            {
                var owner = rest.Substring(0, last).Trim();
                var isOwner = _mainThread.Invoke(() => PhoneActions.FindOwner(_reader.Read(Overlays()), owner) != null);
                if (isOwner)
                {
                    Tap(owner, index);
                    return;
                }
            }

            Tap(rest);
        }

        IEnumerable<ScreenItem> Overlays()
        {
            var items = _dialogs.Items().ToList();
            var busy = AppServices.BusyMessage;
            if (busy != null)
            {
                items.Insert(0, new ScreenItem("busy", busy.Length == 0 ? "(busy)" : "(busy: " + busy + ")", null, null));
            }

            return items;
        }

        /// <summary>
        /// After each piece of main-thread work: marks every page as shown by the platform (so
        /// its alerts are sent) and sends Disappearing and Appearing as the shown pages change.
        /// </summary>
        void UpdateShownPages()
        {
            if (Application.Current == null)
            {
                return;
            }

            foreach (var page in ScreenReader.AllPages().ToList())
            {
                if (!page.IsPlatformEnabled)
                {
                    page.IsPlatformEnabled = true;
                }
            }

            var shown = ScreenReader.ShownPages(includePopups: false).ToList();
            var left = _appeared.Where(page => !shown.Contains(page)).Reverse().ToList();
            var came = shown.Where(page => !_appeared.Contains(page)).ToList();
            _appeared = shown;
            foreach (var page in left)
            {
                page.SendDisappearing();
            }

            foreach (var page in came)
            {
                page.SendAppearing();
            }
        }

        void OnOpens(string line)
        {
            lock (_gate)
            {
                _opened.Add(line);
            }

            _output.WriteLine(PhoneSettings.OpensPrefix + line);
        }

        void OnUnhandledException(Exception ex)
        {
            lock (_gate)
            {
                _errors.Add(ex);
            }

            Console.Error.WriteLine("phone: unhandled exception on the main thread: " + ex);
        }

        void RequireNoDialog()
        {
            var dialog = _dialogs.Top;
            if (dialog != null)
            {
                throw new InvalidOperationException($"An {dialog.Kind} is open: answer it ({string.Join(", ", dialog.Buttons)}).");
            }
        }

        static Application RequireApplication()
        {
            return Application.Current ?? throw new InvalidOperationException("No app runs on the phone.");
        }

        static void Require(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Say what: " + name + " is empty.", name);
            }
        }
    }
}
