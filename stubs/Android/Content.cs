// Stand-in for Mono.Android's Android.Content: contexts, intents and the content resolver, as
// far as the app calls them. Starting an activity goes to the device (Device.cs).
using System;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        public virtual void StartActivity(Intent intent)
        {
            Device.Current.Launch(intent, null, 0);
        }

        public string GetString(int resId)
        {
            return Device.Current.Resources.GetString(resId);
        }

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public Java.Lang.Object GetSystemService(string name)
        {
            return name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : null;
        }
    }

    public class ContextWrapper : Context { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";

        internal Type Component;
        internal Intent Target;

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; set; }
        public string Package { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent PutExtras(Bundle extras)
        {
            Extras = Extras ?? new Bundle();
            foreach (var pair in extras.Values) Extras.Values[pair.Key] = pair.Value;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent { Action = ActionChooser, Target = target };
        }

        public override string ToString()
        {
            if (Target != null) return Action + " of " + Target;
            return Action + (Data != null ? " " + Data : "") + (Package != null ? " (" + Package + ")" : "");
        }
    }

    public class DialogClickEventArgs : EventArgs { }

    /// <summary>Answers queries on a picked file: its one column is the file's path.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return new FileCursor(uri.Path);
        }

        class FileCursor : Android.Database.ICursor
        {
            readonly string path;
            public FileCursor(string path) { this.path = path; }
            public bool MoveToFirst() { return true; }
            public int GetColumnIndex(string columnName) { return columnName == "_data" ? 0 : -1; }
            public string GetString(int columnIndex) { return columnIndex == 0 ? path : null; }
            public void Close() { }
        }
    }
}
