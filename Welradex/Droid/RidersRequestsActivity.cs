/*
 * Lists rider requests in the driver's city zone and lets the driver send a price offer for a
 * rider. The flow matches the parcel screen: OnCreate loads the driver, and initList queries and
 * downloads pictures in a background task, then binds RidersRequestsAdapter on the UI thread. A
 * row tap opens the offer prompt that leads to sendOffer. Offers are saved through OffersRider and
 * announced with NewOfferRider_Notification. Pictures pass from the download to the adapter only
 * through ImagesController.UsersImages, so both screens share one cache.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using Welradex.Droid.DB_Models;
using Welradex.Droid.ParseClasses.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Welradex.Droid
{
    [Activity(Label = "RidersRequests")]
    public class RidersRequestsActivity : Activity
    {
        /// <summary>
        /// Filled by the background query. The adapter shares this list, so e.Position in
        /// RequestsList_ItemClick picks the rider on the tapped row.
        /// </summary>
        List<Rider> requestsList = new List<Rider>();
        Rider rider = new Rider();
        Drivers driver = new Drivers();
        DriverCoreData DCD = new DriverCoreData();
        StationsCoreData SCD = new StationsCoreData();
        LoadingView LV = new LoadingView();
        /// <summary>
        /// Written on each tap and read by sendOffer's task for the rider objectId.
        /// </summary>
        Rider selectedRider = new Rider();
        MenuList ML = new MenuList();

        ListView requestsListView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RiderRequestsList);
            requestsListView = FindViewById<ListView>(Resource.Id.requestsList);
            Button menuBtn = FindViewById<Button>(Resource.Id.menuBtn);

            ML.InitializeUserMenuList(this, menuBtn);
            // Loaded before initList because its task parses driver.city for the zone lookup.
            driver = DCD.getCoreDriver();
            initList();

            requestsListView.ItemClick += RequestsList_ItemClick;
        }

        void initList()
        {
            LV.showLoading(this);

            // If int.Parse of driver.city or the query throws, the task faults and requestsList
            // keeps its empty starting value.
            var downloaImages = new Task(() =>
            {
                int zoneId = SCD.getCityZone(int.Parse(driver.city));
                requestsList = rider.getRiderRequest_From_To_RangeDate_Zone(4, zoneId);

                    foreach (Rider rider in requestsList)
                    {
                        if (rider.riderImage != "")
                        {
                        // Names already cached, by either screen or earlier in this loop, are not
                        // downloaded again.
                        if (ImagesController.UsersImages.ContainsKey(rider.riderImage))
                            continue;
                        else
                        {
                            // Rider pictures are fetched from the same ItemsImagsPath folder as
                            // parcel pictures; one that cannot be downloaded is skipped.
                            try { GetImageBitmapFromUrl(URLs.ServerURL + URLs.ItemsImagsPath, rider.riderImage); }
                            catch (WebException) { }
                        }
                        }
                    }
            });
            // Runs on the UI thread captured here, after the task ends in any state, so the
            // loading view is hidden even when the query failed.
            downloaImages.ContinueWith(t =>
            {
                requestsListView.Adapter = new RidersRequestsAdapter(this, requestsList);
                LV.HideLoading();

            }, TaskScheduler.FromCurrentSynchronizationContext());
            downloaImages.Start();

        }

        void RequestsList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            selectedRider = requestsList[e.Position];

            LayoutInflater li = LayoutInflater.From(this);
            View promptsView = li.Inflate(Resource.Layout.OfferPrompt, null);
            EditText offerPrice = promptsView.FindViewById<EditText>(Resource.Id.userInput);
            EditText offerComment = promptsView.FindViewById<EditText>(Resource.Id.offerComment);
            
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            builder.SetView(promptsView);
            // The prompt's texts are read at press time and handed to sendOffer.
            builder.SetPositiveButton("أرسل", (c, s) =>
            {
                string price = offerPrice.Text;
                string comment = offerComment.Text;
                // send daata to server
                sendOffer(price, comment);
            });

            builder.SetNegativeButton("إغلاق", (c, x) =>
            {
                builder.Dispose();                
            });

            Android.App.AlertDialog alert = builder.Create();
            alert.Show();
        }

        void sendOffer(string offerPrice, string offerComment)
        {
            LV.showLoading(this);
            // Set only from addRiderOffer's result; it decides which message the continuation
            // shows.
            bool sent = false;

            var sendOffer = new Task(() =>
            {
                try
                {
                    OffersRider offerRider = new OffersRider();
                    offerRider.riderId = this.selectedRider.objectId;
                    offerRider.driverId = this.driver.objectID;

                    Validations val = new Validations();
                    // short.Parse throws on empty or non-numeric text or values beyond the short
                    // range. The catch logs it, and nothing is saved or sent, which the driver is told.
                    string price = val.toEnglishNumber(offerPrice);
                    offerRider.price = short.Parse(price);
                    // Example: "1500" passes and is saved. "10" or "2000" fail the strict checks,
                    // so nothing is saved or notified and the failure message appears.
                    if (offerRider.price > 10 && offerRider.price < 2000)
                    {
                        offerRider.comments = offerComment;
                        offerRider.isApproved = false;
                        sent = offerRider.addRiderOffer(offerRider);

                        // send push notification to system
                        SendPushNotifications sendPublicNotify = new SendPushNotifications();
                        sendPublicNotify.NewOfferRider_Notification(this.selectedRider, this.driver, offerRider.price.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
            });
            // Shows a dialog titled with the application name; its neutral button only closes it.
            sendOffer.ContinueWith(t =>
            {
                LV.HideLoading();
                AlertDialog.Builder alertBuilder = new AlertDialog.Builder(this);
                alertBuilder.SetTitle(GetString(Resource.String.app_name));
                alertBuilder.SetMessage(sent ? "تم إرسال عرضك للعميل بنجاح" : "تعذر إرسال عرضك، أدخل سعرا من 11 إلى 1999");
                alertBuilder.SetNeutralButton("تم", delegate
                {
                });
                alertBuilder.Show();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            sendOffer.Start();
        }
        /// <summary>
        /// Fetches the bytes at serverUrl plus the name and decodes them. Non-empty data is cached
        /// under the bare name that RidersRequestsAdapter looks up; empty data caches nothing and
        /// null is returned.
        /// </summary>
        Bitmap GetImageBitmapFromUrl(string serverUrl, string userImageName)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(serverUrl + userImageName);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    ImagesController.UsersImages.Add(userImageName, imageBitmap);
                }
            }
            return imageBitmap;
        }
    }

    /// <summary>
    /// Binds each rider request to a row: the rider's name, the from and to city names, and the
    /// cached picture or default_user.
    /// </summary>
    [Activity(Label = "RidersRequestsAdapter")]
    public class RidersRequestsAdapter : BaseAdapter
    {
        private Activity activity;
        public List<Rider> requests = new List<Rider>();
        StationsCoreData SCD = new StationsCoreData();

        public RidersRequestsAdapter(Activity activity, List<Rider> requestsResult)
        {
            this.activity = activity;
            this.requests = requestsResult;
        }

        public override int Count
        {
            get { return this.requests.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row keeps the previous rider's values until each field below is set
            // again. The name goes into the view with id itemType.
            View item = (convertView ?? this.activity.LayoutInflater.Inflate(Resource.Layout.RiderRequestListItem, parent, false));

            try
            {
                TextView riderName = item.FindViewById<TextView>(Resource.Id.itemType);
                TextView riderFromWay = item.FindViewById<TextView>(Resource.Id.itemFromWay);
                TextView riderToWay = item.FindViewById<TextView>(Resource.Id.itemToWay);
                ImageView riderImage = item.FindViewById<ImageView>(Resource.Id.itemImage);
                Rider request = this.requests[position];

                riderName.Text = request.name;
                riderFromWay.Text = SCD.getCityName(request.from);
                riderToWay.Text = SCD.getCityName(request.to);

                // The lookup throws when no picture was cached for the name. The catch keeps the
                // row's text bound and shows the default picture.
                if (request.riderImage != "")
                {
                    try
                    {
                        riderImage.SetImageBitmap(ImagesController.UsersImages[request.riderImage]);
                    }
                    catch (Exception eximg)
                    {
                        Console.WriteLine(eximg.Message);
                        riderImage.SetImageResource(Resource.Drawable.default_user);
                    }
                }
                else
                    riderImage.SetImageResource(Resource.Drawable.default_user);

                // Slides each row 500 pixels in from the left over 400 ms on every bind, including
                // rows recycled while scrolling.
                Android.Views.Animations.Animation animationLeftRight = new Android.Views.Animations.TranslateAnimation(-500, 0, 0, 0);
                animationLeftRight.Duration = 400;
                animationLeftRight.Start();

                item.StartAnimation(animationLeftRight);
                return item;
            }
            catch (Exception ex)
            {
                // On any binding error the row is returned as far as it got.
                Console.Write(ex.Message);
                return item;
            }
        }

        /// <summary>
        /// Returns no Java object per row; callers index the rider list by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // ListView row ids are the rider's id field.
            return requests[position].id;
        }
    }
}
