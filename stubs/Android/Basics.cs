// Stand-in for the small value and helper types of Mono.Android that the app uses: bundles, URIs,
// colours, bitmaps, metrics, the media store's image pick and its cursor, runtime attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void PutString(string key, string value) { Values[key] = value; }
        public void PutInt(string key, int value) { Values[key] = value; }
        public string GetString(string key) { return Values.TryGetValue(key, out var v) ? v as string : null; }
        public int GetInt(string key) { return Values.TryGetValue(key, out var v) && v is int i ? i : 0; }
    }

    public class PersistableBundle : Bundle { }

    public interface IBinder { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public string Path { get { return text.StartsWith("file://") ? text.Substring(7) : text; } }
        public override string ToString() { return text; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }
        public static Color Rgb(int red, int green, int blue) { return new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue); }
        public static Color ParseColor(string colorString)
        {
            uint v = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            return new Color(unchecked((int)(colorString.Length == 7 ? v | 0xFF000000 : v)));
        }
        public static Color Transparent { get { return new Color(0); } }
        public static Color Gray { get { return new Color(unchecked((int)0xFF888888)); } }
        public static explicit operator int(Color color) { return color.argb; }
        public override string ToString() { return "#" + argb.ToString("x8"); }
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; }
        public int Height { get; }
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public override string ToString() { return "bitmap " + Width + "x" + Height; }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes PNG, JPEG and GIF data; anything else gives null, as on Android.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var b = new ReadOnlySpan<byte>(data, offset, length);
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new Bitmap(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                return new Bitmap(b[6] | b[7] << 8, b[8] | b[9] << 8);
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                for (int i = 2; i + 8 < b.Length; i++)
                    if (b[i] == 0xFF && (b[i + 1] == 0xC0 || b[i + 1] == 0xC2))
                        return new Bitmap(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                return new Bitmap(0, 0);
            }
            return null;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }
}

namespace Android.Content.PM
{
    public class ApplicationInfo : Java.Lang.Object { }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920 };
        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) { }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    using Android.Content;
    using Android.Graphics;

    public static class MediaStore
    {
        public static class Images
        {
            public static class ImageColumns { public const string Data = "_data"; }

            public static class Media
            {
                public static class InterfaceConsts { public const string Data = "_data"; }

                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    byte[] data = File.ReadAllBytes(url.Path);
                    return BitmapFactory.DecodeByteArray(data, 0, data.Length);
                }
            }
        }
    }
}
