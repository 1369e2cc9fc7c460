// Stand-in for the phone itself: runs an app's Xamarin.Forms Application on a UI thread of its own, shows the page
// the user sees as text, and takes the user's taps, typing, back button, scans, photos and location fixes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Handset
    {
        static readonly Dictionary<string, string> apps = new Dictionary<string, string>
        {
            ["crm"] = "CylaNix.CRMApp, CylaNix",
            ["abundance"] = "Abundance.App, Abundance",
        };

        // One thing on the screen: a text line, and what a tap or typing does to it.
        class Thing
        {
            public string Line;
            public string Name;
            public Action Tap;
            public Action<string> Set;
            public bool Label;
            public string Caption; // a field's label line just before it
        }

        readonly UiThread ui = new UiThread();
        List<Page> shown = new List<Page>();
        readonly Queue<object> alerts = new Queue<object>(); // AlertArguments or ActionSheetArguments waiting for a tap, in order
        object alert => alerts.Count > 0 ? alerts.Peek() : null; // the one on screen
        double[] fix;
        internal event Action<double, double> Located;

        public Application App { get; private set; }

        /// <summary>
        /// Presets the stored settings ("key=value"), sets the platform up, creates the app on the UI thread and starts it.
        /// </summary>
        public static Handset Start(string app, params string[] settings)
        {
            string typeName;
            if (!apps.TryGetValue(app, out typeName))
                throw new ArgumentException("unknown app '" + app + "' (crm, abundance)");
            var type = System.Type.GetType(typeName);
            if (type == null)
                throw new ArgumentException("app '" + app + "' is not built yet");
            return Start(type, settings);
        }

        static Handset Start(System.Type type, string[] settings)
        {
            foreach (var setting in settings)
            {
                var i = setting.IndexOf('=');
                CrossSettings.Current.AddOrUpdateValue(setting.Substring(0, i), setting.Substring(i + 1));
            }

            var phone = new Handset();
            Platform.Init(phone.ui);
            phone.ui.Idle = phone.Draw;
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (p, a) => phone.alerts.Enqueue(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (p, a) => phone.alerts.Enqueue(a));
            phone.Run(() =>
            {
                // What a platform head hands to the CRM runtime before it loads the app.
                CylaNix.App.Runtime.credentialsService = new PhoneCredentials();
                CylaNix.App.Runtime.locationManager = new PhoneLocation(phone);
                try { phone.App = (Application)Activator.CreateInstance(type); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                phone.App.SendStart();
            });
            return phone;
        }

        T Run<T>(Func<T> f) => ui.Invoke(() => { Draw(); return f(); });

        void Run(Action f) => Run(() => { f(); return 0; });

        // The pages on screen, outermost first: the top modal page (else the main page) and the pages it shows.
        List<Page> Visible()
        {
            var pages = new List<Page>();
            var modals = App?.MainPage?.Navigation.ModalStack;
            var page = modals != null && modals.Count > 0 ? modals[modals.Count - 1] : App?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                if (page is MasterDetailPage md)
                    page = md.IsPresented ? md.Master : md.Detail;
                else if (page is NavigationPage np)
                    page = np.CurrentPage;
                else if (page is TabbedPage tp)
                    page = tp.CurrentPage;
                else if (page is CarouselPage cp)
                    page = cp.CurrentPage;
                else
                    break;
            }
            return pages;
        }

        // What the platform does when it draws: pages that left the screen disappear, new ones are enabled and appear.
        void Draw()
        {
            var now = Visible();
            foreach (var page in shown.Where(p => !now.Contains(p)).Reverse())
                page.SendDisappearing();
            foreach (var page in now.Where(p => !shown.Contains(p)))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            shown = now;
        }

        public string Show() => Run(() => string.Join(Environment.NewLine, AlertLines().Concat(Things().Select(t => t.Line))));

        IEnumerable<string> AlertLines()
        {
            if (alert is AlertArguments a)
                return new[] { "ALERT " + a.Title + ": " + a.Message, string.Join(" ", AlertButtons().Select(b => "<" + b + ">")) };
            if (alert is ActionSheetArguments s)
                return new[] { "ACTIONS " + s.Title, string.Join(" ", AlertButtons().Select(b => "<" + b + ">")) };
            return new string[0];
        }

        IEnumerable<string> AlertButtons()
        {
            if (alert is AlertArguments a)
                return new[] { a.Cancel, a.Accept }.Where(b => b != null);
            var s = (ActionSheetArguments)alert;
            return new[] { s.Destruction }.Concat(s.Buttons ?? new string[0]).Concat(new[] { s.Cancel }).Where(b => b != null);
        }

        void Answer(string button)
        {
            var pending = alerts.Dequeue();
            if (pending is AlertArguments a)
                a.SetResult(button != null && button == a.Accept);
            else
                ((ActionSheetArguments)pending).SetResult(button ?? ((ActionSheetArguments)pending).Cancel);
        }

        public void Tap(string text) => Run(() =>
        {
            if (alert != null)
            {
                var button = Find(AlertButtons(), b => b, text);
                if (button == null)
                    throw Missing("nothing to tap named '" + text + "'");
                Answer(button);
                return;
            }
            // "LABEL > TEXT": the first TEXT after the line LABEL (e.g. one widget's button among several with one glyph).
            var scope = text.Split(" > ", 2);
            var things = scope.Length == 2 ? Things().SkipWhile(t => t.Line != scope[0]) : Things();
            var thing = Find(things.Where(t => t.Tap != null), t => t.Name, scope[scope.Length - 1]);
            if (thing == null)
                throw Missing("nothing to tap named '" + text + "'");
            thing.Tap();
        });

        public void Type(string field, string text) => Run(() =>
        {
            var fields = Things().Where(t => t.Set != null).ToList();
            var thing = Find(fields, t => t.Name, field) ?? Find(fields, t => t.Caption, field);
            if (thing == null)
                throw Missing("no field named '" + field + "'");
            thing.Set(text);
        });

        // The first exact match, else the first whose name contains the text (any case).
        static T Find<T>(IEnumerable<T> items, Func<T, string> name, string text) where T : class
        {
            var list = items.ToList();
            return list.FirstOrDefault(i => name(i) == text)
                ?? list.FirstOrDefault(i => name(i) != null && name(i).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        InvalidOperationException Missing(string what)
        {
            var screen = string.Join(Environment.NewLine, AlertLines().Concat(Things().Select(t => t.Line)));
            return new InvalidOperationException(what + "; the phone shows:" + Environment.NewLine + screen + LastError());
        }

        string LastError() => ui.LastError == null ? "" : Environment.NewLine + "last app error: " + ui.LastError;

        /// <summary>The hardware back button: dismisses an alert, else goes to the top page (modal or main).</summary>
        public void Back() => Run(() =>
        {
            if (alert != null)
            {
                Answer(null);
                return;
            }
            var pages = Visible();
            if (pages.Count > 0 && !pages[0].SendBackButtonPressed())
                Console.WriteLine("[phone] back: the app goes to the background");
        });

        public string WaitFor(string text, int ms = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            while (true)
            {
                var screen = Show();
                if (screen.Contains(text))
                    return screen;
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("'" + text + "' did not show in " + ms + " ms; the phone shows:" + Environment.NewLine + screen + LastError());
                Thread.Sleep(100);
            }
        }

        /// <summary>Pulls the page down: the first view that takes a downward swipe gets it (pull to refresh).</summary>
        public void Pull() => Run(() =>
        {
            var view = Pullable((Visible().LastOrDefault() as ContentPage)?.Content);
            if (view == null)
                throw Missing("nothing to pull down");
            view.GestureRecognizers.OfType<SwipeGestureRecognizer>().First(g => g.Direction.HasFlag(SwipeDirection.Down)).SendSwiped(view, SwipeDirection.Down);
        });

        static View Pullable(Element element)
        {
            if (element is View view && view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any(g => g.Direction.HasFlag(SwipeDirection.Down)))
                return view;
            return element == null ? null : ((IElementController)element).LogicalChildren.Select(Pullable).FirstOrDefault(v => v != null);
        }

        /// <summary>The code the camera sees when the app next scans.</summary>
        public void Scan(string code) => ZXing.Mobile.MobileBarcodeScanner.NextScan = code;

        /// <summary>The picture the camera takes when the app next takes a photo.</summary>
        public void Photo(string path) => Plugin.Media.CrossMedia.NextPhoto = path;

        /// <summary>A GPS fix: the location manager reports it now and on later requests.</summary>
        public void Location(double lat, double lon) => Run(() =>
        {
            fix = new[] { lat, lon };
            Located?.Invoke(lat, lon);
        });

        internal double[] LastFix => fix;

        internal void Post(Action action) => ui.Post(_ => action(), null);

        public void Quit()
        {
            try
            {
                Run(() => App.SendSleep());
            }
            catch (InvalidOperationException) { } // the app has quit already
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            ui.Stop();
        }

        List<Thing> Things()
        {
            var things = new List<Thing>();
            var pages = Visible();
            if (pages.Count == 0)
                return things;
            things.Add(new Thing { Line = pages.Last().Title ?? "" });
            foreach (var item in pages.SelectMany(p => p.ToolbarItems))
                things.Add(Row(item.Text, () => ((IMenuItemController)item).Activate()));
            foreach (var md in pages.OfType<MasterDetailPage>().Where(p => !p.IsPresented))
                things.Add(Row(md.Master.Title ?? "Menu", () => md.IsPresented = true));
            if (pages.Last() is ContentPage content)
                Walk(content.Content, things);
            return things;
        }

        static Thing Row(string text, Action tap) => new Thing { Line = "<" + text + ">", Name = text, Tap = tap };

        static void Field(List<Thing> things, string placeholder, string text, Action<string> set)
        {
            // A label just before a field with a placeholder names it too ("Title / Type Here...").
            var label = things.LastOrDefault() is Thing last && last.Label && last.Line != placeholder ? last.Line + " / " : "";
            var name = string.IsNullOrEmpty(placeholder) ? things.LastOrDefault(t => t.Label)?.Line : label + placeholder;
            name = name ?? "";
            things.Add(new Thing { Line = "[" + name + ": " + text + "]", Name = name, Set = set, Caption = label == "" ? null : label.Substring(0, label.Length - 3) });
        }

        // A switch takes the label beside it as its name: "[x] label" replaces that label's line. A label just before it
        // names it; else the label just after it does (see Contents).
        static void Toggle(List<Thing> things, string name, bool on, Action tap)
        {
            var last = things.LastOrDefault();
            if (name == null && last != null && last.Label)
            {
                name = last.Line;
                things.Remove(last);
            }
            things.Add(new Thing { Line = (on ? "[x] " : "[ ] ") + name, Name = name, Tap = tap });
        }

        static void Walk(View view, List<Thing> things)
        {
            if (view == null || !view.IsVisible)
                return;
            var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (gesture != null)
            {
                // A tappable box that holds a field or switch (a form row), or a frame holding buttons of its own,
                // shows its controls; its fields take the box's first label as their name.
                var inner = new List<Thing>();
                Contents(view, inner);
                if (!inner.Any(t => t.Set != null || t.Line.StartsWith("[")) && !(view is Frame && inner.Any(t => t.Tap != null)))
                {
                    things.Add(Row(Texts(view), () => gesture.SendTapped(view)));
                    return;
                }
                var label = inner.FirstOrDefault(t => t.Label)?.Line;
                foreach (var field in inner.Where(t => t.Set != null && label != null))
                {
                    field.Line = "[" + label + field.Line.Substring(1 + (field.Name?.Length ?? 0));
                    field.Name = label;
                }
                things.AddRange(inner);
                return;
            }
            Contents(view, things);
        }

        static void Contents(View view, List<Thing> things)
        {
            switch (view)
            {
                case Label label:
                    var text = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrEmpty(text) && things.LastOrDefault() is Thing unnamed && unnamed.Name == null && unnamed.Line.StartsWith("["))
                    {
                        unnamed.Name = text;
                        unnamed.Line += text;
                    }
                    else if (!string.IsNullOrEmpty(text))
                        things.Add(new Thing { Line = text, Label = true });
                    break;
                case Entry entry:
                    Field(things, entry.Placeholder, entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text, t => entry.Text = t);
                    break;
                case Editor editor:
                    // A text area with neither a placeholder nor a label before it (a page that is one editor) is "Text".
                    Field(things, string.IsNullOrEmpty(editor.Placeholder) && !things.Any(t => t.Label) ? "Text" : editor.Placeholder, editor.Text, t => editor.Text = t);
                    break;
                case WebView web:
                    if (web.Source is HtmlWebViewSource html && !string.IsNullOrEmpty(html.Html))
                        things.Add(new Thing { Line = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html.Html, "<[^>]+>", " ")).Trim(), Label = true });
                    break;
                case SearchBar search:
                    Field(things, search.Placeholder, search.Text, t => { search.Text = t; ((ISearchBarController)search).OnSearchButtonPressed(); });
                    break;
                case Picker picker:
                    Field(things, picker.Title, picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "", t =>
                    {
                        if (!picker.Items.Contains(t))
                            throw new InvalidOperationException("'" + t + "' is not one of: " + string.Join(", ", picker.Items));
                        picker.SelectedIndex = picker.Items.IndexOf(t);
                    });
                    break;
                case DatePicker date:
                    Field(things, null, date.Date.ToString("yyyy-MM-dd"), t => date.Date = DateTime.Parse(t));
                    break;
                case TimePicker time:
                    Field(things, null, time.Time.ToString(@"hh\:mm"), t => time.Time = TimeSpan.Parse(t));
                    break;
                case Switch toggle:
                    Toggle(things, null, toggle.IsToggled, () => toggle.IsToggled = !toggle.IsToggled);
                    break;
                case Button button:
                    things.Add(Row(string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File : button.Text, button.SendClicked));
                    break;
                case ListView list:
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var index = i;
                        var cell = list.TemplatedItems[i];
                        AddCell(cell, () => list.NotifyRowTapped(index, cell), things);
                    }
                    break;
                case TableView table:
                    var model = ((ITableViewController)table).Model;
                    for (var s = 0; s < model.GetSectionCount(); s++)
                    {
                        var title = model.GetSectionTitle(s);
                        if (!string.IsNullOrEmpty(title))
                            things.Add(new Thing { Line = title, Label = true });
                        for (var r = 0; r < model.GetRowCount(s); r++)
                        {
                            int section = s, row = r;
                            AddCell(model.GetCell(s, r), () => model.RowSelected(section, row), things);
                        }
                    }
                    break;
                case ScrollView scroll:
                    Walk(scroll.Content, things);
                    break;
                case ContentView box:
                    Walk(box.Content, things);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        Walk(child, things);
                    break;
            }
        }

        // The label texts inside a view, joined.
        static string Texts(View view)
        {
            var inner = new List<Thing>();
            Contents(view, inner);
            return string.Join(" ", inner.Where(t => t.Label).Select(t => t.Line));
        }

        // A row of a list or table: a tappable line, unless it holds controls of its own (then they are shown).
        static void AddCell(Cell cell, Action tap, List<Thing> things)
        {
            switch (cell)
            {
                case SwitchCell toggle:
                    Toggle(things, toggle.Text, toggle.On, () => toggle.On = !toggle.On);
                    break;
                case TextCell text:
                    things.Add(Row(string.Join(" ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t))), tap));
                    break;
                case ViewCell view:
                    var inner = new List<Thing>();
                    Walk(view.View, inner);
                    if (inner.Any(t => t.Tap != null || t.Set != null))
                        things.AddRange(inner);
                    else
                        things.Add(Row(string.Join(" ", inner.Select(t => t.Line)), tap));
                    break;
            }
        }
    }
}
