// Stands in for the phone: the device doing Android's part. It points the app's folders at an app
// folder, launches the Android head on the Android stand-in (stubs/Android) as the launcher would,
// shows the screen as numbered text and acts as the user (taps, typing, picks, dialog answers,
// back key, side menu, map taps, push messages), always on the app's UI thread.
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Keycode = Android.Views.Keycode;
using SyraLix.Stubs.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using XPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace SyraLix.Device
{
    /// <summary>The phone: start the app, read its screen, act on it. Numbers in commands refer to
    /// the last screen read (Screen()); a quoted or plain text instead of a number names the first
    /// numbered thing whose text is (or else contains) it.</summary>
    public sealed class Phone
    {
        sealed class Target
        {
            public string Kind, Text;
            public object Item;
            public ListView List;
            public int Group, Index;
        }

        readonly List<Target> targets = new List<Target>();

        static Phone() => HttpWatch.Start();
        int intentsSeen, notificationsSeen, errorsSeen;

        /// <summary>How long to wait for the app to settle after starting and after each command.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);
        /// <summary>Set by the "quit" command.</summary>
        public bool QuitRequested { get; private set; }
        /// <summary>False when the last wait timed out (the app stayed busy or kept changing).</summary>
        public bool LastWaitSettled { get; private set; } = true;

        /// <summary>Points HOME, MyDocuments/Personal (the folder itself), ApplicationData
        /// (folder/.config) and LocalApplicationData (folder/.local/share) at the folder, created
        /// if missing. Call before the app starts. Returns the full path.</summary>
        public static string UseAppFolder(string folder)
        {
            folder = Path.GetFullPath(folder);
            string config = Path.Combine(folder, ".config"), data = Path.Combine(folder, ".local", "share");
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(config);
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("HOME", folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // .NET answers MyDocuments with $XDG_DOCUMENTS_DIR (else $HOME/Documents when it exists).
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", folder);
            return folder;
        }

        /// <summary>The Android head (SyraLix.Cross.Droid).</summary>
        public static Assembly DefaultHead => typeof(SyraLix.Cross.Droid.MainActivity).Assembly;

        /// <summary>Uses the app folder (when given), launches the head (default: the Android head)
        /// as the launcher would and waits until it is idle. Started again, it first finishes
        /// the running activities (a restart of the app).</summary>
        public static Phone Start(string appFolder = null, Assembly head = null, TimeSpan? timeout = null)
        {
            if (appFolder != null) UseAppFolder(appFolder);
            var phone = new Phone();
            if (timeout != null) phone.Timeout = timeout.Value;
            if (AndroidDevice.Activities.Count > 0)
            {
                foreach (var d in AndroidDevice.PendingDialogs) d.Cancel();
                UiThread.Invoke(() => { foreach (var a in AndroidDevice.Activities) a.Finish(); });
                UiThread.WaitIdle(phone.Timeout);
            }
            phone.intentsSeen = AndroidDevice.ExternalIntents.Count;
            phone.notificationsSeen = AndroidDevice.Notifications.Count;
            phone.errorsSeen = AndroidDevice.Errors.Count;
            var before = AndroidDevice.FormsApplication;
            AndroidDevice.Launch(head ?? DefaultHead);
            // The splash starts the main activity from another thread: wait for the new app.
            for (var end = DateTime.UtcNow + phone.Timeout; AndroidDevice.FormsApplication == before && DateTime.UtcNow < end;) Thread.Sleep(20);
            phone.WaitIdle();
            return phone;
        }

        /// <summary>Waits until the UI thread and background work are idle, the app shows a page,
        /// no HTTP request is on its way, no progress dialog shows (unless a dialog waits for the user) and the screen
        /// stays the same for 300 ms with no background work queued.</summary>
        public bool WaitIdle()
        {
            var end = DateTime.UtcNow + Timeout;
            string last = null;
            while (DateTime.UtcNow < end)
            {
                UiThread.WaitIdle(end - DateTime.UtcNow);
                var waiting = AndroidDevice.CurrentDialog == null && (AndroidDevice.IsProgressShowing || HttpWatch.InFlight > 0 || OnUi(() => AndroidDevice.FormsApplication?.MainPage == null));
                if (waiting) { last = null; Thread.Sleep(20); continue; }
                var text = OnUi(() => Render(false));
                if (text == last && ThreadPool.PendingWorkItemCount == 0) return LastWaitSettled = true;
                last = text;
                Thread.Sleep(300);
            }
            return LastWaitSettled = false;
        }

        /// <summary>The screen as numbered text, with what left the app (intents, notifications,
        /// errors) since the last reading.</summary>
        public string Screen() => OnUi(() => Render(true));

        /// <summary>Runs one command (see Program.Help) and waits until the app is idle. Throws
        /// ArgumentException for a command or number it cannot do.</summary>
        public void Do(string command)
        {
            var line = (command ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (targets.Count == 0 && (verb == "tap" || verb == "type" || verb == "pick")) OnUi(() => Render(false));
            switch (verb)
            {
                case "tap": Tap(Find(rest, out _)); break;
                case "type": { var t = Find(rest, out var text); UiThread.Invoke(() => Type(t, text)); break; }
                case "pick": { var t = Find(rest, out var text); UiThread.Invoke(() => Pick(t, text)); break; }
                case "answer": Answer(rest); break;
                case "back":
                    var dialog = AndroidDevice.CurrentDialog;
                    if (dialog != null) dialog.Cancel(); else AndroidDevice.PressKey(Keycode.Back);
                    break;
                case "menu":
                    UiThread.Invoke(() =>
                    {
                        var flyout = Chain().OfType<FlyoutPage>().LastOrDefault() ?? throw new ArgumentException("no side menu on this screen");
                        flyout.IsPresented = !flyout.IsPresented;
                    });
                    break;
                case "map":
                    var ll = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ll.Length != 2 || !double.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                        || !double.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                        throw new ArgumentException("map LAT LNG");
                    if (AndroidDevice.Maps.Count == 0) throw new ArgumentException("no map on this screen");
                    AndroidDevice.TapMap(lat, lng);
                    break;
                case "push":
                    var kv = Regex.Match(rest, @"^(\w+)=(.*)$");
                    if (kv.Success) AndroidDevice.DeliverPush(new Dictionary<string, string> { [kv.Groups[1].Value] = kv.Groups[2].Value });
                    else AndroidDevice.DeliverPush(rest);
                    break;
                case "wait":
                    if (!double.TryParse(rest.Length == 0 ? "1" : rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) throw new ArgumentException("wait SECONDS");
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    break;
                case "screen": break;
                case "quit": QuitRequested = true; return;
                default: throw new ArgumentException("unknown command: " + verb);
            }
            WaitIdle();
        }

        /// <summary>The number of the first numbered thing on the last screen whose text is (or else
        /// contains) the given text, or 0.</summary>
        public int Find(string text)
        {
            var t = targets.FindIndex(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
            if (t < 0) t = targets.FindIndex(x => x.Text != null && x.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            return t + 1;
        }

        // ----- commands -----

        /// <summary>The target named by the first word (a number, or a text, quoted when it has
        /// spaces); the remainder goes to <paramref name="rest"/>.</summary>
        Target Find(string args, out string rest)
        {
            string key;
            if (args.StartsWith("\""))
            {
                var close = args.IndexOf('"', 1);
                if (close < 0) throw new ArgumentException("missing closing quote");
                key = args.Substring(1, close - 1); rest = args.Substring(close + 1).Trim();
            }
            else
            {
                var space = args.IndexOf(' ');
                key = space < 0 ? args : args.Substring(0, space); rest = space < 0 ? "" : args.Substring(space + 1).Trim();
            }
            if (key.Length == 0) throw new ArgumentException("which number?");
            var n = int.TryParse(key, out var number) ? number : Find(key);
            if (n < 1 || n > targets.Count) throw new ArgumentException($"no [{key}] on the screen");
            return targets[n - 1];
        }

        void Tap(Target t)
        {
            if (t.Kind == "dialog") { Answer(t.Text); return; }
            UiThread.Invoke(() =>
            {
                switch (t.Item)
                {
                    case Button b: Enabled(b); ((IButtonController)b).SendClicked(); break;
                    case ImageButton ib: Enabled(ib); ((IButtonController)ib).SendClicked(); break;
                    case ToolbarItem ti: if (!ti.IsEnabled) throw new ArgumentException("disabled"); ((IMenuItemController)ti).Activate(); break;
                    case Page tab: ((MultiPage<Page>)tab.Parent).CurrentPage = tab; break;
                    case Cell cell:
                        if (!cell.IsEnabled) throw new ArgumentException("disabled");
                        t.List.NotifyRowTapped(t.Group, t.Index, null);
                        break;
                    case SearchBar s: Enabled(s); ((ISearchBarController)s).OnSearchButtonPressed(); break;
                    // A tap on an entry raises Completed here, as the keyboard's return key would.
                    // On a phone a tap on an entry only focuses it, and Completed comes later from
                    // the keyboard.
                    case Entry e: Enabled(e); e.SendCompleted(); break;
                    case Switch sw: Enabled(sw); sw.IsToggled = !sw.IsToggled; break;
                    case CheckBox cb: Enabled(cb); cb.IsChecked = !cb.IsChecked; break;
                    case View v when Taps(v).Any(): Enabled(v); foreach (var g in Taps(v).ToList()) g.SendTapped(v); break;
                    default: throw new ArgumentException($"[{t.Kind}] is not tapped: use {(t.Kind == "picker" ? "pick" : "type")}");
                }
            });
        }

        /// <summary>
        /// A disabled control makes every command that reaches it throw
        /// ArgumentException("disabled"). On a phone a tap or typing on a disabled control is
        /// simply ignored and raises no error.
        /// </summary>
        static void Enabled(VisualElement e) { if (!e.IsEnabled) throw new ArgumentException("disabled"); }

        static void Type(Target t, string text)
        {
            if (t.Item is VisualElement ve) Enabled(ve);
            switch (t.Item)
            {
                // The whole text is set in one assignment, so TextChanged fires once with the
                // final value. On a phone the keyboard changes the text key by key, so TextChanged
                // fires once per keystroke with the partial text.
                case InputView input: input.Text = text; break;
                case EntryCell ec: ec.Text = text; break;
                case DatePicker dp: dp.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case TimePicker tp: tp.Time = TimeSpan.Parse(text, CultureInfo.InvariantCulture); break;
                case Stepper st: st.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
                case Slider sl: sl.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
                default: throw new ArgumentException($"[{t.Kind}] takes no typing");
            }
        }

        static void Pick(Target t, string choice)
        {
            if (t.Item is VisualElement ve) Enabled(ve);
            var items = PickerItems(t.Item as View) ?? throw new ArgumentException($"[{t.Kind}] is not a picker");
            var index = items.FindIndex(i => i == choice);
            if (index < 0) index = items.FindIndex(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(choice, out var n) && n >= 1 && n <= items.Count) index = n - 1;
            if (index < 0) index = items.FindIndex(i => i != null && i.IndexOf(choice, StringComparison.OrdinalIgnoreCase) >= 0);
            if (index < 0) throw new ArgumentException($"no \"{choice}\" among: {string.Join(" | ", items)}");
            if (t.Item is Picker p) { p.SelectedIndex = index; return; }
            // A picker of the head's own: choose on its native spinner (the renderer reports the
            // choice), else set SelectedItem.
            var view = (View)t.Item;
            var spinner = XPlatform.GetRenderer(view)?.ViewGroup?.Children.OfType<Android.Widget.Spinner>().FirstOrDefault();
            if (spinner?.Adapter != null && spinner.Adapter.Count == items.Count) spinner.SetSelection(index);
            else view.GetType().GetProperty("SelectedItem").SetValue(view, ((System.Collections.IEnumerable)view.GetType().GetProperty("ItemsSource").GetValue(view)).Cast<object>().ElementAt(index));
        }

        static void Answer(string text)
        {
            var d = AndroidDevice.CurrentDialog ?? throw new ArgumentException("no dialog to answer");
            if (d.Kind == "prompt") { if (text.Length == 0 || text == "Cancel") d.Cancel(); else d.Answer(text); return; }
            var button = d.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            // yes/ok: the first button (accept), no: the second (cancel).
            var yesNo = Array.IndexOf(new[] { "yes", "no" }, text.ToLowerInvariant() == "ok" ? "yes" : text.ToLowerInvariant());
            if (button == null && yesNo >= 0 && yesNo < d.Buttons.Count) button = d.Buttons[yesNo];
            if (button == null && int.TryParse(text, out var n) && n >= 1 && n <= d.Buttons.Count) button = d.Buttons[n - 1];
            if (button == null) throw new ArgumentException($"the dialog's buttons are: {string.Join(" | ", d.Buttons)}");
            d.Answer(button);
        }

        // ----- reading the screen (on the UI thread) -----

        StringBuilder sb;

        static IEnumerable<Page> Chain()
        {
            var app = AndroidDevice.FormsApplication ?? Application.Current;
            var main = app?.MainPage;
            var page = main == null ? null : main.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page != null)
            {
                yield return page;
                page = page is FlyoutPage f ? f.Detail : page is IPageContainer<Page> c ? c.CurrentPage : null;
            }
        }

        string Render(bool withEvents)
        {
            targets.Clear();
            sb = new StringBuilder();
            var chain = Chain().ToList();
            var activity = AndroidDevice.CurrentActivity;
            if (activity != null && !(activity is Xamarin.Forms.Platform.Android.FormsAppCompatActivity))
                Line("(activity " + activity.GetType().Name + ")");
            if (chain.Count == 0) Line(activity == null ? "(nothing shown)" : "(no page yet)");
            else
            {
                var title = chain.Select(p => p.Title).LastOrDefault(s => !string.IsNullOrEmpty(s));
                Line("== " + (title ?? chain.Last().GetType().Name) + " ==");
                var tools = chain.SelectMany(p => p.ToolbarItems).Distinct().ToList();
                if (tools.Count > 0)
                    Line("toolbar: " + string.Join("  ", tools.Select(ti => Number("toolbar", ti.Text, ti) + " " + ti.Text + (ti.IsEnabled ? "" : " (disabled)"))));
                foreach (var page in chain)
                {
                    if (page is FlyoutPage f && f.IsPresented && f.Flyout != null)
                    {
                        Line("menu:");
                        Walk(f.Flyout, 1);
                        Line("--");
                    }
                    if (page is MultiPage<Page> tabs)
                        Line("tabs: " + string.Join("  ", tabs.Children.Select(c => Number("tab", c.Title, c) + " " + (c == tabs.CurrentPage ? "*" + c.Title + "*" : c.Title))));
                }
                Walk(chain.Last(), 0);
            }
            if (AndroidDevice.IsProgressShowing)
                Line("(progress dialog: please wait)");
            var dialogs = AndroidDevice.PendingDialogs;
            if (dialogs.Count > 0)
            {
                var d = dialogs[0];
                Line($"dialog ({d.Kind}): {Join(" - ", d.Title, d.Message)}");
                Line(d.Kind == "prompt" ? "  (answer TEXT, or back to cancel)" : "  " + string.Join("  ", d.Buttons.Select(b => Number("dialog", b, d) + " " + b)));
                if (dialogs.Count > 1) Line($"  ({dialogs.Count - 1} more dialog(s) waiting)");
            }
            var text = sb.ToString();
            if (!withEvents) return text;
            var intents = AndroidDevice.ExternalIntents; var notes = AndroidDevice.Notifications; var errors = AndroidDevice.Errors;
            foreach (var i in intents.Skip(intentsSeen)) Line("intent: " + i);
            foreach (var n in notes.Skip(notificationsSeen)) Line($"notification #{n.Id}: {n.Notification}");
            foreach (var e in errors.Skip(errorsSeen)) Line("error: " + Describe(e));
            intentsSeen = intents.Count; notificationsSeen = notes.Count; errorsSeen = errors.Count;
            return sb.ToString();
        }

        static string Describe(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            return e.GetType().Name + ": " + e.Message;
        }

        void Line(string s) => sb.Append(s).Append('\n');

        string Number(string kind, string text, object item, ListView list = null, int group = -1, int index = -1)
        {
            targets.Add(new Target { Kind = kind, Text = text, Item = item, List = list, Group = group, Index = index });
            return "[" + targets.Count + "]";
        }

        static IEnumerable<TapGestureRecognizer> Taps(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>();

        void Walk(Element e, int depth)
        {
            var parts = new List<string>();
            Read(e, parts, depth, false);
        }

        /// <summary>Reads an element: in a page each part is a line; in a list row the parts are
        /// joined on the row's line.</summary>
        void Read(Element e, List<string> parts, int depth, bool inRow)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            var pad = new string(' ', depth * 2);
            void Put(string s) { if (string.IsNullOrEmpty(s)) return; if (inRow) parts.Add(s); else Line(pad + s); }
            string Off(VisualElement x) => x.IsEnabled ? "" : " (disabled)";
            switch (e)
            {
                case ContentPage cp: if (cp.Content != null) Read(cp.Content, parts, depth, inRow); return;
                case Page p: foreach (var c in ((IElementController)p).LogicalChildren) Read(c, parts, depth, inRow); return;
                case Label l:
                    var lt = l.FormattedText?.ToString() ?? l.Text;
                    if (string.IsNullOrWhiteSpace(lt)) return;
                    Put(Taps(l).Any() ? Number("label", lt, l) + " " + lt : lt);
                    return;
                case Button b:
                    var bt = string.IsNullOrEmpty(b.Text) ? Source(b.ImageSource) : b.Text;
                    Put(Number("button", bt, b) + " <" + bt + ">" + Off(b));
                    return;
                case ImageButton ib: Put(Number("button", Source(ib.Source), ib) + " <" + Source(ib.Source) + ">" + Off(ib)); return;
                case Entry en:
                    // A password shows as exactly four stars whatever its length. Android masks a
                    // password with one dot per character.
                    var shown = en.IsPassword && !string.IsNullOrEmpty(en.Text) ? "****" : en.Text;
                    Put(Number("entry", en.Placeholder, en) + " entry" + Quoted(en.Placeholder) + ": " + shown + Off(en));
                    return;
                case SearchBar s: Put(Number("search", s.Placeholder, s) + " search" + Quoted(s.Placeholder) + ": " + s.Text + Off(s)); return;
                case Editor ed: Put(Number("editor", ed.Placeholder, ed) + " editor" + Quoted(ed.Placeholder) + ": " + ed.Text + Off(ed)); return;
                case Picker pk:
                    Put(Number("picker", pk.Title, pk) + " picker" + Quoted(pk.Title) + ": " + Items(PickerItems(pk), pk.SelectedIndex) + Off(pk));
                    return;
                case DatePicker dp: Put(Number("date", "date", dp) + " date: " + dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + Off(dp)); return;
                case TimePicker tp: Put(Number("time", "time", tp) + " time: " + tp.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + Off(tp)); return;
                case Switch sw: Put(Number("switch", "switch", sw) + " switch: " + (sw.IsToggled ? "on" : "off") + Off(sw)); return;
                case CheckBox cb: Put(Number("checkbox", "checkbox", cb) + " checkbox: " + (cb.IsChecked ? "checked" : "unchecked") + Off(cb)); return;
                case Stepper st: Put(Number("stepper", "stepper", st) + " stepper: " + st.Value.ToString(CultureInfo.InvariantCulture)); return;
                case Slider sl: Put(Number("slider", "slider", sl) + " slider: " + sl.Value.ToString(CultureInfo.InvariantCulture)); return;
                case WebView wv: Put("web: " + WebText(wv.Source)); return;
                case Map map:
                    var centre = map.VisibleRegion?.Center;
                    Put("map" + (centre == null ? "" : $" at {Pos(centre.Value)}") + (map.Pins.Count == 0 ? "" : "; pins: " + string.Join(", ", map.Pins.Select(pin => $"{pin.Label} {Pos(pin.Position)}"))) + "   (map LAT LNG)");
                    return;
                case ListView list: ReadList(list, parts, depth, inRow); return;
                case ActivityIndicator ai: if (ai.IsRunning) Put("(busy)"); return;
                case Image img: if (Taps(img).Any()) Put(Number("image", Source(img.Source), img) + " <image " + Source(img.Source) + ">"); return;
            }
            if (e is View v)
            {
                var items = PickerItems(v);
                if (items != null)
                {
                    var selected = v.GetType().GetProperty("SelectedItem")?.GetValue(v);
                    Put(Number("picker", v.GetType().Name, v) + " picker: " + Items(items, selected == null ? -1 : items.IndexOf(selected.ToString())) + Off(v));
                    return;
                }
                if (Taps(v).Any())
                {
                    var inner = new List<string>();
                    var n = Number("tap", null, v);
                    foreach (var c in ((IElementController)v).LogicalChildren) Read(c, inner, 0, true);
                    targets[targets.Count - 1].Text = string.Join(" · ", inner);
                    Put(n + " <" + (inner.Count == 0 ? v.GetType().Name : string.Join(" · ", inner)) + ">");
                    return;
                }
            }
            foreach (var child in ((IElementController)e).LogicalChildren) Read(child, parts, depth, inRow);
        }

        void ReadList(ListView list, List<string> parts, int depth, bool inRow)
        {
            var pad = new string(' ', depth * 2);
            if (list.Header is string header) Line(pad + header);
            var rendered = XPlatform.GetRows(list);
            var templated = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            var rows = new List<(Cell Cell, int Group, int Index, bool Header)>();
            if (!list.IsGroupingEnabled)
                for (int i = 0; i < templated.Count; i++) rows.Add((templated[i], -1, i, false));
            else
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null) rows.Add((group.HeaderContent, g, -1, true));
                    for (int i = 0; i < group.Count; i++) rows.Add((group[i], g, i, false));
                }
            if (rows.Count == 0) Line(pad + "(empty list)");
            for (int r = 0; r < rows.Count; r++)
            {
                var (cell, g, i, isHeader) = rows[r];
                var shownCell = r < rendered.Count && rendered[r].Cell == cell ? rendered[r].DisplayedCell : cell;
                if (isHeader) { Line(pad + "-- " + string.Join(" · ", CellParts(shownCell)) + " --"); continue; }
                var number = Number("row", null, cell, list, g, i);
                var target = targets[targets.Count - 1];
                var texts = CellParts(shownCell);
                target.Text = string.Join(" · ", texts);
                Line(pad + number + " " + target.Text + (cell.IsEnabled ? "" : " (disabled)"));
            }
        }

        List<string> CellParts(Cell cell)
        {
            var parts = new List<string>();
            switch (cell)
            {
                case TextCell tc: parts.Add(tc.Text); if (!string.IsNullOrEmpty(tc.Detail)) parts.Add(tc.Detail); break;
                case SwitchCell sc: parts.Add(sc.Text + ": " + (sc.On ? "on" : "off")); break;
                case EntryCell ec: parts.Add(Number("entry", ec.Label, ec) + $" {ec.Label}: {ec.Text}"); break;
                case ViewCell vc when vc.View != null: Read(vc.View, parts, 0, true); break;
            }
            return parts.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
        }

        /// <summary>The texts of a picker's items: Picker.Items, or the ItemsSource of a view that has
        /// ItemsSource and SelectedItem (the head's pickers); null for other views.</summary>
        static List<string> PickerItems(View v)
        {
            if (v is Picker p) return p.Items.ToList();
            if (v == null || v is ItemsView || v is ListView) return null;
            var type = v.GetType();
            if (type.GetProperty("SelectedItem") == null || !(type.GetProperty("ItemsSource") is PropertyInfo source)) return null;
            return (source.GetValue(v) as System.Collections.IEnumerable)?.Cast<object>().Select(o => o?.ToString()).ToList() ?? new List<string>();
        }

        static string Items(List<string> items, int selected) =>
            items.Count == 0 ? "(no items)" : string.Join(" | ", items.Select((s, i) => i == selected ? $"*{i + 1} {s}*" : $"{i + 1} {s}"));

        static string Source(ImageSource s) => s switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            null => "image",
            _ => s.GetType().Name,
        };

        static string WebText(WebViewSource source)
        {
            if (source is UrlWebViewSource url) return url.Url;
            if (!(source is HtmlWebViewSource html) || string.IsNullOrEmpty(html.Html)) return "(empty)";
            var text = WebUtility.HtmlDecode(Regex.Replace(html.Html, "<[^>]*>", " "));
            text = Regex.Replace(text, @"\s+", " ").Trim();
            return text.Length > 200 ? text.Substring(0, 200) + "…" : text;
        }

        static string Pos(Position p) => string.Format(CultureInfo.InvariantCulture, "({0:0.#####}, {1:0.#####})", p.Latitude, p.Longitude);

        static string Quoted(string s) => string.IsNullOrEmpty(s) ? "" : " \"" + s + "\"";

        static string Join(string sep, params string[] parts) => string.Join(sep, parts.Where(p => !string.IsNullOrEmpty(p)));

        /// <summary>Counts the app's HTTP requests on their way (HttpClient's diagnostic events),
        /// which the UI thread's idleness cannot see.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static int started, inFlight;
            public static int InFlight => Volatile.Read(ref inFlight);
            public static void Start() { if (Interlocked.Exchange(ref started, 1) == 0) DiagnosticListener.AllListeners.Subscribe(new HttpWatch()); }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key.EndsWith(".Start")) Interlocked.Increment(ref inFlight);
                else if (e.Key.EndsWith(".Stop")) Interlocked.Decrement(ref inFlight);
            }

            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        /// <summary>Runs on the UI thread; a UI thread blocked for the whole timeout is reported
        /// instead of hanging the device.</summary>
        T OnUi<T>(Func<T> func) => UiThread.Invoke(func, Timeout);
    }
}
