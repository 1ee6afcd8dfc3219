using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// The guest home: search for a trip or log in.
    /// </summary>
    [Activity(Label = "StartActivity")]
    public class StartActivity : Activity
    {
        Button menuDropList;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Start);

            // A new device has no stations in SQLite, and the screens read city names and zones there.
            StationsCoreData SCD = new StationsCoreData();
            if (SCD.citiesCounter() == 0)
            {
                CitiesListActivity.InitializeCities();
            }
            AirportSearchActivity.InitializeAirports();

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);
            ML.InitializeMenuList(this, menuDropList);

            Button searchButton = FindViewById<Button>(Resource.Id.startSearchBtn);
            searchButton.Click += delegate
            {
                StartActivity(new Intent(this, typeof(SeachTypeActivity)));
            };

            Button logInButton = FindViewById<Button>(Resource.Id.startLogInBtn);
            logInButton.Click += delegate
            {
                StartActivity(new Intent(this, typeof(LogInActivity)));
            };
        }
    }
}
