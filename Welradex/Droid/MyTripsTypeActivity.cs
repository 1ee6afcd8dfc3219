using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// The signed-in driver's trips: between cities, and to airports.
    /// </summary>
    [Activity(Label = "MyTripsTypeActivity")]
    public class MyTripsTypeActivity : Activity
    {
        Trip trip = new Trip();
        AirportTrip airportTrip = new AirportTrip();
        List<Trip> tripsList = new List<Trip>();
        List<AirportTrip> airportTripsList = new List<AirportTrip>();
        DriverCoreData DCD = new DriverCoreData();
        StationsCoreData SCD = new StationsCoreData();
        HijriDate HD = new HijriDate();
        LoadingView LV = new LoadingView();
        MenuList ML = new MenuList();
        ListView tripsListView, airportTripsListView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MyTripsType);

            tripsListView = FindViewById<ListView>(Resource.Id.myTripsList);
            airportTripsListView = FindViewById<ListView>(Resource.Id.myAirportTripsList);
            Button menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);
            ML.InitializeUserMenuList(this, menuDropList);

            initLists();
        }

        void initLists()
        {
            LV.showLoading(this);
            var loadTrips = new Task(() =>
            {
                string driverId = DCD.getCoreDriver().objectID;
                tripsList = trip.getTripsForDriver(driverId);
                airportTripsList = airportTrip.getAirportTripsForDriver(driverId);
            });
            loadTrips.ContinueWith(t =>
            {
                List<String> trips = new List<String>();
                foreach (Trip x in tripsList)
                {
                    trips.Add(SCD.getCityName(x.from) + " - " + SCD.getCityName(x.to) + "  " + HD.getHijriDateString(x.date));
                }
                List<String> airportTrips = new List<String>();
                foreach (AirportTrip x in airportTripsList)
                {
                    airportTrips.Add(SCD.getAirportName(x.airportNumber) + " - " + x.car);
                }
                tripsListView.Adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItem1, trips);
                airportTripsListView.Adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItem1, airportTrips);
                LV.HideLoading();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            loadTrips.Start();
        }
    }
}
