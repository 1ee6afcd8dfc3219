/*
 * Searches custom trips for the type and city held in the static typeId and city fields, and lists
 * each trip with its driver. A background task loads the trips, gathers their driver IDs, and
 * fetches and orders those drivers. A UI-thread continuation then either binds
 * CustomSearchListAdapter or, when there are no results, shows a toast and returns to
 * CustomSearchPageActivity. Tapping a row passes the trip and its driver to
 * CustomTripDetailsActivity through that activity's static fields. Both the adapter and the tap
 * handler match driver objectId to the trip's driverId, so driver order does not decide which
 * driver is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Util;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views.Animations;
using Android.Views;


namespace Welradex.Droid
{
    [Activity(Label = "SearchResultList")]
    public class CustomSearchListActivity : Activity
    {
        LoadingView LV = new LoadingView();        

        CustomTrips trip = new CustomTrips();
        Driver driver = new Driver();

        List<string> driversIDs = new List<string>();
        List<Driver> driversList = new List<Driver>();
        List<CustomTrips> tripsList = new List<CustomTrips>();

        Button menuDropList;

        ListView resultList;
        MenuList ML = new MenuList();
        List<Driver> orderedDrivers;

        /// <summary>
        /// CustomSearchPageActivity copies its city and searchType into these before starting this
        /// activity; only city.number is used as the search key.
        /// </summary>
        public static Stations city = new Stations();
        public static int typeId = 0;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.CustomSearchList);

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);

            ML.InitializeGuestMenuList(this, menuDropList);

            resultList = FindViewById<ListView>(Resource.Id.ListSearchResult);

            // The handler is attached before any adapter exists; taps only arrive once the
            // continuation has set one.
            resultList.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(SearchResultSelected);

            LV.showLoading(this);

            //Working on a Background Thread
            Task task = new Task(() =>
            {
                // Runs off the UI thread. The three calls run in this order because each needs the
                // previous result.
                tripsList = trip.getTripBy_TypeId(typeId, city.number);

                foreach (var single_trip in tripsList)
                {
                    driversIDs.Add(single_trip.driverId);
                }

                driversList = driver.getDriversByIds(driversIDs);

                //ترتيب السائقين حسب الدوام
                orderedDrivers = driver.orderCustomTripDrivers(driversList, tripsList);
                driversList = orderedDrivers;
            });

            // ContinueWith without options also runs when the task faulted. In that case tripsList
            // keeps whatever it last held, and an empty list takes the no-result branch.
            task.ContinueWith(t =>
            {
                if (tripsList.Count > 0)
                {
                    resultList.Adapter = new CustomSearchListAdapter(this, tripsList, orderedDrivers);
                }else if (tripsList.Count <= 0)
                {
                    Toast.MakeText(this, GetString(Resource.String.noSearchResult), ToastLength.Long).Show();
                    // Starts a new search page instead of finishing this one.
                    StartActivity(new Intent(Android.App.Application.Context, typeof(CustomSearchPageActivity)));

                }

                LV.HideLoading();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }

        private void SearchResultSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {
                //Retrieve the selected Trip
                CustomTrips SelectedTrip = tripsList[e.Position];

                //Retrieve the trip's driver information
                Driver trip_driver = driversList.Where(x => x.objectId == SelectedTrip.driverId).First();

                // First above throws InvalidOperationException if no loaded driver has the trip's
                // driverId. Otherwise the trip and driver are handed over through static fields
                // that CustomTripDetailsActivity reads in its OnCreate.
                CustomTripDetailsActivity.c_Trip = SelectedTrip;
                CustomTripDetailsActivity.driver = trip_driver;

                var intent = new Intent(this, typeof(CustomTripDetailsActivity));
                StartActivity(intent);
                // Must come right after StartActivity to replace the default transition with the
                // InLeft and OutRight animations.
                OverridePendingTransition(Resource.Animation.InLeft, Resource.Animation.OutRight);
            }
            else { 
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            Task task = new Task(() =>
            {
            });

            task.ContinueWith(t =>
            {
                Task.Delay(1000);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }
    }

    /// <summary>
    /// Unlike AirportSearchResultListAdapter, rows look up their driver by ID, so the drivers list
    /// does not need to line up with trips.
    /// </summary>
    public class CustomSearchListAdapter : BaseAdapter
    {
        public List<CustomTrips> trips;
        public List<Driver> drivers;

        Activity activity;

        public CustomSearchListAdapter(Activity activity, List<CustomTrips> resultTrips, List<Driver> drivers)
        {
            this.activity = activity;
            this.trips = resultTrips;
            this.drivers = drivers;
        }

        public override int Count { get { return trips.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ??
                        activity.LayoutInflater.Inflate(
                            Resource.Layout.CustomSearchListItem, parent, false);

            // Any failure while binding, such as no driver with the trip's ID or a rating with no
            // Star drawable, is written to the console. The row is still returned, possibly
            // showing recycled or empty values.
            try
            {
                TextView searchResulltName = view.FindViewById<TextView>(Resource.Id.SearchResulltName);
                TextView searchResulltModel = view.FindViewById<TextView>(Resource.Id.SearchResulltModel);
                TextView searchResulltsPrice = view.FindViewById<TextView>(Resource.Id.SearchResulltsPrice);
                ImageView searchResulltDriverImage = view.FindViewById<ImageView>(Resource.Id.driver_image);

                var thisTrip = trips[position];

                var driver = drivers.Where(x => x.objectId == thisTrip.driverId).First();

                searchResulltName.Text = driver.fullName;

                searchResulltModel.Text = thisTrip.car;

                //Rating
                string imageName = "Star" + driver.rating.ToString();
                int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);
            
                searchResulltDriverImage.SetImageResource(resId);

                // Slides the row in from 300 pixels to the left over 300 ms every time it is
                // bound.
                Animation animation = new TranslateAnimation(-300, 0, 0, 0);
                animation.Duration = 300;
                animation.Start();
                view.StartAnimation(animation);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return trips[position].id;
        }

    }

}
