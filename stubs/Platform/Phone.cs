// Stand-in for the phone the app runs on, which is not rebuilt: Xamarin.Forms' platform services, one
// UI thread with its SynchronizationContext, application properties kept in a folder, page appearing
// and alerts as a platform delivers them, and a text screen that prints the current page after each
// change and reads typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace Platform
{
    public class Phone : SynchronizationContext, IPlatformServices, IDeserializer, ISystemResourcesProvider
    {
        public const string Commands = "type N text | tap N | pick N index | tab N | scan text | back | accept | cancel | quit";

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        readonly string _propertiesFile;
        readonly TextWriter _output;
        readonly List<object> _targets = new List<object>();
        AlertArguments _pendingAlert;
        string _screen = string.Empty;

        /// <summary>A reading for the phone's own barcode scanner, when no camera page is shown.</summary>
        public event Action<string> Scanned;
        public Application App { get; private set; }
        public bool Ended { get; private set; }
        public string Screen => _screen;

        public Phone(string dataFolder, TextWriter output)
        {
            Directory.CreateDirectory(dataFolder);
            _propertiesFile = Path.Combine(dataFolder, "properties.json");
            _output = TextWriter.Synchronized(output);
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        /// <summary>Starts the app on the UI thread, as the platform project does, and shows its main page.</summary>
        public void Start(Func<Application> createApp) => Post(_ =>
        {
            Device.PlatformServices = this;
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            DependencyService.RegisterSingleton<IDeserializer>(this);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            UserDialogs.Changed += (s, e) => Post(x => { }, null);
            App = createApp();
            var navigationPage = (NavigationPage)App.MainPage;
            ((IVisualElementController)navigationPage).IsPlatformEnabled = true;
            navigationPage.Pushed += (s, e) =>
            {
                navigationPage.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault()?.SendDisappearing();
                e.Page.SendAppearing();
            };
            navigationPage.Popped += (s, e) => { e.Page.SendDisappearing(); navigationPage.CurrentPage.SendAppearing(); };
            navigationPage.PoppedToRoot += (s, e) =>
            {
                foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                    page.SendDisappearing();
                navigationPage.CurrentPage.SendAppearing();
            };
            App.SendStart();
            navigationPage.SendAppearing();
        }, null);

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                _queue.Add(() => d(state));
            }
            catch (InvalidOperationException)
            {
                // The phone has ended.
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _thread)
            {
                d(state);
                return;
            }
            var done = new ManualResetEventSlim();
            Post(_ => { try { d(state); } finally { done.Set(); } }, null);
            done.Wait();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                if (Ended)
                    break;
                try
                {
                    action();
                    if (_queue.Count == 0 && !Ended)
                        Render();
                }
                catch (Exception ex)
                {
                    Print("程序异常终止: " + (ex is TargetInvocationException ? ex.InnerException : ex));
                    End();
                }
            }
        }

        public void End()
        {
            if (Ended)
                return;
            Ended = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            _queue.CompleteAdding();
        }

        void Print(string text) => _output.WriteLine(text);

        /// <summary>A one-button alert is shown and dismissed; one with two buttons waits for accept or cancel.</summary>
        void OnAlert(Page page, AlertArguments alert)
        {
            Print(string.Format("【{0}】{1} [{2}]", alert.Title, alert.Message, string.Join("/", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))));
            if (alert.Accept == null)
                alert.SetResult(false);
            else
                _pendingAlert = alert;
        }

        /// <summary>Runs a typed command on the UI thread.</summary>
        public void Do(string command) => Post(_ => Execute(command.Trim()), null);

        void Execute(string command)
        {
            // Numbers refer to the page as it is now, even before its change was printed.
            Render();
            var parts = command.Split(new[] { ' ' }, 3);
            int.TryParse(parts.Length > 1 ? parts[1] : null, out var n);
            var target = n > 0 && n <= _targets.Count ? _targets[n - 1] : null;
            var rest = parts.Length > 2 ? parts[2] : string.Empty;
            switch (parts[0])
            {
                case "type" when target is Entry entry:
                    entry.Text = rest;
                    break;
                case "type" when target is EntryCell entryCell:
                    entryCell.Text = rest;
                    break;
                case "tap" when target is Button button:
                    if (button.IsEnabled)
                        button.SendClicked();
                    break;
                case "tap" when target is Cell cell:
                    if (cell.IsEnabled)
                        typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cell, null);
                    break;
                case "tap" when target is RefreshView refresh:
                    refresh.Command?.Execute(refresh.CommandParameter);
                    break;
                case "tap" when target is View tile:
                    foreach (var tap in tile.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(tile);
                    break;
                case "pick" when target is Picker picker && int.TryParse(rest, out var index):
                    picker.SelectedIndex = index;
                    break;
                case "tab" when CurrentPage() is TabbedPage tabs && n >= 0 && n < tabs.Children.Count:
                    tabs.CurrentPage = tabs.Children[n];
                    break;
                case "scan":
                    var text = command.Substring(4).Trim();
                    var camera = Walk(CurrentPage()).OfType<ZXingScannerView>().FirstOrDefault();
                    if (camera != null)
                        camera.RaiseScanResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
                    else
                        Scanned?.Invoke(text);
                    break;
                case "back":
                    App.MainPage.SendBackButtonPressed();
                    break;
                case "accept":
                case "cancel":
                    var alert = _pendingAlert;
                    _pendingAlert = null;
                    alert?.SetResult(parts[0] == "accept");
                    break;
                case "quit":
                    End();
                    break;
                default:
                    Print("? " + Commands);
                    break;
            }
        }

        Page CurrentPage() => (App?.MainPage as NavigationPage)?.CurrentPage;

        static IEnumerable<Element> Walk(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            IEnumerable<Element> children = element is TableView table
                ? table.Root.SelectMany(section => section)
                : element is ViewCell viewCell ? new Element[] { viewCell.View }
                : element is TabbedPage tabs ? new Element[] { tabs.CurrentPage }
                : element.LogicalChildren;
            foreach (var child in children)
                foreach (var descendant in Walk(child))
                    yield return descendant;
        }

        /// <summary>Prints the current page when it has changed: title, tabs, loading, then its elements in order.</summary>
        void Render()
        {
            var page = CurrentPage();
            if (page == null)
                return;
            _targets.Clear();
            var text = new StringBuilder();
            text.AppendLine("==== " + page.Title + " ====");
            if (page is TabbedPage tabs)
                text.AppendLine(string.Join("  ", tabs.Children.Select((p, i) => string.Format("<tab {0}> {1}{2}", i, p.Title, p == tabs.CurrentPage ? "*" : ""))));
            if (UserDialogs.LoadingText != null)
                text.AppendLine("(" + UserDialogs.LoadingText + ")");
            var insideTile = new HashSet<Element>();
            foreach (var element in Walk(page))
            {
                if (insideTile.Contains(element.Parent))
                {
                    insideTile.Add(element);
                    continue;
                }
                string line = null;
                switch (element)
                {
                    case Label label:
                        line = label.FormattedText?.ToString() ?? label.Text;
                        break;
                    case Entry entry:
                        line = Number(entry, "entry " + entry.Placeholder + ": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text));
                        break;
                    case EntryCell entryCell:
                        line = Number(entryCell, "entry " + entryCell.Label + ": " + entryCell.Text);
                        break;
                    case Picker picker:
                        line = Number(picker, string.Format("picker {0}: {1}   ({2})", picker.Title,
                            picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "",
                            string.Join(" | ", picker.Items.Select((item, i) => i + " " + item))));
                        break;
                    case Button button:
                        var isChecked = button.GetType().GetProperty("Checked")?.GetValue(button) as bool?;
                        line = Number(button, "button " + button.Text + (isChecked == true ? " (选中)" : "") + (button.IsEnabled ? "" : " (disabled)"));
                        break;
                    case TextCell cell:
                        line = Number(cell, "cell " + cell.Text + " " + cell.Detail);
                        break;
                    case RefreshView refresh:
                        line = Number(refresh, "pull to refresh");
                        break;
                    case ZXingScannerView scanner:
                        line = scanner.IsScanning ? "(camera: scan text)" : null;
                        break;
                    case View tile when tile.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        insideTile.Add(tile);
                        line = Number(tile, "tile " + string.Join(" ", Walk(tile).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t))));
                        break;
                }
                if (!string.IsNullOrEmpty(line))
                    text.AppendLine(line);
            }
            if (text.ToString() != _screen)
            {
                _screen = text.ToString();
                Print(_screen);
            }
        }

        string Number(object target, string line)
        {
            _targets.Add(target);
            return string.Format("[{0}] {1}", _targets.Count, line);
        }

        /// <summary>Reads commands until quit, the end of input or the app's end.</summary>
        public void Run(TextReader input)
        {
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    Do(line);
                End();
            }) { IsBackground = true }.Start();
            _thread.Join();
        }

        // IPlatformServices
        public bool IsInvokeRequired => Thread.CurrentThread != _thread;
        /// <summary>
        /// The theme is always Light here, whereas a device platform reports the system's current
        /// theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        /// <summary>
        /// The runtime platform is fixed to Android, so Device.RuntimePlatform checks in the app
        /// take their Android branch.
        /// </summary>
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => Post(_ => action(), null);
        /// <summary>
        /// The ticker's EnableTimer and DisableTimer do nothing, so it never signals frames as a
        /// platform ticker does, and ticker-driven animations do not advance.
        /// </summary>
        public Ticker CreateTicker() => new NoTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => GetHash(input);
        /// <summary>
        /// Every named font size is 14 here, whereas a platform maps each NamedSize to its own
        /// size.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        /// <summary>
        /// Named colors always give Color.Default instead of the platform's color for that name.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// No download happens: every URI gives an empty stream.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(Stream.Null);
        /// <summary>
        /// Isolated storage is not offered here and throws NotSupportedException.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// A link is printed to the output instead of being opened.
        /// </summary>
        public void OpenUriAction(Uri uri) => Print("打开链接: " + uri);
        public void QuitApplication() => End();
        /// <summary>
        /// Every view measures a fixed 100 by 20 whatever its content and constraints, unlike a
        /// platform's native measurement.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(x => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
        }

        class NoTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        // ISystemResourcesProvider
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // IDeserializer: the application's properties as a JSON file in the data folder.
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(_propertiesFile))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_propertiesFile)))
                    properties[pair.Key] = pair.Value;
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // Each value is stored through ToString and read back as a string, so a number or bool
            // property comes back as text, whereas Xamarin.Forms' own platform store keeps the
            // value's type.
            File.WriteAllText(_propertiesFile, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
            return Task.CompletedTask;
        }
    }
}
