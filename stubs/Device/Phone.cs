// Stand-in for the Android device's screen and touch: starts the app as Android does, shows the current page as text and runs touch commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Com.OneSignal.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using OneSignalSdk = Com.OneSignal.OneSignal;
using AndroidPush = Com.OneSignal.Android;

namespace FenraRo.DeviceStandIn
{
    /// <summary>
    /// The device: Start launches the app, Run takes one command and returns what the device showed
    /// (lines the app wrote, then the screen).
    /// </summary>
    public class Phone
    {
        private const string AndroidAssembly = "FenraRo.Android";

        private readonly MessageLoop loop = new MessageLoop();
        private readonly ConditionalWeakTable<Element, object> withRenderer = new ConditionalWeakTable<Element, object>();
        /// <summary>The views made for the items of each items source; a new source gets new views, as a platform list's adapter rebinds.</summary>
        private readonly ConditionalWeakTable<System.Collections.IEnumerable, Dictionary<object, View>> itemViews = new ConditionalWeakTable<System.Collections.IEnumerable, Dictionary<object, View>>();
        private TextWriter console;
        private TextWriter output;
        private StringWriter captured;
        private List<Shown> shown = new List<Shown>();
        private List<ListItem> items = new List<ListItem>();
        private List<Page> onScreen = new List<Page>();
        private string lastLabel;
        private OSNotification lastPush;

        /// <summary>An element on screen that tap, type and pick can reach; Label is the label before it.</summary>
        private record Shown(Element Element, string Text, string Label, ListItem Item);

        /// <summary>A numbered list item: its list, its data, its position and what shows it.</summary>
        private record ListItem(Element List, object Data, int Index, Element Content);

        public string Start(string serverAddress)
        {
            if (!string.IsNullOrEmpty(serverAddress))
                FenraRo.Helpers.Settings.ServerAddress = serverAddress;
            console = Console.Out;
            captured = new StringWriter();
            output = TextWriter.Synchronized(captured);
            Console.SetOut(output);
            loop.Crashed = e =>
            {
                Console.Error.WriteLine(e);
                Console.Out.WriteLine($"CRASH {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}");
            };
            SynchronizationContext.SetSynchronizationContext(loop);

            // What the launcher does: the activity marked MainLauncher starts.
            var launcher = Assembly.Load(AndroidAssembly).GetTypes()
                .First(t => t.GetCustomAttribute<global::Android.App.ActivityAttribute>()?.MainLauncher == true);
            var before = Application.Current;
            global::Android.App.Activity.Launch(launcher);
            // The splash starts MainActivity from a worker task: wait (at most 15 s) for the app it loads.
            for (var start = Environment.TickCount64; Application.Current == before && Environment.TickCount64 - start < 15000;)
                loop.RunOne(20);
            return Settle();
        }

        /// <summary>Every activity has finished (back left the app).</summary>
        public bool Closed => Application.Current != null && global::Android.App.Activity.Current == null;

        public void Stop()
        {
            Console.SetOut(console);
            SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>Runs what the app posted meanwhile; returns what it wrote.</summary>
        public string Pump()
        {
            SynchronizationContext.SetSynchronizationContext(loop);
            while (loop.RunOne(0))
            {
            }
            return TakeOutput();
        }

        public string Run(string command)
        {
            SynchronizationContext.SetSynchronizationContext(loop);
            Screen();
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "show": break;
                    case "tap": Tap(rest); break;
                    case "type": TypeText(rest); break;
                    case "pick": Pick(rest); break;
                    case "select": Select(items[int.Parse(rest) - 1]); break;
                    case "back": Back(); break;
                    case "scroll": Scroll(); break;
                    case "refresh": Refresh(); break;
                    case "push": Push(rest); break;
                    case "tab":
                        var tabs = Tabs(Root());
                        tabs.CurrentPage = tabs.Children[int.Parse(rest) - 1];
                        break;
                    case "open":
                        OneSignalSdk.Current.NotificationOpened(lastPush ?? throw new InvalidOperationException("no push has arrived"));
                        break;
                    case "yes":
                    case "no":
                        if (!UserDialogs.Instance.Answer(verb == "yes"))
                            throw new InvalidOperationException("no confirm is waiting");
                        break;
                    default:
                        throw new InvalidOperationException("commands: show, tap TEXT, type FIELD TEXT, pick FIELD OPTION, select N, back, scroll, refresh, tab N, push JSON, open, yes, no, quit");
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("ERROR " + (e is ArgumentOutOfRangeException ? "no such number" : e.Message));
            }
            return Settle();
        }

        /// <summary>
        /// Pumps until the app is idle: nothing posted for 300 ms, or 3.5 s while an async handler
        /// still runs (it may be awaiting a delay); while a loading indicator turns, at most 15 s.
        /// </summary>
        private string Settle()
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < 15000)
            {
                if (loop.RunOne(20) || SendAppearing())
                    continue;
                var spinning = loop.Quiet >= 300 && Screen().Contains("\n(loading...)\n");
                var busy = (loop.Operations > 0 || spinning) && UserDialogs.Instance.PendingConfirm == null;
                if (loop.Quiet >= (!busy ? 300 : spinning ? 15000 : 3500))
                    break;
            }
            var screen = Screen();
            return TakeOutput() + screen;
        }

        /// <summary>
        /// What Android's page renderers do as pages attach and detach: the pages that left the
        /// screen get Disappearing, the ones that came on it (a pushed page, a shown tab) Appearing.
        /// </summary>
        private bool SendAppearing()
        {
            var now = new List<Page>();
            for (var page = Closed ? null : Root(); page != null; page = Inner(page))
                now.Add(page);
            now.AddRange(PopupNavigation.Instance.PopupStack.Skip(Math.Max(0, PopupNavigation.Instance.PopupStack.Count - 1)));
            var appeared = now.Except(onScreen).ToList();
            onScreen.Except(now).Reverse().ToList().ForEach(p => p.SendDisappearing());
            onScreen = now;
            appeared.ForEach(p => p.SendAppearing());
            return appeared.Count > 0;
        }

        private string TakeOutput()
        {
            lock (output)
            {
                var text = captured.ToString();
                captured.GetStringBuilder().Clear();
                return text;
            }
        }

        #region Screen
        private Page Root()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        private static TabbedPage Tabs(Page page)
        {
            for (; page != null; page = Inner(page))
                if (page is TabbedPage tabs)
                    return tabs;
            throw new InvalidOperationException("no tabs on screen");
        }

        private static Page Inner(Page page)
        {
            return page is TabbedPage tabs ? tabs.CurrentPage : (page as NavigationPage)?.CurrentPage;
        }

        private string Screen()
        {
            shown = new List<Shown>();
            items = new List<ListItem>();
            lastLabel = null;
            var lines = new List<string>();
            var page = Root();
            if (Closed)
                return "(the app has closed)\n";
            if (page == null)
                return "(blank screen)\n";
            for (var inner = Inner(page); inner != null; inner = Inner(page))
            {
                if (page is TabbedPage tabs)
                    lines.Add("TABS " + string.Join(" | ", tabs.Children.Select((t, i) => $"{i + 1} {t.Title}" + (t == tabs.CurrentPage ? "*" : ""))));
                page = inner;
            }
            lines.Insert(0, $"== {page.Title} [{page.GetType().Name}] ==");
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                lines.Add($"POPUP {popup.Title} [{popup.GetType().Name}]");
                page = popup;
            }
            Walk(page, lines, null);
            if (UserDialogs.Instance.Loading != null)
                lines.Add("LOADING " + UserDialogs.Instance.Loading);
            if (UserDialogs.Instance.PendingConfirm != null)
                lines.Add(UserDialogs.Instance.PendingConfirm);
            return string.Join("\n", lines) + "\n";
        }

        /// <summary>Adds the visible element and its children to the screen, in reading order.</summary>
        private void Walk(Element element, List<string> lines, ListItem item)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is VisualElement shownElement && !withRenderer.TryGetValue(shownElement, out _))
                withRenderer.Add(shownElement, Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(shownElement, global::Android.App.Application.Context) ?? new object());

            string line = null;
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        line = lastLabel = text.Trim();
                    break;
                case Button button:
                    line = $"[{button.Text}]";
                    break;
                case Entry entry:
                    line = $"{{{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}}}";
                    break;
                case Picker picker:
                    line = $"{{{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null)} ({string.Join(" / ", picker.Items)})}}";
                    break;
                case WebView web:
                    line = "WEB " + (web.Source is UrlWebViewSource url ? url.Url : "(html)");
                    break;
                case ActivityIndicator indicator:
                    line = indicator.IsRunning ? "(loading...)" : null;
                    break;
                default:
                    var image = ImageName(element);
                    line = image == null ? null : element is ImageButton ? $"[({image})]" : $"({image})";
                    break;
            }
            if (line != null)
            {
                lines.Add(line);
                shown.Add(new Shown(element, line, lastLabel, item));
            }

            if (element is ListView listView)
                ShowList(listView, lines);
            else if (element is ItemsView itemsView)
                ShowItems(itemsView, lines);
            var children = ((IElementController)element).LogicalChildren;
            var bindable = element is Layout && BindableLayout.GetItemsSource(element) != null;
            for (int i = 0; i < children.Count; i++)
                if (bindable)
                    ShowItem(lines, new ListItem(element, children[i].BindingContext, i, children[i]));
                else
                    Walk(children[i], lines, item);
        }

        /// <summary>The list view's own cells, as its platform list would show them.</summary>
        private void ShowList(ListView listView, List<string> lines)
        {
            var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
                ShowItem(lines, new ListItem(listView, cells[i].BindingContext, i, cells[i]));
        }

        private void ShowItems(ItemsView itemsView, List<string> lines)
        {
            if (itemsView.ItemsSource == null)
                return;
            var views = itemViews.GetOrCreateValue(itemsView.ItemsSource);
            ShowHeader((itemsView as StructuredItemsView)?.Header, itemsView, lines);
            int index = 0;
            foreach (var data in itemsView.ItemsSource)
            {
                if (!views.TryGetValue(data, out var view))
                {
                    var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(data, itemsView) : itemsView.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = data?.ToString() };
                    view.BindingContext = data;
                    view.Parent = itemsView;
                    views[data] = view;
                }
                ShowItem(lines, new ListItem(itemsView, data, index++, view));
            }
            ShowHeader((itemsView as StructuredItemsView)?.Footer, itemsView, lines);
        }

        /// <summary>A header or footer view shows above or below the items, in the list's context.</summary>
        private void ShowHeader(object header, ItemsView itemsView, List<string> lines)
        {
            if (!(header is View view))
                return;
            view.Parent = view.Parent ?? itemsView;
            Walk(view, lines, null);
        }

        /// <summary>A list item shows numbered, its content on one line.</summary>
        private void ShowItem(List<string> lines, ListItem item)
        {
            items.Add(item);
            var itemLines = new List<string>();
            Walk(item.Content is ViewCell cell ? cell.View : item.Content, itemLines, item);
            lines.Add($"  {items.Count}. " + string.Join(" | ", itemLines));
        }

        private static string ImageName(Element element)
        {
            var source = element.GetType().GetProperty("Source")?.GetValue(element);
            var name = source is FileImageSource file ? file.File
                : source is UriImageSource uri ? uri.Uri?.AbsolutePath
                : source is ImageSource ? source.GetType().Name
                : source as string;
            return string.IsNullOrEmpty(name) ? null : Path.GetFileName(name);
        }
        #endregion

        #region Touch
        private static bool Has(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>"FIELD rest" or "\"FIELD WORDS\" rest".</summary>
        private static (string first, string rest) Split(string text)
        {
            var end = text.StartsWith("\"") ? text.IndexOf('"', 1) : text.IndexOf(' ');
            if (end < 0)
                return (text.Trim('"'), "");
            return (text.Substring(0, end).Trim('"'), text.Substring(end + 1).Trim());
        }

        private Shown Find(Func<Shown, bool> match, string what)
        {
            return shown.FirstOrDefault(match) ?? throw new InvalidOperationException("nothing on screen matches " + what);
        }

        /// <summary>
        /// A tap reaches the matched span (a whole-text match first), or the nearest button or tap
        /// recognizer at or above the element; inside a list item with none, the tap selects the item.
        /// </summary>
        private void Tap(string text)
        {
            var target = shown.FirstOrDefault(s => string.Equals(s.Text?.Trim('[', ']'), text, StringComparison.OrdinalIgnoreCase)) ?? Find(s => Has(s.Text, text), text);
            if (target.Element is Label label && label.FormattedText != null)
            {
                var span = label.FormattedText.Spans.FirstOrDefault(s => Has(s.Text, text) && s.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                if (span != null)
                {
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(label);
                    return;
                }
            }
            for (var element = target.Element; element != null && !(element is Page); element = element.Parent)
            {
                if (element is IButtonController button && ((VisualElement)element).IsEnabled)
                {
                    button.SendClicked();
                    return;
                }
                var taps = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps?.Count > 0)
                {
                    taps.ForEach(t => t.SendTapped((View)element));
                    return;
                }
                if (target.Item != null && (element == target.Item.Content || element == target.Item.List))
                    break;
            }
            if (target.Item == null)
                throw new InvalidOperationException("nothing happens on tapping " + target.Text);
            Select(target.Item);
        }

        /// <summary>The user scrolls the list on screen to its end: a list that asks for more near its end is told.</summary>
        private void Scroll()
        {
            var list = items.Select(i => i.List).OfType<ItemsView>().LastOrDefault() ?? throw new InvalidOperationException("no list on screen");
            if (list.RemainingItemsThreshold >= 0)
                list.SendRemainingItemsThresholdReached();
        }

        /// <summary>The user pulls the list on screen down: a list with pull-to-refresh refreshes.</summary>
        private void Refresh()
        {
            var list = items.Select(i => i.List).OfType<ListView>().LastOrDefault(l => l.IsPullToRefreshEnabled) ?? throw new InvalidOperationException("no list to pull on screen");
            list.BeginRefresh();
        }

        /// <summary>Text ending in \n also presses the keyboard's return key.</summary>
        private void TypeText(string text)
        {
            var (field, value) = Split(text);
            var entry = (Entry)Find(s => s.Element is Entry e && (Has(e.Placeholder, field) || Has(s.Label, field)), field).Element;
            var enter = value.EndsWith("\\n");
            entry.Text = enter ? value.Substring(0, value.Length - 2) : value;
            if (enter)
                entry.SendCompleted();
        }

        private void Pick(string text)
        {
            var (field, option) = Split(text);
            var picker = (Picker)Find(s => s.Element is Picker p && (Has(p.Title, field) || Has(s.Label, field)), field).Element;
            var index = picker.Items.IndexOf(option);
            index = index >= 0 ? index : picker.Items.ToList().FindIndex(o => Has(o, option));
            picker.SelectedIndex = index >= 0 ? index : throw new InvalidOperationException("no option " + option);
        }

        /// <summary>What the user's tap on a list item does.</summary>
        private void Select(ListItem item)
        {
            if (item.List is ListView listView)
                listView.NotifyRowTapped(item.Index, (Cell)item.Content);
            else if (item.List is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                selectable.SelectedItem = item.Data;
            else
            {
                var tapped = Tappable(item.Content) ?? throw new InvalidOperationException("nothing happens on selecting it");
                tapped.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(tapped));
            }
        }

        private static View Tappable(Element element)
        {
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                return view;
            return ((IElementController)element).LogicalChildren.Select(Tappable).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// The hardware back button: a popup on top gets it first (and closes unless it handles it),
        /// then a modal page, then the activity.
        /// </summary>
        private void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    main.Navigation.PopModalAsync();
                return;
            }
            // The activity hands it to the main page, and finishes when nothing handled it.
            global::Android.App.Activity.Current?.OnBackPressed();
        }
        #endregion

        #region Push
        /// <summary>
        /// A OneSignal push arrives: the Android head's extender processes it on a service thread,
        /// then OneSignal shows it (unless the extender consumed it) and tells the running app.
        /// </summary>
        private void Push(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            string Text(string name) => root.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
            var data = root.TryGetProperty("additionalData", out var additional) && additional.ValueKind == JsonValueKind.Object ? additional : (JsonElement?)null;

            var extenderType = Assembly.Load(AndroidAssembly).GetTypes()
                .First(t => t.IsSubclassOf(typeof(AndroidPush.NotificationExtenderService)) && !t.IsAbstract);
            var extender = (AndroidPush.NotificationExtenderService)Activator.CreateInstance(extenderType);
            var received = new AndroidPush.OSNotificationReceivedResult
            {
                Payload = new AndroidPush.OSNotificationPayload
                {
                    Title = Text("title"),
                    Body = Text("body"),
                    AdditionalData = data == null ? null : new Org.Json.JSONObject(data.Value.GetRawText())
                }
            };
            // Throws an error shown on screen. On a device, an app that has not registered simply
            // never receives the push.
            if (!OneSignalSdk.Current.Registered)
                throw new InvalidOperationException("the app has not registered for pushes");
            var processing = Task.Run(() => extender.ProcessNotification(received));
            while (!processing.IsCompleted)
                loop.RunOne(10);
            // Only the Notification display mode prints anything. InAppAlert, which on a device
            // shows an alert dialog while the app is in focus, shows nothing here. The app is
            // always treated as being in focus.
            if (!processing.GetAwaiter().GetResult() && OneSignalSdk.Current.InFocusDisplay == OSInFocusDisplayOption.Notification)
                Console.Out.WriteLine($"NOTIFICATION {received.Payload.Title}: {received.Payload.Body}");

            lastPush = new OSNotification
            {
                payload = new OSNotificationPayload
                {
                    title = received.Payload.Title,
                    body = received.Payload.Body,
                    additionalData = data?.EnumerateObject().ToDictionary(p => p.Name, p => (object)(
                        p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                        : p.Value.ValueKind == JsonValueKind.Null ? null
                        : p.Value.GetRawText()))
                }
            };
            OneSignalSdk.Current.NotificationReceived(lastPush);
        }
        #endregion
    }
}
