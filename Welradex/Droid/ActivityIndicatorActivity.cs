/*
 * Shows a logo from its own layout and starts the zoomInOut animation resource on it as soon as
 * the activity is created.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;

namespace Welradex.Droid
{
    [Activity(Label = "ActivityIndicatorActivity")]
    public class ActivityIndicatorActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_ind_layout);
            ImageView imgFrame = FindViewById<ImageView>(Resource.Id.logo);
            // LoadAnimation reads the animation resource, and StartAnimation applies it to the
            // ImageView at once.
            Animation zoomInOut = AnimationUtils.LoadAnimation(this, Resource.Animation.zoomInOut);
            imgFrame.StartAnimation(zoomInOut);


        }
    }
}
