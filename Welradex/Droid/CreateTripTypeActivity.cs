/*
 * Shows the trip-type creation screen with the user menu, and opens CreateNewTripActivity when the
 * But_ClearStorage2 button is tapped.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "createTripTypeActivity")]
    public class createTripTypeActivity : Activity
    {
        Button menuDropList;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CreateTripType);

            Button newTripButton = FindViewById<Button>(Resource.Id.But_ClearStorage2);

            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);

            // Uses InitializeUserMenuList, whereas the search screens call InitializeMenuList or
            // InitializeGuestMenuList.
            ML.InitializeUserMenuList(this, menuDropList);

            newTripButton.Click += delegate
            {
                var intent = new Intent(Android.App.Application.Context, typeof(CreateNewTripActivity));
                StartActivity(intent);
            };

        }
    }
}
