/*
 * Shows the scheduled trips for the airport in the static airport field, each beside its driver.
 * OnCreate shows a loading view and starts a background task. The task loads the trips for
 * airport.number, gathers their driver IDs, fetches those drivers and orders them against the
 * trips. A continuation on the UI thread then binds both lists to AirportSearchResultListAdapter
 * and hides the loader. When there are no trips, the task also sends a notice email, shows a toast
 * and starts AirportSearchActivity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Parse;
using System.Threading.Tasks;

namespace Welradex.Droid
{
    [Activity(Label = "AirportSearchResultActivity")]
    public class AirportSearchResultActivity : Activity
    {
        AirportTrip trip = new AirportTrip();
        Driver driver = new Driver();

        List<string> driversIDs = new List<string>();
        List<Driver> driversList = new List<Driver>();
        List<AirportTrip> tripsList = new List<AirportTrip>();
        List<Driver> orderedDrivers;

        ListView resultList;

        /// <summary>
        /// Must be set before this activity starts; OnCreate and sendNoAirportTripsEmail both read
        /// its number.
        /// </summary>
        public static Stations airport;
        MenuList ML = new MenuList();
        LoadingView LV = new LoadingView();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            // RequestWindowFeature has to run before SetContentView, which is why the title bar is
            // removed first.
            SetContentView(Resource.Layout.SearchResultList);
            resultList = FindViewById<ListView>(Resource.Id.ListSearchResult);

            Button menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);

            //Setting Menu Array
            ML.InitializeMenuList(this, menuDropList);

            LV.showLoading(this);

            // The task is created without starting; task.Start below runs it after the
            // continuation is attached. Its body runs off the UI thread, so the toast inside it
            // goes through RunOnUiThread.
            Task task = new Task(() =>
            {
                tripsList = trip.getAirportTripsForAirport(airport.number);

                if (tripsList.Count == 0)
                {
                    sendNoAirportTripsEmail();
                    RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.noTripForStation), ToastLength.Long).Show());

                    var intent = new Intent(this, typeof(AirportSearchActivity));
                    StartActivity(intent);
                }

                foreach (var single_trip in tripsList)
                {
                    driversIDs.Add(single_trip.driverId);
                }

                driversList = driver.getDriversByIds(driversIDs);



                //ترتيب السائقين حسب الدوام
                orderedDrivers = driver.orderAirportDrivers(driversList, tripsList);
                driversList = orderedDrivers;
            });

            // FromCurrentSynchronizationContext captures the UI thread's context here in OnCreate,
            // so the adapter is set and the loader hidden on the UI thread once the task ends.
            task.ContinueWith(t =>
            {
                resultList.Adapter = new AirportSearchResultListAdapter(this, tripsList, orderedDrivers);

                LV.HideLoading();
                
            }, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();

        }

        //Send email with the no scheduled trips to the company's admins
        void sendNoAirportTripsEmail()
        {
            EmailController EMController = new EmailController();

            string title = GetString(Resource.String.noTripForStation);

            // The email body is the airport's name, looked up by its number; the no-trip string is
            // the title.
            string tripTypeName = new StationsCoreData().getAirportName(airport.number);

            EMController.sendEmail(title, tripTypeName);

        }
    }

    /// <summary>
    /// Trips and drivers are read by the same position, so drivers[i] must belong to trips[i] and
    /// drivers must hold at least as many items as trips.
    /// </summary>
    public class AirportSearchResultListAdapter : BaseAdapter
    {
        public List<AirportTrip> trips;

        public List<Driver> drivers;

        Activity activity;

        public AirportSearchResultListAdapter(Activity activity, List<AirportTrip> resultTrips, List<Driver> drivers)
        {
            this.activity = activity;
            this.trips = resultTrips;
            this.drivers = drivers;
        }

        public override int Count { get { return trips.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when the list passes one in; otherwise it inflates a new row
            // without attaching it, since the ListView adds the row itself.
            View view = convertView ??
                        activity.LayoutInflater.Inflate(
                            Resource.Layout.SearchResultListItem, parent, false);

            TextView DriverName = view.FindViewById<TextView>(Resource.Id.SR_Name);
            TextView Car = view.FindViewById<TextView>(Resource.Id.SR_CarType);
            TextView DriverPhone = view.FindViewById<TextView>(Resource.Id.SR_Mobile);
            ImageView Rating = view.FindViewById<ImageView>(Resource.Id.SR_Rating);

            var thisTrip = trips[position];

            var driver = drivers[position];

            DriverName.Text = driver.fullName;

            Car.Text = thisTrip.car;

            // Adds a leading 0 to the stored mobile; for example, 123456789 displays as
            // 0123456789.
            DriverPhone.Text = "0" + driver.mobile;

            //Rating
            string imageName = "Star" + driver.rating.ToString();
            // Finds the drawable by field name through reflection; for example, rating 3 gives
            // Star3. A rating with no such field makes GetField return null, and this line throws.
            int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);

            Rating.SetImageResource(resId);

            // Slides the row in from 500 pixels to the left over 400 ms each time it is bound,
            // including recycled rows.
            Animation animation = new TranslateAnimation(-500, 0, 0, 0);
            animation.Duration = 400;
            animation.Start();
            view.StartAnimation(animation);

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
