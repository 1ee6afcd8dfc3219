// Stand-in for Mono.Android's Android.App: activities, the application, alert dialogs and the
// attributes that register them. Their lifecycle is run by the device (Device.cs).
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    public enum Result { Ok = -1 }

    public class Application : ContextWrapper
    {
        /// <summary>The running application, set by the device before its OnCreate.</summary>
        public static Context Context { get; internal set; }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        internal ViewGroup Content;
        internal bool Finished;

        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }
        public IWindowManager WindowManager { get; } = new DisplayWindow();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) { OnCreate(savedInstanceState); }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() { Finish(); }

        internal void PerformCreate() { OnCreate((Bundle)null); }
        internal void PerformResume() { OnResume(); }
        internal void PerformPause() { OnPause(); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        public bool RequestWindowFeature(WindowFeatures featureId) { return true; }

        public void SetContentView(int layoutResID)
        {
            SetContent(LayoutInflater.Inflate(layoutResID, null));
        }

        internal void SetContent(View view)
        {
            Content = new ViewGroup(this);
            Content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content == null ? null : Content.FindViewById<T>(id);
        }

        public void RunOnUiThread(Action action) { Device.Current.RunOnUiThread(action); }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void Finish() { Device.Current.Finish(this); }
        public void StartActivityForResult(Intent intent, int requestCode) { Device.Current.Launch(intent, this, requestCode); }

        class DisplayWindow : IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    /// <summary>An activity showing a list: the content's list view, or one of its own.</summary>
    public class ListActivity : Activity
    {
        public ListView ListView
        {
            get
            {
                if (Content == null) SetContent(new ListView { Context = this, IdName = "list" });
                return (ListView)Content.Find(v => v is ListView);
            }
        }

        public BaseAdapter ListAdapter
        {
            get { return ListView.Adapter; }
            set { ListView.Adapter = value; }
        }

        protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        internal void PerformListItemClick(ListView l, View v, int position, long id) { OnListItemClick(l, v, position, id); }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal Context Owner;
        internal string Title, Message;
        internal View View;
        internal readonly Button[] Buttons = new Button[3];
        internal readonly EventHandler<DialogClickEventArgs>[] Handlers = new EventHandler<DialogClickEventArgs>[3];

        /// <summary>A dialog with nothing to read and no button is a loading indicator.</summary>
        internal bool IsLoading { get { return Title == null && Message == null && Array.TrueForAll(Buttons, b => b == null); } }

        public void Show() { Device.Current.ShowDialog(this); }
        public void Dismiss() { Device.Current.DismissDialog(this); }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { dialog.Owner = context; }
            public Builder(Context context, int themeResId) : this(context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) { return SetTitle(Device.Current.Resources.GetString(titleId)); }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(0, text, handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(1, text, handler); }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(2, text, handler); }

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[which] = new Button { Text = text };
                dialog.Handlers[which] = handler;
                return this;
            }

            public AlertDialog Create() { return dialog; }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}
