// The device of the Android stand-in: boots the app on a UI thread of its own, runs activities,
// dialogs and menus, reads the app's resources, and takes a user's steps (start, type, click,
// pick, check, menu, dialog, back, result, screen), answering each with the screen it leaves.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android
{
    public class Device
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(200), Patience = TimeSpan.FromSeconds(30);

        public static Device Current { get; private set; }

        internal readonly ResourceTable Resources;
        readonly Assembly app;
        readonly Thread thread;
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        TimeSpan lastWork;
        bool running;

        readonly List<Activity> stack = new List<Activity>();
        readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        readonly List<string> records = new List<string>();
        PopupMenu menu;
        Activity picker;
        int pickRequest;

        Device(Assembly app)
        {
            this.app = app;
            Resources = new ResourceTable(app);
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>Creates the app's [Application] class, runs its OnCreate, then opens the launcher.</summary>
        public static Device Boot(Assembly app)
        {
            var device = Current = new Device(app);
            device.Run(() =>
            {
                Type appType = app.GetTypes().First(t => t.IsDefined(typeof(ApplicationAttribute)));
                var application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Application.Context = application;
                application.OnCreate();
                Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                device.Open(new Intent(application, launcher));
            });
            return device;
        }

        // ---------------------------------------------------------------- UI thread

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            while (true)
            {
                Action work;
                lock (gate)
                {
                    while (queue.Count == 0) Monitor.Wait(gate);
                    work = queue.Dequeue();
                    running = true;
                }
                try { work(); }
                catch (Exception e) { Record("crash: " + e.GetType().Name + ": " + e.Message); }
                lock (gate)
                {
                    running = false;
                    lastWork = clock.Elapsed;
                }
            }
        }

        internal void Post(Action work)
        {
            lock (gate)
            {
                queue.Enqueue(work);
                lastWork = clock.Elapsed;
                Monitor.PulseAll(gate);
            }
        }

        internal void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == thread) action();
            else Post(action);
        }

        /// <summary>Runs a step on the UI thread, then waits until the app is idle.</summary>
        void Run(Action step)
        {
            Post(step);
            var start = clock.Elapsed;
            while (clock.Elapsed - start < Patience)
            {
                lock (gate)
                {
                    if (queue.Count == 0 && !running && clock.Elapsed - lastWork >= Quiet
                        && !dialogs.Any(d => d.IsLoading && stack.Contains(d.Owner)))
                        return;
                }
                Thread.Sleep(10);
            }
        }

        T OnUiThread<T>(Func<T> func)
        {
            T result = default(T);
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = func(); } finally { done.Set(); } });
                done.Wait();
            }
            return result;
        }

        class UiContext : SynchronizationContext
        {
            readonly Device device;
            public UiContext(Device device) { this.device = device; }
            public override void Post(SendOrPostCallback d, object state) { device.Post(() => d(state)); }
            public override void Send(SendOrPostCallback d, object state) { device.OnUiThread(() => { d(state); return 0; }); }
            public override SynchronizationContext CreateCopy() { return this; }
        }

        // ---------------------------------------------------------------- activities, dialogs, menus

        Activity Top { get { lock (gate) return stack.LastOrDefault(); } }

        internal void Record(string line)
        {
            lock (gate) records.Add(line);
        }

        /// <summary>Starts an activity after the current UI work, or hands an intent to another app.</summary>
        internal void Launch(Intent intent, Activity from, int requestCode)
        {
            if (intent.Component != null)
            {
                Post(() => Open(intent));
                return;
            }
            Record("sent to another app: " + intent);
            if (from != null && intent.Action == Intent.ActionPick)
            {
                picker = from;
                pickRequest = requestCode;
            }
        }

        void Open(Intent intent)
        {
            Activity below = Top;
            if (below != null)
            {
                below.PerformPause();
                if (below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Remove(below);
            }
            menu = null;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            lock (gate) stack.Add(activity);
            activity.PerformCreate();
            if (!activity.Finished) activity.PerformResume();
        }

        void Remove(Activity activity)
        {
            lock (gate)
            {
                stack.Remove(activity);
                dialogs.RemoveAll(d => d.Owner == activity);
            }
            activity.Finished = true;
        }

        internal void Finish(Activity activity)
        {
            RunOnUiThread(() =>
            {
                if (activity.Finished) return;
                bool wasTop = activity == Top;
                Remove(activity);
                if (wasTop && Top != null)
                {
                    menu = null;
                    Top.PerformResume();
                }
            });
        }

        internal void ShowDialog(AlertDialog dialog)
        {
            RunOnUiThread(() => { lock (gate) if (!dialogs.Contains(dialog)) dialogs.Add(dialog); });
        }

        internal void DismissDialog(AlertDialog dialog)
        {
            lock (gate) dialogs.Remove(dialog);
        }

        internal void OpenMenu(PopupMenu popup) { menu = popup; }

        List<AlertDialog> TopDialogs()
        {
            lock (gate) return dialogs.Where(d => d.Owner == Top).ToList();
        }

        // ---------------------------------------------------------------- steps

        /// <summary>Reads one step of the command language and answers with the screen.</summary>
        public string Step(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Screen();
            string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "start": return Start(arg);
                case "type": return Type(arg, rest);
                case "click": return Click(arg);
                case "pick": return int.TryParse(rest, out int row) ? Pick(arg, row) : "pick needs a row number\n";
                case "check": return Check(arg, rest == "on");
                case "menu": return int.TryParse(arg, out int order) ? Menu(order) : "menu needs an order number\n";
                case "dialog": return Dialog(arg);
                case "back": return Back();
                case "result": return Result(line.Trim().Substring(6).Trim());
                case "screen": return Screen();
                default: return "unknown step: " + words[0] + "\n";
            }
        }

        public string Start(string activityName)
        {
            Type type = app.GetTypes().FirstOrDefault(t => t.Name == activityName && typeof(Activity).IsAssignableFrom(t));
            if (type == null) return "no activity " + activityName + "\n";
            return Act(() => Open(new Intent(Application.Context, type)));
        }

        public string Type(string id, string text)
        {
            return OnView<TextView>(id, view => view.Text = text);
        }

        public string Click(string id)
        {
            return OnView<View>(id, view => view.PerformClick());
        }

        public string Check(string id, bool on)
        {
            return OnView<CompoundButton>(id, view => view.Checked = on);
        }

        /// <summary>Taps a row of a list; "list" names a list activity's own list.</summary>
        public string Pick(string id, int row)
        {
            return OnView<ListView>(id, list =>
            {
                if (list.Adapter == null || row < 0 || row >= list.Adapter.Count) throw new StepError("list " + id + " has no row " + row);
                View view = list.Adapter.GetView(row, null, list);
                long rowId = list.Adapter.GetItemId(row);
                if (!list.PerformItemClick(row) && Top is ListActivity own && own.ListView == list)
                    own.PerformListItemClick(list, view, row, rowId);
            });
        }

        public string Menu(int order)
        {
            return Act(() =>
            {
                var item = menu?.Items.FirstOrDefault(i => i.Order == order) ?? throw new StepError("no menu item " + order + " is open");
                var popup = menu;
                menu = null;
                popup.PerformClick(item);
            });
        }

        /// <summary>Presses a button of the top dialog: positive, negative or neutral.</summary>
        public string Dialog(string button)
        {
            int which = Array.IndexOf(new[] { "positive", "negative", "neutral" }, button);
            return Act(() =>
            {
                var dialog = TopDialogs().LastOrDefault(d => which >= 0 && d.Buttons[which] != null) ?? throw new StepError("no dialog has a " + button + " button");
                DismissDialog(dialog);
                dialog.Handlers[which]?.Invoke(dialog, new DialogClickEventArgs());
            });
        }

        public string Back()
        {
            return Act(() =>
            {
                if (menu != null) { menu = null; return; }
                var dialog = TopDialogs().LastOrDefault();
                if (dialog != null) DismissDialog(dialog);
                else Top?.OnBackPressed();
            });
        }

        /// <summary>Answers the waiting image pick with a file.</summary>
        public string Result(string file)
        {
            return Act(() =>
            {
                if (picker == null) throw new StepError("no image pick is waiting");
                if (!File.Exists(file)) throw new StepError("no file " + file);
                var activity = picker;
                picker = null;
                activity.PerformActivityResult(pickRequest, Android.App.Result.Ok, new Intent { Data = Android.Net.Uri.Parse("file://" + Path.GetFullPath(file)) });
            });
        }

        public string Screen()
        {
            Run(() => { });
            return OnUiThread(Render);
        }

        class StepError : Exception
        {
            public StepError(string message) : base(message) { }
        }

        string Act(Action step)
        {
            string refused = null;
            Run(() =>
            {
                try { step(); }
                catch (StepError e) { refused = e.Message; }
            });
            return refused != null ? refused + "\n" : OnUiThread(Render);
        }

        string OnView<T>(string id, Action<T> act) where T : View
        {
            return Act(() =>
            {
                View view = id == "list" && Top is ListActivity own ? own.ListView : FindView(id);
                if (view == null) throw new StepError("no view " + id + (TopDialogs().Any() ? " in the open dialog" : " on the screen"));
                if (!(view is T typed)) throw new StepError(id + " is a " + view.GetType().Name);
                if (!view.Enabled) throw new StepError(id + " is disabled");
                act(typed);
            });
        }

        /// <summary>An open dialog is modal: only its own views can be reached.</summary>
        View FindView(string id)
        {
            var dialog = TopDialogs().LastOrDefault();
            if (dialog != null) return dialog.View?.Find(v => v.IdName == id);
            return Top?.Content?.Find(v => v.IdName == id);
        }

        // ---------------------------------------------------------------- the screen

        string Render()
        {
            var text = new StringBuilder();
            Activity top = Top;
            if (top == null) text.AppendLine("(no activity: the app is closed)");
            else
            {
                text.AppendLine("== " + top.GetType().Name);
                if (top.Content != null) RenderViews(top.Content, "  ", text);
                foreach (var dialog in TopDialogs())
                {
                    if (dialog.IsLoading) { text.AppendLine("  dialog: (loading)"); continue; }
                    text.Append("  dialog:");
                    if (dialog.Title != null) text.Append(" [" + dialog.Title + "]");
                    if (dialog.Message != null) text.Append(" " + Quote(dialog.Message));
                    string[] kinds = { "positive", "negative", "neutral" };
                    for (int i = 0; i < 3; i++)
                        if (dialog.Buttons[i] != null) text.Append(" (" + kinds[i] + ": " + dialog.Buttons[i].Text + ")");
                    text.AppendLine();
                    if (dialog.View != null) RenderViews(dialog.View, "    ", text);
                }
                if (menu != null)
                    text.AppendLine("  menu: " + string.Join(", ", menu.Items.Select(i => i.Order + " " + i.Title)));
            }
            lock (gate)
            {
                foreach (var line in records) text.AppendLine(line);
                records.Clear();
            }
            return text.ToString();
        }

        void RenderViews(View root, string indent, StringBuilder text)
        {
            foreach (View view in Walk(root).Where(v => v.IdName != null))
            {
                text.AppendLine(indent + Describe(view));
                if (view is ListView list && list.Adapter != null)
                {
                    for (int i = 0; i < list.Adapter.Count; i++)
                    {
                        string row;
                        try
                        {
                            View rowView = list.Adapter.GetView(i, null, list);
                            row = string.Join(" | ", Walk(rowView).Where(v => v.IdName != null).Select(Describe));
                        }
                        catch (Exception e) { row = "crash: " + e.GetType().Name + ": " + e.Message; }
                        text.AppendLine(indent + "  " + i + ": " + row);
                    }
                }
            }
        }

        static IEnumerable<View> Walk(View view)
        {
            yield return view;
            foreach (var child in view.Children)
                foreach (var v in Walk(child)) yield return v;
        }

        static string Describe(View view)
        {
            string said = view.GetType().Name + " " + view.IdName;
            switch (view)
            {
                case CompoundButton box: said += " " + Quote(box.Text) + (box.Checked ? " on" : " off"); break;
                case TextView label: said += " " + Quote(label.Text); break;
                case ImageView image: said += image.Image != "" ? " (" + image.Image + ")" : ""; break;
                case ListView list: said += " (" + (list.Adapter?.Count ?? 0) + " rows)"; break;
                case Android.Webkit.WebView web: said += " " + (web.Url ?? "(blank)"); break;
                case Android.Gms.Ads.AdView ad: said += ad.Request != null ? " (ad requested)" : ""; break;
            }
            if (view.Background != null) said += " [" + view.Background + "]";
            return said + (view.Enabled ? "" : " (disabled)");
        }

        static string Quote(string text)
        {
            return "\"" + text.Replace("\n", "\\n") + "\"";
        }
    }

    /// <summary>The app's resources: its Resource class for ids, and the files under Resources/.</summary>
    internal class ResourceTable
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> viewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsGenericType).ToDictionary(t => t.Name);

        readonly Type resource;
        readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Dictionary<string, string> strings;

        public ResourceTable(Assembly app)
        {
            resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
        }

        FieldInfo[] Fields(string kind) { return resource.GetNestedType(kind).GetFields(BindingFlags.Public | BindingFlags.Static); }

        public string Name(string kind, int id)
        {
            return Fields(kind).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? throw new InvalidOperationException("no " + kind + " resource " + id);
        }

        int Id(string kind, string name)
        {
            return (int)(resource.GetNestedType(kind).GetField(name)?.GetValue(null) ?? throw new InvalidOperationException("no " + kind + " resource " + name));
        }

        public string GetString(int id)
        {
            if (strings == null)
            {
                strings = XDocument.Load(Path.Combine(folder, "values", "Strings.xml")).Root.Elements("string")
                    .ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n"));
            }
            return strings[Name("String", id)];
        }

        string Text(string value)
        {
            return value.StartsWith("@string/") ? GetString(Id("String", value.Substring(8))) : value;
        }

        public View Inflate(int layoutId, Context context)
        {
            return Build(XDocument.Load(Path.Combine(folder, "layout", Name("Layout", layoutId) + ".xml")).Root, context);
        }

        View Build(XElement element, Context context)
        {
            string kind = element.Name.LocalName.Split('.').Last();
            Type type = viewTypes.TryGetValue(kind, out var known) ? known : element.HasElements ? typeof(ViewGroup) : typeof(View);
            var view = (View)Activator.CreateInstance(type);
            view.Context = context;
            string id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = Id("Id", view.IdName);
            }
            string text = (string)element.Attribute(android + "text");
            if (text != null && view is TextView label) label.Text = Text(text);
            string src = (string)element.Attribute(android + "src");
            if (src != null && view is ImageView image) image.Image = "drawable " + src.Substring(src.IndexOf('/') + 1);
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Build(child, context));
            return view;
        }

        public IEnumerable<PopupMenu.MenuItem> Menu(int menuId)
        {
            return XDocument.Load(Path.Combine(folder, "menu", Name("Menu", menuId) + ".xml")).Root.Elements("item").Select(e =>
            {
                string id = (string)e.Attribute(android + "id");
                return new PopupMenu.MenuItem
                {
                    ItemId = id == null ? 0 : Id("Id", id.Substring(id.IndexOf('/') + 1)),
                    Order = (int?)e.Attribute(android + "orderInCategory") ?? 0,
                    Title = Text((string)e.Attribute(android + "title") ?? "")
                };
            }).ToList();
        }
    }
}
