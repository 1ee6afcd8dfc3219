using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// Chooses the kind of search: trips between cities, airport trips or the custom trip types.
    /// </summary>
    [Activity(Label = "SeachTypeActivity")]
    public class SeachTypeActivity : Activity
    {
        Button menuDropList;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SearchType);

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);
            ML.InitializeMenuList(this, menuDropList);

            Button cityTrips = FindViewById<Button>(Resource.Id.cityTripsBtn);
            cityTrips.Click += delegate
            {
                StartActivity(new Intent(this, typeof(QuickSearchActivity)));
            };
            Button airportTrips = FindViewById<Button>(Resource.Id.airportTripsBtn);
            airportTrips.Click += delegate
            {
                StartActivity(new Intent(this, typeof(AirportSearchActivity)));
            };
            Button customTrips = FindViewById<Button>(Resource.Id.customTripsBtn);
            customTrips.Click += delegate
            {
                StartActivity(new Intent(this, typeof(CustomTripTypesActivity)));
            };
        }
    }
}
