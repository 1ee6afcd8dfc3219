using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// Search for trips between two cities within 1, 3 or 7 days. The cities come back from
    /// CitiesListActivity in a new instance of this screen, so they are kept in statics.
    /// </summary>
    [Activity(Label = "QuickSearchActivity")]
    public class QuickSearchActivity : Activity
    {
        /// <summary>
        /// Set by SearchResultListActivity when neither the cities nor their zones had trips.
        /// </summary>
        public static bool returnNoTrips = false;
        public static Stations from = new Stations();
        public static Stations to = new Stations();
        public static int interval = 1;

        Button menuDropList, fromButton, toButton, oneDayButton, threeDaysButton, weekButton;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.QuickSearch);

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);
            ML.InitializeMenuList(this, menuDropList);

            fromButton = FindViewById<Button>(Resource.Id.fromCityBtn);
            toButton = FindViewById<Button>(Resource.Id.toCityBtn);
            oneDayButton = FindViewById<Button>(Resource.Id.oneDayBtn);
            threeDaysButton = FindViewById<Button>(Resource.Id.threeDaysBtn);
            weekButton = FindViewById<Button>(Resource.Id.weekBtn);
            Button searchButton = FindViewById<Button>(Resource.Id.quickSearchBtn);

            // The tapped city: senderId 1 is the from button, 2 the to button.
            Bundle extras = Intent.Extras;
            if (extras != null && extras.GetString("name") != null)
            {
                Stations city = new Stations(extras.GetString("name"), extras.GetString("type"), extras.GetInt("number"), 0);
                if (extras.GetInt("senderId") == 1)
                {
                    from = city;
                }
                else if (extras.GetInt("senderId") == 2)
                {
                    to = city;
                }
            }
            fromButton.Text = from.number == 0 ? GetString(Resource.String.fromCity) : from.name;
            toButton.Text = to.number == 0 ? GetString(Resource.String.toCity) : to.name;
            showInterval();

            fromButton.Click += delegate { openCitiesList(1); };
            toButton.Click += delegate { openCitiesList(2); };
            oneDayButton.Click += delegate { interval = 1; showInterval(); };
            threeDaysButton.Click += delegate { interval = 3; showInterval(); };
            weekButton.Click += delegate { interval = 7; showInterval(); };
            searchButton.Click += delegate { search(); };
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (returnNoTrips)
            {
                Toast.MakeText(this, GetString(Resource.String.noSearchResult), ToastLength.Long).Show();
                returnNoTrips = false;
            }
        }

        private void openCitiesList(int senderId)
        {
            var citiesList = new Intent(this, typeof(CitiesListActivity));
            Bundle bundle = new Bundle();
            bundle.PutInt("senderId", senderId);
            citiesList.PutExtras(bundle);
            StartActivity(citiesList);
        }

        private void showInterval()
        {
            oneDayButton.SetBackgroundColor(Color.ParseColor(interval == 1 ? "#8a77aa" : "#ff9c9c9c"));
            threeDaysButton.SetBackgroundColor(Color.ParseColor(interval == 3 ? "#8a77aa" : "#ff9c9c9c"));
            weekButton.SetBackgroundColor(Color.ParseColor(interval == 7 ? "#8a77aa" : "#ff9c9c9c"));
        }

        private void search()
        {
            if (from.number == 0 || to.number == 0)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle(GetString(Resource.String.alert));
                alert.SetMessage(GetString(Resource.String.chooseCities));
                alert.SetPositiveButton(GetString(Resource.String.ok), (senderAlert, args) => { });
                alert.Show();
                return;
            }
            SearchResultListActivity.from = from.number;
            SearchResultListActivity.to = to.number;
            SearchResultListActivity.interval = interval;
            StartActivity(new Intent(this, typeof(SearchResultListActivity)));
        }
    }
}
