/*
 * Home screen showing the locally stored driver's rating image and trip, rider and item counters,
 * with buttons to the requests, my-trips and create-trip screens. OnCreate reads the driver row
 * through DriverCoreData and calls Logout.logMeOut when that row or the Parse current user is
 * missing. It then wires the buttons, calls checkUpdates and shows the update dialog when that
 * returns true. OnResume opens StartActivity whenever ParseUser.CurrentUser is null, and the back
 * key is ignored through an empty override.
 */
using System;
using System.Runtime;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Parse;
using Android.Media;
using Refractored.Controls;
using Android.Util;
using Android.Support.V4.App;
using Com.Onesignal;
using Android.Locations;
using Android.Text.Format;

namespace Welradex.Droid
{
    [Activity(Label = "UserHomeActivity")]
    public class UserHomeActivity : Activity
    {
        
        private ImageView rating;
        private TextView tripsCounter;
        private TextView ridersCounter;
        private TextView itemsCounter;
        private Button createTips;
        private Button MyTrips;
        private Button ToRequests;
        private Button menuDropList;
        private Drivers driver = new Drivers();
        private DriverCoreData DCD = new DriverCoreData();
        private VersionController VC = new VersionController();
        private VersionsCoreData VCD = new VersionsCoreData();
        private MenuList ML = new MenuList();
        
       
        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UserHome);
            
            driver = DCD.getCoreDriver();
            
            // OnCreate does not return after this call, so later code still runs with whatever
            // driver holds. Reading a null driver's fields throws inside the try below and is
            // swallowed there.
            if(driver == null || ParseUser.CurrentUser == null)
            {
                Logout l = new Logout();
                l.logMeOut(this);
            }
            rating = FindViewById<ImageView>(Resource.Id.driverRating);
            tripsCounter = FindViewById<TextView>(Resource.Id.txtTripsCounter);
            ridersCounter = FindViewById<TextView>(Resource.Id.txtRidersCounter);
            itemsCounter = FindViewById<TextView>(Resource.Id.txtItemsCounter);
            createTips = FindViewById<Button>(Resource.Id.btnUserCustomTrip);
            MyTrips = FindViewById<Button>(Resource.Id.btnUserTrips);
            menuDropList = FindViewById<Button>(Resource.Id.btnUserMenu);
                                   
             ML.InitializeUserMenuList(this, menuDropList);
            ToRequests = FindViewById<Button>(Resource.Id.toReqBtn);

            ToRequests.Click += delegate
            {

                StartActivity(new Intent(Android.App.Application.Context, typeof(RequestsTypeActivity)));
               
            };

            MyTrips.Click += delegate
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(MyTripsTypeActivity)));
            };
            
            createTips.Click += delegate
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(createTripTypeActivity)));


            };
           
            
            bool haveUpatedes = VC.checkUpdates();
                            
             if (haveUpatedes)
             {
                 showUpdateDialog();

             }

            try
            {
                // The drawable is found by reflection on a field name built from the rating, e.g.
                // rating 4 looks up Resource.Drawable.Star4. A rating with no such field makes
                // GetField return null, and the catch then leaves the image and the counters below
                // unset.
                var rate = "Star" + driver.rating;
               var resId =  typeof(Resource.Drawable).GetField(rate).GetValue(null);
                rating.SetImageResource((int)resId);
                tripsCounter.Text = driver.tripsCounter.ToString();
                ridersCounter.Text = driver.ridersCounter.ToString();
                itemsCounter.Text = driver.itemsCounter.ToString();
            }
            catch { }

        }
        /// <summary>
        /// Empty override: pressing back does nothing on this screen.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ParseUser.CurrentUser == null)
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(StartActivity)));

            }
        }

        public void showUpdateDialog()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.Update_Available));
            alert.SetMessage(GetString(Resource.String.yourVersionIsOutdated));

            // When mustUpdate is false, a negative button lets the user dismiss the dialog;
            // otherwise only the positive button is offered.
            if (!VCD.fetchCoreVersionData().mustUpdate)
            {
            alert.SetNegativeButton(GetString(Resource.String.inAppropriateUsernameNo), (senderAlert, args) =>
            {
               
            });
        }

                // Opens versionURL in a viewer. If parsing it or starting the activity throws, a
                // fixed store page is opened instead.
                alert.SetPositiveButton(GetString(Resource.String.yes), (senderAlert, args) =>
                {
                    try
                    {
                        var uri = Android.Net.Uri.Parse(VCD.fetchCoreVersionData().versionURL);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);

                    }
                    catch(Exception ex)
                {
                    StartActivity(new Intent(Intent.ActionView,
                     Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=Welradex")));
                }

                });

            // Showing through RunOnUiThread lets this method be called from a background thread as
            // well.
            RunOnUiThread(() =>
                {
                    alert.Show();

                });
        }



    }
}
