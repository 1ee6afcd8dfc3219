/*
 * Shows the driver and description for the custom trip held in the static c_Trip and driver
 * fields, which CustomSearchListActivity sets before starting this activity. It also lets the user
 * call or message that driver. Both actions build a URI from the driver's mobile with +966 in
 * front, while the screen shows the same number with a leading 0.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "Activity")]
    public class CustomTripDetailsActivity : Activity
    {
        public static CustomTrips c_Trip = new CustomTrips();
        public static Driver driver = new Driver();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here

            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CustomTripDetails);

            TextView Dtl_Name = FindViewById<TextView>(Resource.Id.CD_Name);
            TextView Dtl_CarType = FindViewById<TextView>(Resource.Id.CD_CarType);
            TextView Dtl_MobileNumber = FindViewById<TextView>(Resource.Id.CD_Mobile);
            TextView Dtl_Description = FindViewById<TextView>(Resource.Id.CD_Description);
            ImageView Dtl_rating = FindViewById<ImageView>(Resource.Id.CD_Rating);
            Button CallDriverBtn = FindViewById<Button>(Resource.Id.CD_CallDriver);
            Button ChatBtn = FindViewById<Button>(Resource.Id.CD_Email);

            CallDriverBtn.Click += delegate {
                CallDriver();
            };

            ChatBtn.Click += delegate {
                ChatDriver();
            };

            setRatingImage(Dtl_rating);

            Dtl_Name.Text = driver.fullName;

            Dtl_CarType.Text = driver.carType;

            Dtl_MobileNumber.Text = "0" + driver.mobile.ToString();

            Dtl_Description.Text = c_Trip.tripDescription;
            // Disabling the view leaves the description as read-only text.
            Dtl_Description.Enabled = false;


        }

        /// <summary>
        /// Static because it reads only the static driver. The drawable name is Star plus the
        /// rating; for example, rating 5 looks up Star5, and a missing field makes this throw.
        /// </summary>
        static void setRatingImage(ImageView Dtl_rating)
        {
            string imageName = "Star" + driver.rating.ToString();
            int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);

            Dtl_rating.SetImageResource(resId);
        }

        void CallDriver()
        {
            try
            {
                var uri = Android.Net.Uri.Parse("tel:+966" + driver.mobile);

                // ActionView on a tel: URI opens the dialer with the number filled in, without
                // placing the call. A failure to start it is only written to the console.
                var intent = new Intent(Intent.ActionView, uri);

                StartActivity(intent);
            }
            catch(Exception e){
                Console.Write(e.Message);
            }

        }

        void ChatDriver()
        {
            try
            {
                var uri = Android.Net.Uri.Parse("smsto:+966" + driver.mobile);

                var intent = new Intent(Intent.ActionSendto,uri);

                // SetPackage restricts the SendTo intent to the one app named, and the chooser is
                // shown with an empty title.
                intent.SetPackage("com.whatsapp");
                StartActivity(Intent.CreateChooser(intent, ""));
            }
            catch (Exception ex)
            {
                Console.WriteLine (ex.Message);
            }

        }
    }
}
