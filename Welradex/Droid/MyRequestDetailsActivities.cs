/*
 * Two screens show one of the user's requests with the offers made on it: one screen handles an
 * item request and the other a rider request. Each screen has a list adapter that draws each
 * offer's price, the driver's name and an approval icon. OnCreate reads the static request field
 * and starts a worker task that fetches the item or rider, its offers and their drivers; the
 * adapter is then bound on the UI thread. Tapping an unapproved offer asks to accept it, which
 * approves it and unapproves other drivers' offers; tapping an approved one offers to call or chat
 * with the driver. The success button needs an approved offer and sends that driver a payment
 * notification, the delete button sets status -1 and removes every offer, and after either one
 * succeeds MyRequestsActivity is opened.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Views;
using SQLite;
using Welradex.Droid.DB_Models;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Welradex.Droid.ParseClasses.Models;
using System.Linq;

namespace Welradex.Droid
{
    [Activity(Label = "MyItemRequestDetailsActivity")]
    public class MyItemRequestDetailsActivity : Activity
    {
        private ListView offersListView;
        /// <summary>
        /// Replaced by the fetched item on the worker task. Until then it is a blank Item, and the
        /// lookup method is called through this blank instance.
        /// </summary>
        Item item = new Item();
        /// <summary>
        /// Used only to call getOffersForItem. offersList holds the fetched offers, and the click
        /// handler and dialogs index it by list position.
        /// </summary>
        OffersItem offer = new OffersItem();
        List<OffersItem> offersList = new List<OffersItem>();

        Driver driver = new Driver();
        /// <summary>
        /// getOffers adds one driverId per offer, so a driver with several offers appears here more
        /// than once.
        /// </summary>
        List<string> driversIds = new List<string>();
        /// <summary>
        /// Searched by objectId when rows are drawn, when an offer is accepted, when driver info is
        /// shown and when the payment notification is sent.
        /// </summary>
        List<Driver> driversList = new List<Driver>();

        StationsCoreData SQD = new StationsCoreData();

        LoadingView LV = new LoadingView();
        MenuList ML = new MenuList();

        SendPushNotifications SPN = new SendPushNotifications();
        /// <summary>
        /// Static, so OnCreate reads whatever request this field holds when the activity is
        /// created; it is not read from the launching Intent. Its objectId serves both as the item
        /// id and as the key for the offers.
        /// </summary>
        public static Requests request = new Requests();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // RequestWindowFeature must be called before SetContentView, otherwise the title bar
            // setting cannot take effect.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.MyItemRequestDetails);

            ImageView icon = FindViewById<ImageView>(Resource.Id.icon);

            TextView nameTxt = FindViewById<TextView>(Resource.Id.nameTxt);
            TextView destinationTxt = FindViewById<TextView>(Resource.Id.destinationTxt);
            TextView timeTxt = FindViewById<TextView>(Resource.Id.timeTxt);

            offersListView = FindViewById<ListView>(Resource.Id.offersListView);

            Button succeddBtn = FindViewById<Button>(Resource.Id.succeedBtn);
            Button deleteBtn = FindViewById<Button>(Resource.Id.deleteBtn);

            Button menuBtn = FindViewById<Button>(Resource.Id.menuButton);
            ML.InitializeMenuList(this, menuBtn);


            nameTxt.Text = request.name;
            // destinationTxt gets the city name for request.from, and timeTxt gets the one for
            // request.to.
            destinationTxt.Text = SQD.getCityName(request.from);
            timeTxt.Text = SQD.getCityName(request.to);

            // The loading view stays up until the fetch continuation hides it. The click handlers
            // are attached right after the fetch starts, so a tap before it finishes sees the
            // empty offersList, and Success then only shows the accept-first toast.
            LV.showLoading(this);
            initlabels();
            getItemRequestDetails();

            offersListView.ItemClick += OfferClicked;
            succeddBtn.Click += SuccessBtn_Click;
            deleteBtn.Click += DeleteBtn_Click;
        }

        private void initlabels()
        {
        }

        /// <summary>
        /// The Task is created unstarted and the continuation is attached with a scheduler taken
        /// from the UI thread's synchronization context. Only then does Start queue the body, which
        /// from OnCreate goes to the default thread-pool scheduler.
        /// </summary>
        private void getItemRequestDetails()
        {
            Task workerTask = new Task(() =>
            {
                // The fetched item replaces the field, so the success and delete handlers later
                // edit this fetched object.
                item = item.getItemById(request.objectId);
                getOffers();

            });

            workerTask.ContinueWith((t) =>
            {
                // Runs on the UI thread through FromCurrentSynchronizationContext, as a ListView
                // adapter must be set there; it runs even if the fetch threw, then telling so over
                // what the lists held.
                if (t.IsFaulted) Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                offersListView.Adapter = new OfferAdapter_Item(this, offersList, driversList);
                LV.HideLoading();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            workerTask.Start();
        }

        /// <summary>
        /// Runs inside the worker task. It collects each offer's driverId and loads all those
        /// drivers with one call; with no offers, the id list passed to that call is empty.
        /// </summary>
        private void getOffers()
        {
            offersList = offer.getOffersForItem(request.objectId);
            foreach (var offer in offersList)
            {
                driversIds.Add(offer.driverId);
            }

            // Accepting an offer looks its driver up with First() on this list, so a driver missing
            // from it throws there.
            driversList = driver.getDriversByIds(driversIds);

            System.Console.Error.Write(offersList.Count);
        }

        /// <summary>
        /// e.Position indexes offersList directly. This matches the rows because the adapter draws
        /// the offers in list order.
        /// </summary>
        private void OfferClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            System.Console.Write(offersList[e.Position].driverId);
            if (offersList[e.Position].isApproved)
            {
                showDriverInfor(offersList[e.Position].driverId);
            }
            else
            {
                showOfferAlert(e.Position);
            }

        }

        /// <summary>
        /// Marks the request done: status 1 locally and on the item, deletes every offer not
        /// approved, copies the approved offer's price onto the item and sends a payment
        /// notification to that driver. With no approved offer it asks to accept one first.
        /// </summary>
        void SuccessBtn_Click(object sender, EventArgs e)
        {
            // Checked on the UI thread before the task is created, so nothing changes when no
            // offer is approved.
            if (!offersList.Any(o => o.isApproved))
            {
                Toast.MakeText(this, GetString(Resource.String.acceptOfferFirst), ToastLength.Long).Show();
                return;
            }
            Task workerTask = new Task(() =>
            {
                // Statuses are set in memory and then saved by the calls below. If any call
                // throws, the rest of the body is skipped, the continuation shows the connection
                // error and the screen stays open.
                item.status = 1;

                //Request
                request.status = 1;
                RequestCoreData RQD = new RequestCoreData();
                RQD.updateCoreRequest(request);

                //offers
                OffersItem theOffer = new OffersItem();
                foreach (var offer in offersList)
                {
                    // Only the approved offer survives, and its price is written onto the item.
                    if (!offer.isApproved)
                    {
                        offer.deleteOffer(offer.objectId);
                    }
                    else
                    {
                        item.price = offer.price;
                        theOffer = offer;
                    }
                }

                // theOffer ends as the last approved offer in list order. Example: with A
                // (approved, price 50) and B (price 30), B is deleted, item.price becomes 50 and
                // A's driver is notified.
                item.price = theOffer.price;
                // One edit saves both status 1 and the copied price.
                item.editeItem(item);

                // Every entry in driversList whose objectId matches is notified, so if the driver
                // was not loaded, no notification is sent and no error is raised.
                foreach(var driver in driversList)
                {
                    if(theOffer.driverId == driver.objectId)
                    {
                        SPN.ItemSent_SuccessfullyDriverPaymentNotification(theOffer, item, driver);
                    }
                }


            });

            // This is how we continue to do more work on the UI thread once the
            // async operation completes.
            //
            workerTask.ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                    return;
                }
                Toast.MakeText(this, GetString(Resource.String.itemSuccessedMessage), ToastLength.Long).Show();
                // Runs only when the task did not fault; this activity does not call Finish.
                Intent openMyRequests = new Intent(this, typeof(MyRequestsActivity));
                this.StartActivity(openMyRequests);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Get the async operation going.
            //
            workerTask.Start();
        }

        /// <summary>
        /// Saves the request with status -1, then deletes every offer whether approved or not, then
        /// saves the item with status -1. Because the steps run in that order, a failure midway
        /// leaves the earlier saves in place, the error toast is shown and the screen stays.
        /// </summary>
        void DeleteBtn_Click(object sender, EventArgs e)
        {
            // Hidden again at the start of the continuation, before the failure check, so it
            // disappears whether or not the task failed.
            LV.showLoading(this);
            Task workerTask = new Task(() =>
            {
                // Request
                request.status = -1;
                RequestCoreData RQD = new RequestCoreData();
                RQD.updateCoreRequest(request);

                foreach (var offer in offersList)
                {
                    offer.deleteOffer(offer.objectId);
                }

                item.status = -1;
                item.editeItem(item);
            });

            // This waits for the background work before leaving the screen.
            workerTask.ContinueWith((t) =>
            {
                LV.HideLoading();
                if (t.IsFaulted)
                {
                    Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                    return;
                }
                Toast.MakeText(this, GetString(Resource.String.itemDeleteMessage), ToastLength.Long).Show();
                Intent openMyRequests = new Intent(this, typeof(MyRequestsActivity));
                this.StartActivity(openMyRequests);
            }, TaskScheduler.FromCurrentSynchronizationContext());
            workerTask.Start();
        }

        /// <summary>
        /// Shows the offer's comments with yes and no buttons; no does nothing. The offer object is
        /// captured here, so the yes handler acts on that same object.
        /// </summary>
        void showOfferAlert(int position)
        {
            OffersItem offer = offersList[position];

            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.itemInfor));
            alert.SetMessage(offer.comments);
            alert.SetNegativeButton(GetString(Resource.String.no), (c, e) =>
            {

            });
            alert.SetPositiveButton(GetString(Resource.String.yes), (c, e) =>
            {
                // Acceptance runs on a task that is not waited for, so the driver dialog opens at
                // once, before the approval is saved.
                AfterAcceptingOfferUpdates(offer);
                showDriverInfor(offer.driverId);

            });
            // A list click already runs on the UI thread, so RunOnUiThread calls Show immediately.
            RunOnUiThread(() => { alert.Show(); });
        }

        /// <summary>
        /// Notifies the accepted offer's driver, saves that offer as approved, and withdraws
        /// approval from approved offers of other drivers. Example: A (driver d1, approved) and B
        /// (driver d2); accepting B notifies d2, saves B as approved and saves A as unapproved.
        /// Offers from the accepted driver are left alone, and only offers whose flag changes are
        /// saved.
        /// </summary>
        void AfterAcceptingOfferUpdates(OffersItem offer)
        {
            Task workerTask = new Task(() =>
            {
                // First() throws when the driver is not in driversList; then no notification or
                // update is sent, and the continuation says so instead of the accepted toast.
                Driver theDriver = driversList.Where(x => x.objectId == offer.driverId).First();
                SPN.AcceptedOfferItemDriverNotification(offer, item, theDriver);
                // The flag is set on the object held in offersList, so SuccessBtn_Click's approval
                // check sees it without a refetch.
                offer.isApproved = true;
                offer.editOffer(offer);

                foreach (var off in offersList)
                {
                    if (off.driverId != offer.driverId)
                    {
                        if (off.isApproved)
                        {
                            off.isApproved = false;
                            off.editOffer(off);
                        }
                    }
                }
            });

            // This is how we continue to do more work on the UI thread once the
            // async operation completes.
            //
            workerTask.ContinueWith((t) =>
            {
                // Shows the connection error if any step failed, otherwise the updated message.
                Toast.MakeText(this, GetString(t.IsFaulted ? Resource.String.e_InternetConnection : Resource.String.offerUpdatedMessage), ToastLength.Long).Show();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Get the async operation going.
            //
            workerTask.Start();
        }

        /// <summary>
        /// Looks the driver up by objectId and returns without a dialog when no match is found.
        /// </summary>
        void showDriverInfor(string driverId)
        {
            var driver = driversList.Where(x => x.objectId == driverId).FirstOrDefault();
            if (driver == null) return;

            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.driverInfor));
            // The mobile number goes on a new line after a space and a leading 0. For example,
            // mobile 501234567 is shown as " 0501234567".
            alert.SetMessage(driver.fullName + "\n 0" + driver.mobile);
            // The negative button places a call and the positive button opens the chat.
            alert.SetNegativeButton(GetString(Resource.String.callDriver), (c, e) =>
            {
                CallDriver(driver.mobile.ToString());
            });
            alert.SetPositiveButton(GetString(Resource.String.chatDriver), (c, e) =>
            {
                ChatDriver(driver.mobile.ToString());
            });
            RunOnUiThread(() => { alert.Show(); });
        }

        /// <summary>
        /// Puts +966 before the number, so 501234567 becomes tel:+966501234567. ActionView opens
        /// the dialer with it and does not call directly. Any exception, such as no app handling
        /// the intent, is only written to the console.
        /// </summary>
        void CallDriver(string mobile)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("tel:+966" + mobile);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Builds an smsto: URI with the same prefix and sends it through ActionSendto, restricted
        /// by SetPackage to one package and wrapped in a chooser with an empty title. Any exception
        /// is only written to the console.
        /// </summary>
        void ChatDriver(string mobile)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("smsto:+966"+mobile);
                Intent intent = new Intent(Intent.ActionSendto, uri);
                intent.SetPackage("com.whatsapp");
                StartActivity(Intent.CreateChooser(intent, ""));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Keeps references to the lists it is given, so rows follow changes to those same list
    /// objects, but not a later reassignment of the activity's fields. It is built only after the
    /// fetch, so it receives the fetched lists.
    /// </summary>
    [Activity(Label = "OfferAdapter_Item")]
    public class OfferAdapter_Item : BaseAdapter
    {
        Android.App.Activity activity;
        List<OffersItem> offers = new List<OffersItem>();
        List<Driver> drivers = new List<Driver>();

        public OfferAdapter_Item(Android.App.Activity activity, List<OffersItem> offers, List<Driver> drivers)
        {
            this.activity = activity;
            this.offers = offers;
            this.drivers = drivers;
        }

        public override int Count { get { return offers.Count; } }


        /// <summary>
        /// Reuses convertView when the ListView supplies one; otherwise it inflates the cell
        /// without attaching it to parent, leaving the ListView to attach it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // Use this to return your custom view for this position
            View view = convertView ??
                        activity.LayoutInflater.Inflate(Resource.Layout.MyItemRequestDetailsCell, parent, false);

            // If binding throws, for example because a view id is missing from the cell, the
            // message is logged and the view is returned as it is, so the list still gets a row.
            try
            {
                var thisOffer = offers[position];
                TextView priceTxt = view.FindViewById<TextView>(Resource.Id.priceTxt);
                TextView driverInforTxt = view.FindViewById<TextView>(Resource.Id.driverInforTxt);
                ImageView offerIcon = view.FindViewById<ImageView>(Resource.Id.offerIcon);

                priceTxt.Text = thisOffer.price.ToString();
                // A driver missing from the list leaves the name empty.
                driverInforTxt.Text = drivers.Where(x => x.objectId == thisOffer.driverId).FirstOrDefault()?.fullName ?? "";
                // Both branches set an image because a reused view still shows the previous row's
                // icon.
                if (thisOffer.isApproved)
                {
                    offerIcon.SetImageResource(Resource.Drawable.check);
                }
                else
                {
                    offerIcon.SetImageResource(Resource.Drawable.rider_mark);
                }


                // Each bind slides the row from 500 pixels to the left back to its place over 400
                // ms, with no vertical movement. Recycled rows are bound too, so rows slide in
                // again while scrolling.
                Android.Views.Animations.Animation animation = new Android.Views.Animations.TranslateAnimation(-(500.0f), 0, 0, 0);
                animation.Duration = 400;
                animation.Start();
                view.StartAnimation(animation);

                return view;
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
                return view;
            }
        }

        /// <summary>
        /// No row object is exposed; the click handlers read offersList by position instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // An out-of-range position throws from the list indexer.
            return offers[position].id;
        }
    }

    /// <summary>
    /// Follows the same flow as MyItemRequestDetailsActivity, with a Rider in place of the Item and
    /// rider-specific fetch, history and notification calls.
    /// </summary>
    [Activity(Label = "MyRiderRequestDetailsActivity")]
    public class MyRiderRequestDetailsActivity : Activity
    {
        private ListView offersListView;

        Rider rider = new Rider();
        OffersRider offer = new OffersRider();
        List<OffersRider> offersList = new List<OffersRider>();

        Driver driver = new Driver();
        List<string> driversIds = new List<string>();
        List<Driver> driversList = new List<Driver>();

        StationsCoreData SQD = new StationsCoreData();
        LoadingView LV = new LoadingView();

        SendPushNotifications SPN = new SendPushNotifications();
        MenuList ML = new MenuList();

        /// <summary>
        /// Static like the item screen's request; its objectId is both the rider id and the key for
        /// the offers.
        /// </summary>
        public static Requests request = new Requests();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.MyRiderRequestDetails);

            ImageView icon = FindViewById<ImageView>(Resource.Id.icon);

            TextView nameTxt = FindViewById<TextView>(Resource.Id.nameTxt);
            TextView destinationTxt = FindViewById<TextView>(Resource.Id.destinationTxt);
            TextView timeTxt = FindViewById<TextView>(Resource.Id.timeTxt);

            offersListView = FindViewById<ListView>(Resource.Id.offersListView);

            Button succeddBtn = FindViewById<Button>(Resource.Id.succeedBtn);
            Button deleteBtn = FindViewById<Button>(Resource.Id.deleteBtn);

            Button menuBtn = FindViewById<Button>(Resource.Id.menuButton);
            ML.InitializeMenuList(this, menuBtn);

            nameTxt.Text = request.name;
            destinationTxt.Text = SQD.getCityName(request.from); 
            timeTxt.Text = SQD.getCityName(request.to);

            // The click handlers are attached after the fetch starts, so early taps see an empty
            // offersList.
            LV.showLoading(this);
            initlabels();
            getRiderRequestDetails();

            offersListView.ItemClick += OfferClicked;
            succeddBtn.Click += SuccessBtn_Click;
            deleteBtn.Click += DeleteBtn_Click;
        }

        private void initlabels()
        {
        }

        private void getRiderRequestDetails()
        {
            Task workerTask = new Task(() =>
            {
                // The fetched rider replaces the field and is the object the success and delete
                // handlers edit and delete.
                rider = rider.getRiderById(request.objectId);
                getOffers();

            });

            workerTask.ContinueWith((t) =>
            {
                if (t.IsFaulted) Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                // The adapter is bound even after a fault, using whatever the lists hold by then.
                offersListView.Adapter = new OfferAdapter_Rider(this, offersList, driversList);
                LV.HideLoading();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            workerTask.Start();
        }

        private void getOffers()
        {
            // Runs on the worker task; it gathers one driverId per offer and loads those drivers
            // in one call.
            offersList = offer.getOffersForRider(request.objectId);
            foreach (var offer in offersList)
            {
                driversIds.Add(offer.driverId);
            }

            driversList = driver.getDriversByIds(driversIds);

            System.Console.Error.Write(offersList.Count);
        }

        /// <summary>
        /// An approved offer opens the driver dialog; any other offer opens the accept dialog.
        /// </summary>
        private void OfferClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            System.Console.Write(offersList[e.Position].driverId);
            if (offersList[e.Position].isApproved)
            {
                showDriverInfor(offersList[e.Position].driverId);
            }
            else
            {
                showOfferAlert(e.Position);
            }
        }

        /// <summary>
        /// Requires an approved offer. It saves the request as status 1, deletes unapproved offers,
        /// copies the last approved offer's price onto the rider, writes the rider to history with
        /// that offer's driverId, deletes the rider, and then notifies that driver.
        /// </summary>
        void SuccessBtn_Click(object sender, EventArgs e)
        {
            if (!offersList.Any(o => o.isApproved))
            {
                Toast.MakeText(this, GetString(Resource.String.acceptOfferFirst), ToastLength.Long).Show();
                return;
            }
            Task workerTask = new Task(() =>
            {
                rider.status = 1;

                //Request
                request.status = 1;
                RequestCoreData RQD = new RequestCoreData();
                RQD.updateCoreRequest(request);

                //Offers
                OffersRider theOffer = new OffersRider();

                foreach(var offer in offersList)
                {
                    if(!offer.isApproved)
                    {
                        offer.deleteOffer(offer.objectId);
                    }
                    else
                    {
                        rider.price = offer.price;
                        theOffer = offer;
                    }
                }

                rider.price = theOffer.price;
                // History is written before the delete, so if writing history throws, the rider is
                // not deleted and the task faults into the connection toast.
                rider.addRiderToHistory(rider, theOffer.driverId); // To details
                rider.deleteRider(rider); // FROM MAIN

                // Only drivers whose objectId equals the accepted offer's driverId are notified;
                // if none is loaded, no notification is sent.
                foreach (var driver in driversList)
                {
                    if (theOffer.driverId == driver.objectId)
                    {
                        SPN.RiderTravelled_SuccessfullyDriverPaymentNotification(theOffer, rider, driver);
                    }
                }

            });

            // This is how we continue to do more work on the UI thread once the
            // async operation completes.
            //
            workerTask.ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                    return;
                }
                Toast.MakeText(this, GetString(Resource.String.itemSuccessedMessage), ToastLength.Long).Show();
                Intent openMyRequests = new Intent(this, typeof(MyRequestsActivity));
                this.StartActivity(openMyRequests);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Get the async operation going.
            //
            workerTask.Start();
        }

        /// <summary>
        /// Saves the rider with status -1 first, then the request, then deletes every offer. This
        /// screen shows no loading view while that runs.
        /// </summary>
        void DeleteBtn_Click(object sender, EventArgs e)
        {
            Task workerTask = new Task(() =>
            {
                // delete the rider
                rider.status = -1;
                rider.editRider(rider);

                // Request
                request.status = -1;
                RequestCoreData RQD = new RequestCoreData();
                RQD.updateCoreRequest(request);

                

                foreach (var offer in offersList)
                {
                    offer.deleteOffer(offer.objectId);
                }
            });

            // This is how we continue to do more work on the UI thread once the
            // async operation completes.
            //
            workerTask.ContinueWith((t) =>
            {
                // After a failure the screen stays open, and the saves that already ran remain.
                if (t.IsFaulted)
                {
                    Toast.MakeText(this, GetString(Resource.String.e_InternetConnection), ToastLength.Long).Show();
                    return;
                }
                Toast.MakeText(this, GetString(Resource.String.itemDeleteMessage), ToastLength.Long).Show();
                Intent openMyRequests = new Intent(this, typeof(MyRequestsActivity));
                this.StartActivity(openMyRequests);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Get the async operation going.
            //
            workerTask.Start();
        }

        /// <summary>
        /// Yes accepts the captured offer in the background and opens the driver dialog right away;
        /// no does nothing.
        /// </summary>
        void showOfferAlert(int position)
        {
            OffersRider offer = offersList[position];

            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.itemInfor));
            alert.SetMessage(offer.comments);
            alert.SetNegativeButton(GetString(Resource.String.no), (c, e) =>
            {

            });
            alert.SetPositiveButton(GetString(Resource.String.yes), (c, e) =>
            {
                AfterAcceptingOfferUpdates(offer);
                showDriverInfor(offer.driverId);

            });
            RunOnUiThread(() => { alert.Show(); });
        }

        /// <summary>
        /// Same rule as the item screen: the driver is notified, this offer is saved as approved,
        /// and approved offers from any other driver are saved as unapproved.
        /// </summary>
        void AfterAcceptingOfferUpdates(OffersRider offer)
        {
            Task workerTask = new Task(() =>
            {
                // First() throws when the driver is not loaded; in that case nothing is notified
                // or saved and the error toast is shown.
                Driver theDriver = driversList.Where(x => x.objectId == offer.driverId).First();
                SPN.AcceptedOfferRiderDriverNotification(offer, rider, theDriver);
                offer.isApproved = true;
                offer.editOffer(offer);

                foreach (var off in offersList)
                {
                    if (off.driverId != offer.driverId)
                    {
                        if (off.isApproved)
                        {
                            off.isApproved = false;
                            off.editOffer(off);
                        }
                    }
                }
            });

            // This is how we continue to do more work on the UI thread once the
            // async operation completes.
            //
            workerTask.ContinueWith((t) =>
            {
                Toast.MakeText(this, GetString(t.IsFaulted ? Resource.String.e_InternetConnection : Resource.String.offerUpdatedMessage), ToastLength.Long).Show();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Get the async operation going.
            //
            workerTask.Start();
        }

        /// <summary>
        /// Returns without a dialog when the driver is not in driversList.
        /// </summary>
        void showDriverInfor(string driverId)
        {
            var driver = driversList.Where(x => x.objectId == driverId).FirstOrDefault();
            if (driver == null) return;

            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.driverInfor));
            alert.SetMessage(driver.fullName + "\n 0" + driver.mobile);
            alert.SetNegativeButton(GetString(Resource.String.callDriver), (c, e) =>
            {
                CallDriver(driver.mobile.ToString());
            });
            alert.SetPositiveButton(GetString(Resource.String.chatDriver), (c, e) =>
            {
                ChatDriver(driver.mobile.ToString());
            });
            RunOnUiThread(() => { alert.Show(); });
        }

        /// <summary>
        /// Dials +966 followed by the number through ActionView; failures are only logged.
        /// </summary>
        void CallDriver(string mobile)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("tel:+966" + mobile);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Opens a chooser for an smsto: URI restricted to one package; failures are only logged.
        /// </summary>
        void ChatDriver(string mobile)
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("smsto:+966" + mobile);
                Intent intent = new Intent(Intent.ActionSendto, uri);
                intent.SetPackage("com.whatsapp");
                StartActivity(Intent.CreateChooser(intent, ""));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Same binding as OfferAdapter_Item but inflates MyRiderRequestDetailsCell. It holds the lists
    /// passed by the rider screen's fetch continuation.
    /// </summary>
    [Activity(Label = "OfferAdapter_Rider")]
    public class OfferAdapter_Rider : BaseAdapter
    {
        Android.App.Activity activity;
        List<OffersRider> offers = new List<OffersRider>();
        List<Driver> drivers = new List<Driver>();

        public OfferAdapter_Rider(Android.App.Activity activity, List<OffersRider> offers, List<Driver> drivers)
        {
            this.activity = activity;
            this.offers = offers;
            this.drivers = drivers;
        }

        public override int Count { get { return offers.Count; } }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // Use this to return your custom view for this position
            View view = convertView ??
                        activity.LayoutInflater.Inflate(Resource.Layout.MyRiderRequestDetailsCell, parent, false);

            try
            {
                var thisOffer = offers[position];
                TextView priceTxt = view.FindViewById<TextView>(Resource.Id.priceTxt);
                TextView driverInforTxt = view.FindViewById<TextView>(Resource.Id.driverInforTxt);
                ImageView offerIcon = view.FindViewById<ImageView>(Resource.Id.offerIcon);

                priceTxt.Text = thisOffer.price.ToString();
                // A driver not in the list leaves the name empty.
                driverInforTxt.Text = drivers.Where(x => x.objectId == thisOffer.driverId).FirstOrDefault()?.fullName ?? "";
                if (thisOffer.isApproved)
                {
                    offerIcon.SetImageResource(Resource.Drawable.check);
                }
                else
                {
                    offerIcon.SetImageResource(Resource.Drawable.rider_mark);
                }

                // Slides each bound row in from 500 pixels to the left over 400 ms.
                Android.Views.Animations.Animation animation = new Android.Views.Animations.TranslateAnimation(-(500.0f), 0, 0, 0);
                animation.Duration = 400;
                animation.Start();
                view.StartAnimation(animation);

                return view;
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
                return view;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // An out-of-range position throws from the list indexer.
            return offers[position].id;
        }
    }

}
