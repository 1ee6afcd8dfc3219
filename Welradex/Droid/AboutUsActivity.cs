/*
 * Shows the about-us screen. It hides the title bar, inflates the layout, hands the menu button to
 * a MenuList helper and loads a banner ad. A button opens the privacy-policy page in whatever app
 * handles a view intent.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;


namespace Welradex.Droid
{
    [Activity(Label = "AboutUsActivity")]
    public class AboutUsActivity : Activity
    {
        private Button menuList;
        MenuList ML = new MenuList();
        protected override void OnCreate(Bundle savedInstanceState)
        {

            // RequestWindowFeature has to run before SetContentView, because Android throws once
            // content has been added to the window.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.about_us_layout);

            menuList = FindViewById<Button>(Resource.Id.menu_bar);
            ML.InitializeMenuList(this, menuList);

            var adView = FindViewById<AdView>(Resource.Id.adView);
            var request = new AdRequest.Builder().Build();
            // The ad view is looked up by id and given a freshly built default request.
            adView.LoadAd(request);



            var PrivacyPolicy = FindViewById<Button>(Resource.Id.AboutUsPolicyBtn);
            PrivacyPolicy.Click += (c, e) => {
                var uri = Android.Net.Uri.Parse("https://app.example/privacy-policy/");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
        }

        

    }
}
