using System;

using Android.App;
using Android.Runtime;

namespace Welradex.Droid
{
    /// <summary>
    /// Created before the first screen; starts Parse for the whole app.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            new ParseInit();
        }
    }
}
