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
