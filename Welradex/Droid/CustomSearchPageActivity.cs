/*
 * Shows the search page for one custom trip type, chosen through the static searchType, in the
 * city held in the static city field. searchType picks the label and the header drawable. The city
 * button opens MyInfoCityActivity with from = 2, so the chosen city is written back into city and
 * this page is started again. The search button copies city and searchType into
 * CustomSearchListActivity before starting it. With city number 0, the search button is disabled
 * and the city button shows the All string.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Welradex.Droid
{

    [Activity(Label = "CustomSearchPageActivity")]
    public class CustomSearchPageActivity : Activity
    {
        Button menuDropList;
        public static int searchType = 0;
        public static Stations city = new Stations();

        ImageView searchImage;
        TextView searchlabel;
        MenuList ML = new MenuList();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Create your application here
            Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CustomSearchPage);

            //controls declerations ---------------------------------
            menuDropList = FindViewById<Button>(Resource.Id.DropListMenu);

            //Initialize Menu List
            ML.InitializeMenuList(this, menuDropList);

            Button But_City = FindViewById<Button>(Resource.Id.CS_CityButton);

            Button But_Search = FindViewById<Button>(Resource.Id.CS_SearchButton);

            searchImage = FindViewById<ImageView>(Resource.Id.CS_Image);

            searchlabel = FindViewById<TextView>(Resource.Id.CS_Label);
            //-----------------------------------------------------

            string imageName = "openTrips";

            // Values 1 to 4 match the four buttons of CustomTripTypesActivity. Any other value
            // keeps the generic Search label and the "openTrips" image name.
            switch (searchType)
            {
                case 1:
                    searchlabel.Text = GetString(Resource.String.OpenTrip);
                    imageName = "OpenTrips";
                    break;
                case 2:
                    searchlabel.Text = GetString(Resource.String.InCityTrip);
                    imageName = "InCityTrip";
                    break;
                case 3:
                    searchlabel.Text = GetString(Resource.String.Delever);
                    imageName = "Delever";
                    break;
                case 4:
                    searchlabel.Text = GetString(Resource.String.Shipments);
                    imageName = "Shipments";
                    break;
                default:
                    searchlabel.Text = GetString(Resource.String.Search);
                    break;
            }

            // GetField matches names case-sensitively, so each imageName must equal a
            // Resource.Drawable field exactly; otherwise GetValue is called on null and this line
            // throws.
            int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);

            searchImage.SetImageResource(resId);

            if(city.number == 0 ){
                But_Search.Enabled = false;
            }

            But_City.Text = city.number == 0 ? GetString(Resource.String.All) : city.name;

            But_City.Click += delegate {
                // Tells the city list which static field should receive the tapped city.
                MyInfoCityActivity.from = 2;

                StartActivity(new Intent(Android.App.Application.Context, typeof(MyInfoCityActivity)));
            };

            But_Search.Click += delegate {
                if (city.number > 0)
                {
                    CustomSearchListActivity.city = city;

                    CustomSearchListActivity.typeId = searchType;

                    StartActivity(new Intent(Android.App.Application.Context, typeof(CustomSearchListActivity)));
                }else {
                    var toast = Toast.MakeText(this, "فضلا اختر المدينة", ToastLength.Long);
                }
            };
        }

        //Navigate back to the custom search types page
        public override void OnBackPressed()
        {
            // Does not call base, so this page stays on the back stack and a new
            // CustomTripTypesActivity is pushed on top of it.
            var intent = new Intent(this, typeof(CustomTripTypesActivity));
            this.StartActivity(intent);
        }
    }
}
