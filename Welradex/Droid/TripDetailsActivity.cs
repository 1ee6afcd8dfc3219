/*
 * Shows the details of one trip and its driver, and lets the user book a seat or send an item on
 * it. Its data arrives through the static trip and driver fields, which the caller sets before
 * starting it; OnCreate reads both. City names are resolved from CitiesListActivity's static city
 * cache. The avatar comes from the shared ImagesController cache that the search prefetched. The
 * date is shown in Hijri form and the rating as a Star drawable. The two buttons pass the same
 * trip and driver on to AddRiderActivity or AddItemActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Refractored.Controls;
using Android.Graphics;

namespace Welradex.Droid
{
    [Activity(Label = "TripDetailsActivity")]
    public class TripDetailsActivity : Activity
    {
        /// <summary>
        /// Both must be non-null before OnCreate runs, since its first bindings dereference them.
        /// </summary>
        public static Trip trip;
        public static Driver driver;
        /// <summary>
        /// Refers to CitiesListActivity's static cache; if that cache is empty, getCityName throws.
        /// </summary>
        public static List<Stations> citiesList = new List<Stations>();
        public ImageView driverimage;
        public CircleImageView Dtl_driverImage2;

		protected override void OnCreate(Bundle savedInstanceState)
    {

			this.RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TripDetails);

            citiesList = CitiesListActivity.citiesList;

            TextView Dtl_driverName    = FindViewById<TextView>(Resource.Id.Dtl_driverName);
            TextView Dtl_Price         = FindViewById<TextView>(Resource.Id.Dtl_Price);
            TextView Dtl_date          = FindViewById<TextView>(Resource.Id.Dtl_date);
            TextView Dtl_orgCity       = FindViewById<TextView>(Resource.Id.Dtl_orgCity);
            TextView Dtl_dscCity       = FindViewById<TextView>(Resource.Id.Dtl_dscCity);
            TextView Dtl_car           = FindViewById<TextView>(Resource.Id.Dtl_car);
            TextView Dtl_comment       = FindViewById<TextView>(Resource.Id.Dtl_comment);
            TextView Dtl_isAcceptItems = FindViewById<TextView>(Resource.Id.Dtl_isAcceptItems);
            ImageView Dtl_rating       = FindViewById<ImageView>(Resource.Id.Dtl_rating);
            ImageView Dtl_AcceptItemImage = FindViewById<ImageView>(Resource.Id.Dtl_AcceptItemImage);

			Dtl_driverImage2 = FindViewById<CircleImageView>(Resource.Id.Dtl_driverImage2);

            // Runs after Dtl_driverImage2 is looked up, because ShowDriverImage writes to that
            // field.
            ShowDriverImage();

            Dtl_driverName.Text = driver.fullName;
            Dtl_Price.Text = trip.price.ToString();

            Dtl_orgCity.Text = getCityName(trip.from);
            Dtl_dscCity.Text = getCityName(trip.to);
            Dtl_car.Text = trip.car;
            Dtl_comment.Text = trip.comment;
			Dtl_comment.SetBackgroundResource(Resource.Drawable.carbonfibre);

			// Disabled so the comment is display-only.
			Dtl_comment.Enabled = false;

			setHijriDate(Dtl_date);
            setRatingImage(Dtl_rating);
            acceptItems(Dtl_isAcceptItems, Dtl_AcceptItemImage);

            Button ReserveShipmentBtn = FindViewById<Button>(Resource.Id.TD__ReserveShipmentBtn);
            ReserveShipmentBtn.Click += (object sender, EventArgs e) => {
                Intent AddRider = new Intent(this, typeof(AddRiderActivity));
                this.StartActivity(AddRider);

                // StartActivity only queues the launch, so these assignments still run before
                // AddRiderActivity is created on this thread.
                AddRiderActivity.trip = trip;
                AddRiderActivity.driver = driver;
                 
                OverridePendingTransition(Resource.Animation.go_overshoot2, Resource.Animation.come_overshoot2);
            };

            Button JoinShipment = FindViewById<Button>(Resource.Id.TD__JoinShipment);
            JoinShipment.Click += (object sender, EventArgs e) => {
                Intent AddItem = new Intent(this, typeof(AddItemActivity));
                this.StartActivity(AddItem);

                AddItemActivity.trip = trip;
                AddItemActivity.driver = driver;
				 
                OverridePendingTransition(Resource.Animation.go_overshoot2, Resource.Animation.come_overshoot2);
            };

        }

        private static void SetDriverImage(ImageView Dtl_driverImage)
        {
            if (driver.userImageName != "")
            {
            }
        }

        /// <summary>
        /// Uses the avatar the search screen prefetched. If the name is set but not cached, the
        /// KeyNotFoundException is logged and the image view keeps its layout default. An empty
        /// name shows the built-in user_image.
        /// </summary>
        private void ShowDriverImage()
        {
            if (driver.userImageName != "")
            {
                try
                {
                    Dtl_driverImage2.SetImageBitmap(ImagesController.UsersImages[driver.userImageName]);
                }
                catch(Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
            else
            {
                Dtl_driverImage2.SetImageResource(Resource.Drawable.user_image);
            }
        }

        /// <summary>
        /// Downloads and decodes an image from a full URL without caching it, returning null for an
        /// empty response.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

        /// <summary>
        /// Same Hijri format as the search results: "year - month - day", two spaces, then the
        /// weekday name.
        /// </summary>
        private static void setHijriDate(TextView Dtl_date)
        {
            HijriDate hd = new HijriDate();

            DateTime dt = trip.date;


            System.Globalization.HijriCalendar x = new System.Globalization.HijriCalendar();
            int y = x.GetYear(dt);
            int m = x.GetMonth(dt);
            int d = x.GetDayOfMonth(dt);
            DayOfWeek dayOfWeek = x.GetDayOfWeek(dt);

            string dayName = hd.getdayName(dayOfWeek);
            Dtl_date.Text = y + " - " + m + " - " + d + "  " + dayName;
        }

        private static void setRatingImage(ImageView Dtl_rating)
        {
            // For example, rating 3 looks up Resource.Drawable.Star3. An unknown name makes
            // GetField return null, and the resulting exception escapes OnCreate because nothing
            // here catches it.
            string imageName = "Star" + driver.rating;
            int resId = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);
            Dtl_rating.SetImageResource(resId);
        }

        /// <summary>
        /// The text always changes with the flag, but the icon is set only when items are accepted.
        /// </summary>
        private static void acceptItems(TextView Dtl_isAcceptItems, ImageView Dtl_AcceptItemImage)
        {
            if (trip.acceptItems == true)
            {
                Dtl_AcceptItemImage.SetImageResource(Resource.Drawable.AcceptItems);

				Dtl_isAcceptItems.SetText(Resource.String.TD_AcceptItems);

			}
			else
			{
				Dtl_isAcceptItems.SetText(Resource.String.TD_NotAcceptItems);

			}
        }


        /// <summary>
        /// First throws InvalidOperationException when no cached city has this number, for example
        /// when the cache is empty.
        /// </summary>
        public string getCityName(int cityNumber)
        {
            Stations city = citiesList.Where(x => x.number == cityNumber).First();

            return city.name;
        }
    }
}
