/*
 * Lists parcel requests in the driver's city zone and lets the driver send a price offer for one
 * of them. OnCreate loads the driver. Then initList runs the query and the picture downloads on a
 * background task, and binds ItemsRequestsAdapter on the UI thread when that task ends. Tapping a
 * row stores it in selectedItem and opens a prompt, whose positive button calls sendOffer.
 * sendOffer saves the offer and sends a push notification in the background, then reports the
 * result in a dialog. Downloaded pictures reach the adapter only through
 * ImagesController.UsersImages, keyed by image name.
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
    [Activity(Label = "ItemsRequests")]
    public class ItemsRequestsActivity : Activity
    {
        /// <summary>
        /// Replaced by the background query in initList. The adapter gets this same list, so the
        /// row position in RequestsList_ItemClick indexes the request shown on that row.
        /// </summary>
        List<Item> requestsList = new List<Item>();
        Item item = new Item();
        Drivers driver = new Drivers();
        DriverCoreData DCD = new DriverCoreData();
        StationsCoreData SCD = new StationsCoreData();
        LoadingView LV = new LoadingView();
        /// <summary>
        /// Set on each row tap and read later by sendOffer's background task to take the item
        /// objectId.
        /// </summary>
        Item selectedItem = new Item();
        MenuList ML = new MenuList();

        ListView requestsListView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ItemsRequestsList);
            requestsListView = FindViewById<ListView>(Resource.Id.requestsList);
            Button menuBtn = FindViewById<Button>(Resource.Id.menuBtn);

            ML.InitializeUserMenuList(this, menuBtn);
            // Must run before initList, whose task reads driver.city to find the zone.
            driver = DCD.getCoreDriver();
            initList();

            requestsListView.ItemClick += RequestsList_ItemClick;
        }

        void initList()
        {
            LV.showLoading(this);

            // Runs the query and downloads off the UI thread. A city value that int.Parse rejects
            // faults this task before requestsList is replaced.
            var downloaImages = new Task(() =>
            {
                int zoneId = SCD.getCityZone(int.Parse(driver.city));
                requestsList = item.getItemRequest_From_To_RangeDate_Zone(4, zoneId);

                foreach (Item item in requestsList)
                {
                    if (item.itemImage != "")
                    {
                        // Skips names already cached, including ones added earlier in this same
                        // loop, so each picture name is downloaded once.
                        if (ImagesController.UsersImages.ContainsKey(item.itemImage))
                            continue;
                        else
                        {
                            // The downloaded bitmap reaches the adapter through the cache, looked
                            // up by the bare image name; one that cannot be downloaded is skipped.
                            try { GetImageBitmapFromUrl(URLs.ServerURL + URLs.ItemsImagsPath, item.itemImage); }
                            catch (WebException) { }
                        }
                    }
                }

            });
            // FromCurrentSynchronizationContext, captured here on the UI thread, makes the adapter
            // and loading view be touched on that thread. The continuation runs whether or not the
            // task faulted, so it binds whatever requestsList holds: the empty starting list if
            // the query never returned.
            downloaImages.ContinueWith(t =>
            {
                requestsListView.Adapter = new ItemsRequestsAdapter(this, requestsList);
                LV.HideLoading();

            }, TaskScheduler.FromCurrentSynchronizationContext());
            downloaImages.Start();
        }

        void RequestsList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            selectedItem = requestsList[e.Position];

            LayoutInflater li = LayoutInflater.From(this);
            View promptsView = li.Inflate(Resource.Layout.OfferPrompt, null);
            EditText offerPrice = promptsView.FindViewById<EditText>(Resource.Id.userInput);
            EditText offerComment = promptsView.FindViewById<EditText>(Resource.Id.offerComment);

            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            builder.SetView(promptsView);
            // The texts are read when the button is pressed, so sendOffer gets what the driver
            // typed.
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
            // Stays false unless addItemOffer returns true. Parse errors and out-of-range prices
            // leave it false, which picks the failure message.
            bool sent = false;

            var sendOffer = new Task(() =>
            {
                try
                {
                    OffersItem offerItem = new OffersItem();
                    offerItem.itemId = this.selectedItem.objectId;
                    offerItem.driverId = this.driver.objectID;

                    Validations val = new Validations();
                    string price = val.toEnglishNumber(offerPrice);
                    // short.Parse throws on empty, non-numeric or beyond-short text; the catch
                    // logs it and nothing is saved. Example: "150" becomes 150 and is saved, while
                    // "5" parses but fails the range check.
                    offerItem.price = short.Parse(price);
                    // Only prices from 11 to 1999 are saved. Otherwise the driver is told the offer
                    // was not sent.
                    if (offerItem.price > 10 && offerItem.price < 2000)
                    {
                        offerItem.comments = offerComment;
                        offerItem.isApproved = false;
                        // addItemOffer blocks until the Parse save ends and returns true when the
                        // save did not fault.
                        sent = offerItem.addItemOffer(offerItem);

                        // send push notification to system
                        SendPushNotifications sendPublicNotify = new SendPushNotifications();
                        sendPublicNotify.NewOfferItem_Notification(this.selectedItem, this.driver, offerItem.price.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
            });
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
        /// Downloads the bytes at serverUrl followed by the name and decodes them. Only non-empty
        /// data is decoded and cached, so an empty response adds nothing and returns null. A
        /// WebException from DownloadData reaches the caller.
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

        /// <summary>
        /// Focuses the field and forces the soft keyboard open; HideKeyboard closes it again
        /// through the field's window token.
        /// </summary>
        void ShowKeyboard(EditText userInput)
        {
            userInput.RequestFocus();
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.ToggleSoftInput(ShowFlags.Forced, 0);
        }

        void HideKeyboard(EditText userInput)
        {
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(userInput.WindowToken, 0);
        }
    }

    /// <summary>
    /// Binds each parcel request to a row: its type text, the from and to city names from
    /// StationsCoreData, and the cached picture or default_cargo.
    /// </summary>
    [Activity(Label = "ItemsRequestsAdapter")]
    public class ItemsRequestsAdapter : BaseAdapter
    {
        private Activity activity;
        public List<Item> requests = new List<Item>();
        StationsCoreData SCD = new StationsCoreData();

        public ItemsRequestsAdapter(Activity activity, List<Item> requestsResult)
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
            // Reuses a recycled row when ListView passes one, else inflates ItemsRequestListItem.
            // Every field is set again below because a recycled row still holds the previous
            // request's values.
            View item = (convertView ?? this.activity.LayoutInflater.Inflate(Resource.Layout.ItemsRequestListItem, parent, false));

            try
            {
                TextView itemType = item.FindViewById<TextView>(Resource.Id.itemType);
                TextView itemFromWay = item.FindViewById<TextView>(Resource.Id.itemFromWay);
                TextView itemToWay = item.FindViewById<TextView>(Resource.Id.itemToWay);
                ImageView itemImage = item.FindViewById<ImageView>(Resource.Id.itemImage);
                Item request = this.requests[position];

                itemType.Text = request.itemType;
                itemFromWay.Text = SCD.getCityName(request.from);
                itemToWay.Text = SCD.getCityName(request.to);

                // The cache lookup throws KeyNotFoundException when no picture was stored for the
                // name. The catch keeps the text fields bound and shows the default picture.
                if (request.itemImage != "")
                {
                    try
                    {
                        itemImage.SetImageBitmap(ImagesController.UsersImages[request.itemImage]);
                    }
                    catch(Exception eximg)
                    {
                        Console.WriteLine(eximg.Message);
                        itemImage.SetImageResource(Resource.Drawable.default_cargo);
                    }
                }
                else
                    itemImage.SetImageResource(Resource.Drawable.default_cargo);

                // Slides the row in from 500 pixels left of its place over 400 ms. It restarts on
                // each GetView call, so rows also slide when scrolled back into view.
                Android.Views.Animations.Animation animationLeftRight = new Android.Views.Animations.TranslateAnimation(-500, 0, 0, 0);
                animationLeftRight.Duration = 400;
                animationLeftRight.Start();

                item.StartAnimation(animationLeftRight);
                return item;
            }
            catch (Exception ex)
            {
                // If any binding step throws, the row is still returned, and a recycled row keeps
                // the earlier request's values in the fields not yet set.
                Console.Write(ex.Message);
                return item;
            }
        }

        /// <summary>
        /// No Java object is exposed per row; the activity reads its own list by position instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The id ListView reports for a row is the request's id field.
        /// </summary>
        public override long GetItemId(int position)
        {
            return requests[position].id;
        }
    }
}
