using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// Search for trips to an airport. AirportsListActivity sets the chosen airport.
    /// </summary>
    [Activity(Label = "AirportSearchActivity")]
    public class AirportSearchActivity : Activity
    {
        public static Stations airport;

        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AirportSearch);

            Button menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);
            ML.InitializeMenuList(this, menuDropList);

            // AirportsListActivity reads SQLite only, so the first visit stores the airports there.
            InitializeAirports();

            Button chooseAirport = FindViewById<Button>(Resource.Id.chooseAirportBtn);
            chooseAirport.Text = airport == null ? GetString(Resource.String.chooseAirport) : airport.name;
            chooseAirport.Click += delegate
            {
                StartActivity(new Intent(this, typeof(AirportsListActivity)));
            };

            Button searchButton = FindViewById<Button>(Resource.Id.searchAirportBtn);
            searchButton.Click += delegate
            {
                if (airport == null)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle(GetString(Resource.String.alert));
                    alert.SetMessage(GetString(Resource.String.chooseAirport));
                    alert.SetPositiveButton(GetString(Resource.String.ok), (senderAlert, args) => { });
                    alert.Show();
                    return;
                }
                AirportSearchResultActivity.airport = airport;
                StartActivity(new Intent(this, typeof(AirportSearchResultActivity)));
            };
        }

        /// <summary>Stores the backend's airports in SQLite when none are stored yet.</summary>
        public static void InitializeAirports()
        {
            StationsCoreData SCD = new StationsCoreData();
            if (SCD.getAllAirports().Count > 0)
            {
                return;
            }
            try
            {
                foreach (Stations station in new Stations().getAllAirports())
                {
                    Airports newAirport = new Airports();
                    newAirport.number = station.number;
                    newAirport.name = station.name;
                    newAirport.type = station.type;
                    SCD.insertAirports(newAirport);
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }
    }
}
