// SendPushNotifications names these namespaces in using directives and takes nothing from them.
namespace Welradex.Droid.ParseClasses.APIs { }
namespace Welradex.Droid.Class.Core { }
