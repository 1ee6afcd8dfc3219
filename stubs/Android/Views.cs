// Stand-in for Mono.Android's Android.Views: views, layout inflation from the app's layout files,
// the window, animations (recorded, not played) and the soft keyboard.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        /// <summary>The name the view's id has in its layout file; the device finds views by it.</summary>
        internal string IdName;
        internal ViewGroup Parent;
        internal string Background;

        public View() { }
        public View(Context context) { Context = context; }

        public Context Context { get; internal set; }
        public int Id { get; set; }
        public bool Enabled { get; set; } = true;
        public Android.OS.IBinder WindowToken { get { return null; } }

        public event EventHandler Click;

        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Find(v => v.Id == id);
        }

        internal virtual View Find(Predicate<View> match) { return match(this) ? this : null; }

        internal virtual IEnumerable<View> Children { get { yield break; } }

        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void SetBackgroundColor(Color color) { Background = color.ToString(); }
        public void SetBackgroundResource(int resid) { Background = Device.Current.Resources.Name("Drawable", resid); }
        public bool RequestFocus() { return true; }
        public void ClearFocus() { }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup() { }
        public ViewGroup(Context context) : base(context) { }

        internal override IEnumerable<View> Children { get { return children; } }

        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        internal override View Find(Predicate<View> match)
        {
            if (match(this)) return this;
            foreach (var child in children)
            {
                var found = child.Find(match);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Device.Current.Resources.Inflate(resource, context);
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }
    }

    public enum WindowFeatures { NoTitle = 1 }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View();
        public bool RequestFeature(WindowFeatures featureId) { return true; }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = 1080;
            outMetrics.HeightPixels = 1920;
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int Order { get; }
    }
}

namespace Android.Views.Animations
{
    using Android.Content;

    public enum Dimension { RelativeToParent = 2 }

    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public int RepeatCount { get; set; }
        public void Start() { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) { return new Animation(); }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Forced = 2 }
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager : Java.Lang.Object
    {
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { return true; }
    }
}
