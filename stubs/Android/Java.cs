// Stand-in for Mono.Android's Java interop types that the app names (Java.Lang, Java.Util) and
// the namespaces it names in using directives without taking anything from them.
using System;

namespace Java.Lang
{
    /// <summary>Base of every Android object the app touches.</summary>
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { }
    }
}

// A referenced assembly names a namespace only through a type in it, so each holds a marker.
namespace Java.IO { internal static class NamespaceMarker { } }
namespace Java.Net { internal static class NamespaceMarker { } }
namespace Android.Support.Design.Widget { internal static class NamespaceMarker { } }
namespace Android.Support.V7.App { internal static class NamespaceMarker { } }
namespace Android.Support.V4.App { internal static class NamespaceMarker { } }
namespace Android.Locations { internal static class NamespaceMarker { } }
namespace Android.Media { internal static class NamespaceMarker { } }
namespace Android.Text.Format { internal static class NamespaceMarker { } }
