using Android.Content;
using Parse;

namespace Welradex.Droid
{
    public class Logout
    {
        /// <summary>
        /// Signs the user out of Parse, forgets the stored user and driver and opens the guest home.
        /// </summary>
        public void logMeOut(Context context)
        {
            ParseUser.LogOut();
            new UserCoreData().deleteCoreUser();
            new DriverCoreData().deleteCoreDriver();
            context.StartActivity(new Intent(context, typeof(StartActivity)));
        }
    }
}
