/*
 * Shows a choice between item requests and rider requests, opens ItemsRequestsActivity or
 * RidersRequestsActivity with a slide transition, and sets up the menu button.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;

namespace Welradex.Droid
{
    [Activity(Label = "RequestsTypeActivity")]
    public class RequestsTypeActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.RequestsType);

            Button itemBtn = FindViewById<Button>(Resource.Id.itemBtn);
            Button riderBtn = FindViewById<Button>(Resource.Id.riderBtn);

            Button menuBtn = FindViewById<Button>(Resource.Id.menuButton);
            ML.InitializeMenuList(this, menuBtn);

            itemBtn.Click += delegate {
                Intent openItemsRequests = new Intent(this, typeof(ItemsRequestsActivity));
                this.StartActivity(openItemsRequests);
                // Called right after StartActivity, so these animations apply to this switch
                // instead of the default one.
                OverridePendingTransition(Resource.Animation.push_left_in, Resource.Animation.push_out);
            };

            riderBtn.Click += delegate {
                Intent openRidersRequests = new Intent(this, typeof(RidersRequestsActivity));
                this.StartActivity(openRidersRequests);
                OverridePendingTransition(Resource.Animation.push_left_in, Resource.Animation.push_out);
            };
        }

        /// <summary>
        /// The field initializer runs when the activity object is constructed, so ML already exists
        /// when OnCreate uses it.
        /// </summary>
        MenuList ML = new MenuList();
    }
}
