/*
 * Launch activity that, on every resume, checks for a stored core user and opens either the start
 * screen or the user home screen with a slide animation. Because of NoHistory it is not kept on
 * the back stack after leaving. It also offers a helper that switches the resource locale and one
 * that runs an empty task with a continuation on the UI context.
 */
namespace Welradex.Droid
{
    using Android.App;
    using Android.OS;
    using Android.Widget;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Net;
    using Android.Content.Res;
    using Android.Util;
    using Java.Util;
    using Android.Support.V4.App;
    using Refractored.Controls;

    //Splash Activity will load the program.
    [Activity(Theme = "@style/MyTheme.Splash", Icon = "@mipmap/icon", NoHistory = true, MainLauncher = true)]
    public class SplashActivity : Activity
    {
        private static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        /// <summary>
        /// Static, so one value is shared across every instance for the life of the process.
        /// </summary>
        public static bool IsConnected = false;
        /// <summary>
        /// Splash activity OnCreate
        /// </summary>
        /// <param name="savedInstanceState"></param>
        /// <param name="persistentState"></param>
        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            UserCoreData ucore = new UserCoreData();
            // A null core user routes to StartActivity, and any non-null user routes to
            // UserHomeActivity.
            if (ucore.getCoreUser() == null)
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(StartActivity)));
            }
            else
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(UserHomeActivity)));
            }
            // Called right after StartActivity so the animation applies to that transition.
            OverridePendingTransition(Resource.Animation.InLeft, Resource.Animation.OutRight);
        }

        /// <summary>
        /// Runs an empty background task with a continuation on the UI context.
        /// </summary>
        public void TaskMethod()
        {
            Task tk = new Task(() =>
            {
            });
            // The continuation is attached before Start, and FromCurrentSynchronizationContext
            // needs this to run on a thread with a synchronization context, such as the UI thread.
            tk.ContinueWith((t) =>
            {
            }, TaskScheduler.FromCurrentSynchronizationContext());
            tk.Start();
        }

        /// <summary>
        /// different language support.
        /// </summary>
        /// <param name="lang"></param>
        public void setLocale(string lang)
        {
            Configuration config = Resources.Configuration;
            // For example, lang "fr" sets a French locale, and only resources loaded afterward
            // pick it up.
            config.Locale = new Locale(lang);
            DisplayMetrics metrics = Resources.DisplayMetrics;
            Resources.UpdateConfiguration(config, metrics);
        }
    }
}
