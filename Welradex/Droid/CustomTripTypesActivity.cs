/*
 * Offers four custom trip types. Each button stores its type number, 1 to 4, in
 * CustomSearchPageActivity.searchType and then opens that page. The static field is the only way
 * the choice reaches the next page, so each handler sets it before StartActivity. Pressing back
 * opens SeachTypeActivity instead of finishing this screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "CustomTripTypesActivity")]
    public class CustomTripTypesActivity : Activity
    {

        Button menuDropList;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here

            Window.RequestFeature(WindowFeatures.NoTitle);
            // RequestFeature is called before SetContentView, as Android requires for window
            // features.
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CustomTypeSearch);

            Button tripTypeOne = FindViewById<Button>(Resource.Id.CustomTripTypeOne);
            Button tripTypeTwo = FindViewById<Button>(Resource.Id.CustomTripTypeTwo);
            Button tripTypeThree = FindViewById<Button>(Resource.Id.CustomTripTypeThree);
            Button tripTypeFour = FindViewById<Button>(Resource.Id.CustomTripTypeFour);

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);

            ML.InitializeMenuList(this, menuDropList);

            tripTypeOne.Click += delegate
            {
                // Numbers 1 to 4 select the OpenTrip, InCityTrip, Delever and Shipments labels and
                // images in CustomSearchPageActivity's switch.
                CustomSearchPageActivity.searchType = 1;

                var intent = new Intent(this, typeof(CustomSearchPageActivity));
                this.StartActivity(intent);
            };

            tripTypeTwo.Click += delegate
            {
                CustomSearchPageActivity.searchType = 2;

                var intent = new Intent(this, typeof(CustomSearchPageActivity));
                this.StartActivity(intent);
            };

            tripTypeThree.Click += delegate
            {
                CustomSearchPageActivity.searchType = 3;

                var intent = new Intent(this, typeof(CustomSearchPageActivity));
                this.StartActivity(intent);
            };

            tripTypeFour.Click += delegate
            {
                CustomSearchPageActivity.searchType = 4;
                var intent = new Intent(this, typeof(CustomSearchPageActivity));
                this.StartActivity(intent);
            };
        }

        //Navigate back to the search type page
        public override void OnBackPressed()
        {
            // Skipping base.OnBackPressed keeps this activity on the back stack underneath the new
            // one.
            var intent = new Intent(this, typeof(SeachTypeActivity));
            this.StartActivity(intent);
        }
    }
}
