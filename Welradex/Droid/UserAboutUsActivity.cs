/*
 * Shows the signed-in user's about screen. It has the shared user menu, a button that opens the
 * privacy policy screen and a button that opens an external web address.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Parse;

namespace Welradex.Droid
{
    [Activity(Label = "UserAboutUsActivity")]
    public class UserAboutUsActivity : Activity
    {
        private MenuList ML = new MenuList();
        Button menuDropList;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UserAboutUsXml);
            menuDropList = FindViewById<Button>(Resource.Id.dropDownMenu);
            ML.InitializeUserMenuList(this, menuDropList);

            Button privacyButton = FindViewById<Button>(Resource.Id.privacymenuitem);
            privacyButton.Click += (c, e) =>
            {
                StartActivity(new Intent(Application.Context, typeof(PolicyActivity)));
            };

            Button instagramButton = FindViewById<Button>(Resource.Id.instagrammenuitem);
            instagramButton.Click += (c, e) =>
            {
               
                var uri = Android.Net.Uri.Parse("https://site.example/accounts/");
                // ActionView hands the address to whatever app on the device handles it, such as a
                // browser; StartActivity throws if no app can.
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);

            };
        }
    }
}
