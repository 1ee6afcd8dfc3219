// Stand-in for Mono.Android's Android.Widget (and the framework's Android.Resource): the views,
// adapters, toasts and popup menus the app uses. Views keep their state; the device shows it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }

    public enum InputTypes { TextVariationPassword = 128 }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView() { }
        public TextView(Context context) : base(context) { }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs());
            }
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public void SetText(int resid) { Text = Device.Current.Resources.GetString(resid); }
        public void SetSingleLine(bool singleLine) { }
        public void SetRawInputType(Android.Text.InputTypes type) { }
    }

    public class EditText : TextView
    {
        public EditText() { }
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView { }

    public class CompoundButton : Button
    {
        bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public bool IsChecked { get; }
            internal CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
        }
    }

    public class Switch : CompoundButton { }

    public class ImageView : View
    {
        /// <summary>What the view shows: a drawable's name, a bitmap or an address.</summary>
        internal string Image = "";

        public ImageView() { }
        public ImageView(Context context) : base(context) { }

        public void SetImageResource(int resId) { Image = "drawable " + Device.Current.Resources.Name("Drawable", resId); }
        public void SetImageBitmap(Bitmap bm) { Image = bm == null ? "" : bm.ToString(); }
        public void SetImageURI(Android.Net.Uri uri) { Image = uri.ToString(); }
    }

    public class LinearLayout : ViewGroup { }

    public class ScrollView : ViewGroup { }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; }
            internal ItemClickEventArgs(int position) { Position = position; }
        }
    }

    public class ListView : AdapterView
    {
        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>Raises ItemClick; false when nothing listens to it.</summary>
        internal bool PerformItemClick(int position)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(position));
            return true;
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
    }

    /// <summary>Shows each item's text in a row of the framework's simple_list_item_1.</summary>
    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly Context context;
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            this.objects = objects;
        }

        public override int Count { get { return objects.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(context) { IdName = "text1" };
            view.Text = objects[position].ToString();
            return view;
        }

        public override Java.Lang.Object GetItem(int position) { return null; }
        public override long GetItemId(int position) { return position; }
    }

    public enum ToastLength { Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }

        public void Show() { Device.Current.Record("toast: " + text); }
    }

    public class PopupMenu : Java.Lang.Object
    {
        internal readonly Context Context;
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public PopupMenu(Context context, View anchor) { Context = context; }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes) { Items.AddRange(Device.Current.Resources.Menu(menuRes)); }

        public void Show() { Device.Current.OpenMenu(this); }

        internal void PerformClick(MenuItem item) { MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item)); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; }
            internal MenuItemClickEventArgs(IMenuItem item) { Item = item; }
        }

        internal class MenuItem : IMenuItem
        {
            public int ItemId { get; set; }
            public int Order { get; set; }
            public string Title;
        }
    }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        public string Url { get; private set; }
        public void LoadUrl(string url) { Url = url; }
    }
}

namespace Android.Gms.Ads
{
    /// <summary>Google Mobile Ads' banner: a plain stand-in that records the ad request.</summary>
    public class AdView : View
    {
        internal AdRequest Request;
        public bool IsLoading { get { return false; } }
        public void LoadAd(AdRequest request) { Request = request; }
    }

    public class AdRequest : Java.Lang.Object
    {
        internal readonly List<string> TestDevices = new List<string>();

        public class Builder : Java.Lang.Object
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() { return request; }
        }
    }
}

namespace Refractored.Controls
{
    /// <summary>Refractored's round image view: an image view with a border.</summary>
    public class CircleImageView : Android.Widget.ImageView
    {
        public int BorderWidth { get; set; }
        public int BorderColor { get; set; }
    }
}
