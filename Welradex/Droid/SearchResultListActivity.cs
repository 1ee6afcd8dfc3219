/*
 * Searches for trips between the static from and to within interval and lists them with their
 * drivers. If any of the three values is 0, it opens QuickSearch instead. A background task looks
 * for trips by city. If none turn up, it searches again by the cities' zones, and if that also
 * finds nothing, it sets QuickSearchActivity.returnNoTrips and sends an email. The task then loads
 * the matching drivers and prefetches their avatars into ImagesController.UsersImages. A
 * continuation on the UI thread shows a toast or alert, fills ShownTrips and builds the adapter.
 * The filter buttons rebuild ShownTrips by trip status. Tapping a row hands the trip and driver to
 * TripDetailsActivity through its static fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Android.Gms.Ads;
using Refractored.Controls;
using Android.Graphics;


namespace Welradex.Droid
{
    [Activity(Label = "SearchResultList")]
    public class SearchResultListActivity : Activity
    {

        /// <summary>
        /// Overlay shown just before the background task starts and hidden at the end of its
        /// continuation.
        /// </summary>
        LoadingView LV = new LoadingView();

        /// <summary>
        /// These static values are set before the activity starts. If any of them is still 0,
        /// QuickSearch opens instead of the search.
        /// </summary>
        public static int from = 0;
        public static int to = 0;
        public static int interval = 0;
        /// <summary>
        /// Written on the background thread when the zone fallback runs and read later in the UI
        /// continuation.
        /// </summary>
        bool isZoneSearch = false;

        Trip trip = new Trip();
        Driver driver = new Driver();

        /// <summary>
        /// Driver ids collected from the found trips, in trip order, for one batch driver lookup.
        /// </summary>
        List<string> driversIDs = new List<string>();
        List<Driver> driversList = new List<Driver>();
        List<Trip> tripsList = new List<Trip>();

        List<Trip> FilteredTrips = new List<Trip>();
        /// <summary>
        /// The collection every adapter here is built from and the one SearchResultSelected
        /// indexes, so a row position maps to ShownTrips.
        /// </summary>
        ObservableCollection<Trip> ShownTrips = new ObservableCollection<Trip>();

        private Button menuDropList; 
        private ListView resultList;
        /// <summary>
        /// Drop-down menu wired to menuDropList in OnCreate.
        /// </summary>
        private MenuList ML = new MenuList();
		private StationsCoreData SCD = new StationsCoreData();

		private static readonly string TAG = "X:" + typeof(SplashActivity).Name;


        private void ListView_ItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SearchResultList);

            menuDropList = FindViewById<Button>(Resource.Id.menuDropList);
            ML.InitializeGuestMenuList(this, menuDropList);

            resultList = FindViewById<ListView>(Resource.Id.resultList);

            resultList.ItemClick += SearchResultSelected;


            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);

            int height = metrics.HeightPixels;
            int width = metrics.WidthPixels;

            Button Filter_AllTrips = FindViewById<Button>(Resource.Id.Filter_AllTrips);
            Button Filter_Confirmed = FindViewById<Button>(Resource.Id.Filter_Confirmed);
            Button Filter_Availability = FindViewById<Button>(Resource.Id.Filter_Availability);

			
            // All trips is highlighted first because the first load shows every trip.
            Filter_AllTrips.SetBackgroundColor(Color.ParseColor("#8a77aa"));

			// Each filter button highlights itself, greys the other two and calls FilterTrip: -1
			// shows all trips, while 1 and 0 keep only trips with that status value.
			Filter_AllTrips.Click += (object sender, EventArgs e) => {

				Filter_AllTrips.SetBackgroundColor(Color.ParseColor("#8a77aa"));
				Filter_Confirmed.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));
				Filter_Availability.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));

				FilterTrip(-1);

			};

            Filter_Confirmed.Click += (object sender, EventArgs e) => {
				Filter_AllTrips.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));
				Filter_Confirmed.SetBackgroundColor(Color.ParseColor("#8a77aa"));
				Filter_Availability.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));

				FilterTrip(1);
			};

			Filter_Availability.Click += (object sender, EventArgs e) => {
				Filter_AllTrips.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));
				Filter_Confirmed.SetBackgroundColor(Color.ParseColor("#ff9c9c9c"));
				Filter_Availability.SetBackgroundColor(Color.ParseColor("#8a77aa"));

				FilterTrip(0);
			};


            AdView mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdRequest adRequest = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
            mAdView.LoadAd(adRequest);


            // The check runs before the loading overlay and the task, so no search starts with an
            // incomplete query.
            if (from == 0 || to == 0 || interval == 0)
            {
                var QuickSearch = new Intent(this, typeof(QuickSearchActivity));
                this.StartActivity(QuickSearch);
                return;

            }


			LV.showLoading(this);
            Task getTripsTask = new Task(() => {

                // The first attempt matches the exact origin and destination cities.
                tripsList = trip.getTrip_From_To_RangeDate(from, to, interval);
                if (tripsList.Count == 0)
                {
                    StationsCoreData x = new StationsCoreData();
                    // The fallback searches the zones of both cities with the same interval;
                    // isZoneSearch makes the continuation tell the user the results are zone
                    // matches.
                    tripsList = trip.getTrip_From_To_RangeDate_Zone(x.getCityZone(from), x.getCityZone(to), interval);
                    isZoneSearch = true;
                    if (tripsList.Count == 0)
                    {
                        // Runs only when both searches return nothing.
                        QuickSearchActivity.returnNoTrips = true;
                        sendNoTripsEmail();
                    }
                    else
                    {
                    }
                }

                foreach (Trip x in tripsList)
                {
                    driversIDs.Add(x.driverId);
                }
                // Drivers are fetched for every collected id in one call; rows whose driver is not
                // in this list cannot be bound or opened.
                driversList = driver.getDriversByIds(driversIDs);

                foreach (Driver x in driversList)
                {
                    // Avatars are downloaded on this background thread and put into the shared
                    // cache, so the adapter can read ImagesController.UsersImages synchronously.
                    // One that cannot be downloaded is skipped.
                    if (x.userImageName != "")
                    {
                        if (ImagesController.UsersImages.ContainsKey(x.userImageName))
                        {

                        }
                        else
                        {
                            // A failed download is skipped through WebException only; any other
                            // exception ends the task, and the continuation sees it as faulted.
                            try { GetImageBitmapFromUrl(URLs.ServerURL + URLs.UserImagsPath, x.userImageName); }
                            catch (WebException) { }
                        }
                    }
                }
            });

            // The scheduler is captured in OnCreate on the UI thread, so this continuation can
            // touch views and show toasts.
            getTripsTask.ContinueWith(t =>
            {

                if (t.IsFaulted)
                {
                    // After the error toast, execution still falls through and binds whatever
                    // tripsList holds.
                    Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                }
                else if (tripsList.Count() > 0 & isZoneSearch)
                {
                    Toast.MakeText(this, GetString(Resource.String.res_zone), ToastLength.Long).Show();
                    showRequestsAlert(1);
                }
                else if (tripsList.Count() == 0)
                {
                    // No results at all bring up the alert with the no-results message.
                    showRequestsAlert(0);
                }

                // Only ShownTrips is cleared here, so FilteredTrips keeps growing if this runs
                // again.
                ShownTrips.Clear();

                foreach (Trip x in tripsList)
                {

                    FilteredTrips.Add(x);
                    ShownTrips.Add(x);

                }
                // The adapter is given driversList by reference, so it shares the drivers loaded
                // above.
                resultList.Adapter = new SearchResultListAdapter(this, ShownTrips, driversList);
				LV.HideLoading();

            }, TaskScheduler.FromCurrentSynchronizationContext());

            getTripsTask.Start();

        }

        /// <summary>
        /// Asks whether to post a request for this route. tripsCount only chooses the message:
        /// anything above 0 gives the success wording, and 0 gives the no-results wording. No opens
        /// AddItemActivity and Yes opens AddRiderActivity, each with a new trip prefilled with
        /// from, to and both zones. Cancel only closes the dialog.
        /// </summary>
        private void showRequestsAlert(int tripsCount)
        {

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);

            alert.SetTitle(GetString(Resource.String.title));

            if (tripsCount > 0)
            {
                alert.SetMessage(GetString(Resource.String.q_update_successfull_request));
            }
            else
            {
                alert.SetMessage(GetString(Resource.String.q_no_results_request));
            }


            alert.SetNegativeButton(GetString(Resource.String.no), (senderAlert, args) =>
            {
				// These static fields are how AddItemActivity receives its data, so they are set
				// before StartActivity.
				AddItemActivity.trip = new Trip();
				AddItemActivity.trip.from = from;
				AddItemActivity.trip.to = to;
				AddItemActivity.trip.fromZone = SCD.getCityZone(from);
				AddItemActivity.trip.toZone = SCD.getCityZone(to);
				AddItemActivity.item.onRequestList = true;

				Intent AddItem = new Intent(this, typeof(AddItemActivity));
				this.StartActivity(AddItem);

            });

            alert.SetPositiveButton(GetString(Resource.String.yes), (senderAlert, args) =>
            {
                // The same handoff as the No button, but for AddRiderActivity and its rider's
                // onRequestList flag.
                AddRiderActivity.trip = new Trip();
                AddRiderActivity.trip.from = from;
                AddRiderActivity.trip.to = to;
                AddRiderActivity.trip.fromZone = SCD.getCityZone(from);
                AddRiderActivity.trip.toZone = SCD.getCityZone(to);
                AddRiderActivity.rider.onRequestList = true;

                Intent AddRider = new Intent(this, typeof(AddRiderActivity));
                this.StartActivity(AddRider);
            });

            alert.SetNeutralButton(GetString(Resource.String.cancel), (senderAlert, args) =>
            {

            });

            // Show is posted to the UI thread so the dialog appears there whatever thread calls
            // this method.
            RunOnUiThread(() =>
            {
                alert.Show();
            });
        }
        /// <summary>
        /// Downloads the file at serverUrl plus the image name, decodes it and stores it in the
        /// shared cache under that name. If the bytes cannot be decoded, DecodeByteArray gives null
        /// and that null is what gets cached.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string serverUrl, string userImageName)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(serverUrl + userImageName);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    ImagesController.UsersImages.Add(userImageName, imageBitmap);
                }
            }
            return imageBitmap;
        }

        /// <summary>
        /// Rebuilds both lists from tripsList, never from the current filter, so switching filters
        /// in any order gives the same result. It then replaces the adapter so the ListView
        /// reflects the new ShownTrips.
        /// </summary>
        private void FilterTrip(int filterNumber)
        {
            // ShownTrips is what the adapter and the click handler index, so it is rebuilt
            // before the new adapter is set.
            FilteredTrips.Clear();
            ShownTrips.Clear();

            if (filterNumber == -1)
            {
                // All trips
                foreach (Trip x in tripsList)
                {
                    FilteredTrips.Add(x);
                    ShownTrips.Add(x);
                }

                resultList.Adapter = new SearchResultListAdapter(this, ShownTrips, driversList);
            }
            else
            {
                foreach (Trip x in tripsList)
                {
                    // A trip is kept when its status equals the filter number exactly; for
                    // example, filter 1 keeps only trips whose status is 1.
                    if (x.status == filterNumber)
                    {
                        FilteredTrips.Add(x);
                        ShownTrips.Add(x);
                    }
                }

                resultList.Adapter = new SearchResultListAdapter(this, ShownTrips, driversList);
            }
        }


        /// <summary>
        /// Emails the route that found no trips, formatted as "origin name -&gt; destination name".
        /// </summary>
        private void sendNoTripsEmail()
        {
            EmailController Email = new EmailController();
            string sub = GetString(Resource.String.no_results_email_subject);
            string body = new StationsCoreData().getCityName(from) + " -> " + new StationsCoreData().getCityName(to);
            Email.sendEmail(sub, body);

        }


        private void SearchResultSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {
				// e.Position indexes ShownTrips, which under an active filter can differ from
				// tripsList.
				Trip SelectedTrip = ShownTrips[e.Position];
				// A trip whose driver is missing from driversList does not open.
				Driver d = driversList.Where(x => x.objectId == SelectedTrip.driverId).FirstOrDefault();
				if (d == null) return;

				// TripDetailsActivity reads these static fields in its OnCreate, so both must be
				// set before it starts.
				TripDetailsActivity.trip = SelectedTrip;
				TripDetailsActivity.driver = d;

                Intent tripDetails = new Intent(this, typeof(TripDetailsActivity));

                this.StartActivity(tripDetails);

                // Replaces the default transition with the InLeft and OutRight animations.
                OverridePendingTransition(Resource.Animation.InLeft, Resource.Animation.OutRight);

            }
            else
            {

            }
        }

        /// <summary>
        /// The lists are replaced on back so a later search does not show stale trips or drivers,
        /// while a search still running keeps its own.
        /// </summary>
        public override void OnBackPressed()
        {
            driversList = new List<Driver>();
            tripsList = new List<Trip>();
            driversIDs = new List<string>();
            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Task OnResumeTask = new Task(() => {
            });


            OnResumeTask.ContinueWith(t => {
			}, TaskScheduler.FromCurrentSynchronizationContext());

            OnResumeTask.Start();
        }
    }

    public class SearchResultListAdapter : BaseAdapter
    {

        /// <summary>
        /// Shares the activity's collection rather than a copy, so Count follows later changes to
        /// it.
        /// </summary>
        public ObservableCollection<Trip> trips;
        public List<Driver> drivers;

        Activity activity;

        public SearchResultListAdapter(Activity activity, ObservableCollection<Trip> resultTrips, List<Driver> drivers)
        {
            this.activity = activity;
            this.trips = resultTrips;
            this.drivers = drivers;
        }

        public override int Count
        {
            get { return trips.Count; }
        }

        /// <summary>
        /// Any failure while binding a row, such as a missing driver or a missing Star drawable, is
        /// logged and the row stays partly filled.
        /// </summary>
        public override View GetView(int position, View convertView,
                                    ViewGroup parent)
        {

            View view = convertView ?? activity.LayoutInflater.Inflate(
                Resource.Layout.searchresult_item, parent, false);
            try
            {
                TextView trip_driverName = view.FindViewById<TextView>(Resource.Id.Trip_DriverName);
                TextView trip_car = view.FindViewById<TextView>(Resource.Id.Trip_Car);
                TextView trip_price = view.FindViewById<TextView>(Resource.Id.Trip_Price);
                TextView trip_date = view.FindViewById<TextView>(Resource.Id.Trip_Date);

                ImageView trip_rating = view.FindViewById<ImageView>(Resource.Id.trip_rating);
                ImageView isAcceptItems = view.FindViewById<ImageView>(Resource.Id.Item_Delivery_Alert_Small);
				CircleImageView driverImage = view.FindViewById<CircleImageView>(Resource.Id.Trip_DriverImage);

                Trip tripItem = trips[position];
                // First throws when a trip's driver is missing; that exception lands in the catch
                // below.
                Driver driverItem = drivers.Where(x => x.objectId == tripItem.driverId).First();

                System.Console.WriteLine("Cell " + position + " tripDrId: " + tripItem.driverId + " driverId " + driverItem.objectId + " " + driverItem.fullName);

                // The default avatar and zero border are set first so a recycled row does not keep
                // the previous driver's picture.
                driverImage.SetImageResource(Resource.Drawable.user_image);
                driverImage.BorderWidth = 0;

                trip_driverName.Text = driverItem.fullName;
                trip_car.Text = tripItem.car;
                trip_price.Text = tripItem.price.ToString();

                setHijriDate(trip_date, tripItem.date);

                // The driver's rating picks a drawable by name through reflection; for example,
                // rating 4 looks up the field Star4. GetField returns null for an unknown name,
                // and that failure lands in the catch below.
                string imageName = "Star" + driverItem.rating;
                int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);
                trip_rating.SetImageResource(resId);


                if (driverItem.userImageName != "" && ImagesController.UsersImages.ContainsKey(driverItem.userImageName))
                {
                    // This relies on the avatar prefetched during the search; without it the
                    // default avatar stays.
                    driverImage.SetImageBitmap(ImagesController.UsersImages[driverItem.userImageName]);
                    System.Console.Write("Image for -> "+driverItem.userImageName);
                    driverImage.BorderColor = (int)Color.Gray;
                    driverImage.BorderWidth = 2;
                }

                // The else clause clears the accept-items icon, so a recycled row does not keep the
                // icon from an earlier trip.
                if (tripItem.acceptItems == true)
                {
                    isAcceptItems.SetImageResource(Resource.Drawable.AcceptItems);

                }
                else
                {
                    isAcceptItems.SetImageBitmap(null);
                }

                Android.Views.Animations.Animation animLeftToRight;
                // Slides the row in from 500 pixels to the left over 400 ms each time it is bound,
                // including when a row is recycled during scrolling.
                animLeftToRight = new Android.Views.Animations.TranslateAnimation(-500f, 0f, 0f, 0f);
                animLeftToRight.Duration = 400;
                animLeftToRight.Start();
                view.StartAnimation(animLeftToRight);

                return view;
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                return view;
            }

        }

        /// <summary>
        /// Downloads and decodes an image from a full URL, returning null for an empty response,
        /// and does not cache it.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

        /// <summary>
        /// Converts the trip date with .NET's HijriCalendar and writes it as "year - month - day"
        /// followed by two spaces and the weekday name from HijriDate.
        /// </summary>
        private static void setHijriDate(TextView trip_date, DateTime tripDate)
        {
            HijriDate hd = new HijriDate();


			DateTime dt = tripDate;


			System.Globalization.HijriCalendar x = new System.Globalization.HijriCalendar();
			int y = x.GetYear(dt);
			int m = x.GetMonth(dt);
			int d = x.GetDayOfMonth(dt);
			DayOfWeek dayOfWeek = x.GetDayOfWeek(dt);

			string dayName = hd.getdayName(dayOfWeek);
			trip_date.Text = y + " - " + m + " - " + d + "  " + dayName;
		}



        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The row id is the trip's id rather than its position.
            return trips[position].id;
        }


    }
}
