// Stand-in for the OneSignal SDK's Com.OneSignal.OneSignal (Xamarin binding): the members the app
// calls. Tags are kept on the device, as the SDK keeps them until it syncs with OneSignal.
using System.Collections.Generic;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

        /// <summary>The tags sent from this device, by key.</summary>
        public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

        /// <summary>Set once the app has asked for the device's location.</summary>
        public static bool LocationPrompted;

        public static void SendTag(string key, string value)
        {
            lock (Tags) Tags[key] = value;
        }

        public static void PromptLocation()
        {
            LocationPrompted = true;
        }
    }
}

// The app names this namespace in a using directive and takes nothing from it; a referenced
// assembly names a namespace only through a type in it.
namespace Com.Onesignal { internal static class NamespaceMarker { } }
