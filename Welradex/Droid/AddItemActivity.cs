/*
 * Lets a user submit an item request against the trip and driver held in the public static fields.
 * OnCreate binds the views, copies the trip's route into the static item and detaches the post-add
 * panels. Pressing add shows a loader, then a background Task validates the form and inserts the
 * item, reporting through isAdded and IfAddedObjectId. A UI-thread continuation then disables the
 * button and sends a push notification. For a trip-bound item it also restores the panels and
 * texts the driver. It saves a local request record, and when there is no trip it opens
 * MyRequestsActivity.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using System.Threading.Tasks;
using Java.Net;

namespace Welradex.Droid
{
    [Activity(Label = "AddItemActivity")]
    public class AddItemActivity : Activity
    {
        /// <summary>
        /// Set to true only by the background task, once a non-empty object id comes back, and
        /// never reset. After one success every later press in this activity sees true.
        /// </summary>
        private bool isAdded = false;
        /// <summary>
        /// Object id returned by item.addNewItem; an empty string means nothing was stored. The
        /// same id becomes the local request record's objectId.
        /// </summary>
        String IfAddedObjectId = "";

        LoadingView LV = new LoadingView();
        Validations validate = new Validations();
        StationsCoreData SCD = new StationsCoreData();
        SendPushNotifications SPN = new SendPushNotifications();
        RequestCoreData RQD = new RequestCoreData();

        /// <summary>
        /// These are static, so all instances of this activity share them. OnCreate reads the
        /// driver's mobile and the trip's route from them, and a successful submit replaces item
        /// with the new record.
        /// </summary>
        public static Trip trip = new Trip();
        public static Driver driver = new Driver();
        public static Item item = new Item();

        private EditText itemOwnerName;
        private EditText itemOwnerMobile;
        private EditText itemType;
        private ImageView itemImage;
        private Button addItemBtn;
        private TextView drivermobile;
        private LinearLayout view;

        private LinearLayout afterAddingItemInfo;
        private LinearLayout afterAddingItemBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.add_item_layout);

            itemOwnerName = FindViewById<EditText>(Resource.Id.addItemOwnerName);
            itemOwnerMobile = FindViewById<EditText>(Resource.Id.addItemOwnerMobile);
            itemType = FindViewById<EditText>(Resource.Id.addItemType);
            addItemBtn = FindViewById<Button>(Resource.Id.addItemBtn);
            drivermobile = FindViewById<TextView>(Resource.Id.driverMobileView2);
            itemImage = FindViewById<ImageView>(Resource.Id.itemImage);

            afterAddingItemBtn = FindViewById<LinearLayout>(Resource.Id.afterAddingItemReqAddLi);
            afterAddingItemInfo = FindViewById<LinearLayout>(Resource.Id.afterAddingItemReqInformationLi);



            view = FindViewById<LinearLayout>(Resource.Id.ItemView);

            LinearLayout InfoContainer = FindViewById<LinearLayout>(Resource.Id.InformationContainer2);
            LinearLayout ContactsContainer = FindViewById<LinearLayout>(Resource.Id.ContactsContainer2);

            var callDriverBtn = FindViewById<Button>(Resource.Id.CallDriverBtn2);
            var chatDriverBtn = FindViewById<Button>(Resource.Id.ChatDriverBtn2);

            itemImage.Click += (c, e) => this.changeItemImage();

            callDriverBtn.Click += (c, e) => this.CallDriver();
            chatDriverBtn.Click += (c, e) => this.ChatDriver();

            // Shows the driver's number with a 0 prepended; for example, 501234567 is displayed as
            // 0501234567.
            drivermobile.Text = "0"+driver.mobile.ToString();

            // Both post-add panels are part of the layout but are detached here. The continuation
            // re-adds them only after an item has been added to a trip, so they stay hidden until
            // then.
            ContactsContainer.RemoveView(afterAddingItemBtn);

            InfoContainer.RemoveView(afterAddingItemInfo);

            // Seeds the static item with the trip's route and status 0. The record actually
            // submitted is built separately below from the same trip fields.
            item.from = trip.from;
            item.to = trip.to;
            item.fromZone = trip.fromZone;
            item.toZone = trip.toZone;
            item.status = 0;
            Window.DecorView.ClearFocus();
            // Each press creates a new Task, so validation and the network insert run off the UI
            // thread, while the continuation returns to it.
            addItemBtn.Click += delegate {

                Window.DecorView.ClearFocus();
                showLoadingView();

                Task task = new Task(() =>
                    {


                        // All three fields must be non-empty; otherwise showAlert("") builds a
                        // message listing each blank field.
                        if ((itemOwnerName.Text != "" && itemOwnerMobile.Text != "") && itemType.Text != "")
                        {
                            // Checks run in order: mobile format first, then whether an item
                            // request already exists for the same from/to pair. Only when both
                            // pass is an item built.
                            if (!validate.CheckMobile(itemOwnerMobile.Text))
                            {
                                string alertMessage = GetString(Resource.String.e_occur) + " \n \n";
                                alertMessage += GetString(Resource.String.e_mobileFormat);

                                showAlert(alertMessage);
                            }
                            else if (RQD.HasPreviousItemRequests(trip.from, trip.to))
                            {

                                showAlert(GetString(Resource.String.already_has_item_on_this_drop_off));

                            }
                            else
                            {
                                try
                                {
                                    Item i = new Item();
                                    i.tripId = trip.objectId;
                                    i.ownerName = itemOwnerName.Text;
                                    // A value that passes CheckMobile but is not an Int32 throws
                                    // FormatException or OverflowException. That lands in the
                                    // catch below, which shows the internet-connection alert.
                                    i.ownerMobile = Int32.Parse(itemOwnerMobile.Text);
                                    i.itemType = itemType.Text;
                                    i.onRequestList = true;
                                    i.from = trip.from;
                                    i.to = trip.to;
                                    i.fromZone = trip.fromZone;
                                    i.toZone = trip.toZone;
                                    i.status = 0;
                                    i.itemImage = "";

                                   

                                    // addNewItem is called on the static item with the new Item as
                                    // its argument; a non-empty result is the stored object id.
                                    IfAddedObjectId = item.addNewItem(i);

                                    if (IfAddedObjectId != "")
                                    {
                                        isAdded = true;
                                        i.objectId = IfAddedObjectId;
                                    }


                                    // The static item now points at the new record, even when no
                                    // id came back, so the continuation, push and SMS all use it.
                                    item = i;

                                    // With a trip id, the trip's item count is bumped and saved.
                                    // With none (a standalone request), drivers on the route's
                                    // zone are notified instead.
                                    if (trip.objectId != "" && isAdded)
                                    {
                                        trip.numberOfItems++;
                                        trip.editTrip(trip);
                                    }
                                    else if(isAdded)
                                    {
                                        NotifyDriverGoingToThisDistination();
                                    }
                                   
                                }
                                catch (Exception e)
                                {
                                    // Any exception while building or saving ends here, and
                                    // isAdded keeps its previous value.
                                    showAlert(GetString(Resource.String.e_InternetConnection));
                                }
                            }
                        }
                        else
                        {
                            showAlert("");
                        }
                    }
                    );
                // FromCurrentSynchronizationContext is captured inside the click handler, on the
                // UI thread, so this continuation can touch views. It runs whether the task
                // finished normally or faulted.
                task.ContinueWith(t =>
                    {
                        hideLoadingView();
                        if (isAdded)
                        {
                            // The button is relabelled and disabled so the same form cannot be
                            // sent twice.
                            showAlert(GetString(Resource.String.item_added));
                            addItemBtn.Text = GetString(Resource.String.item_added);
                            addItemBtn.SetBackgroundResource(Resource.Drawable.disabled_btn_background);
                            addItemBtn.Enabled = false;

                            SPN.AddItemToTripNotification(item, trip, driver);
                           

                            // Only items tied to a trip get the contact panels and an SMS to the
                            // driver; an empty tripId skips both.
                            if (item.tripId != "")
                            {
                                InfoContainer.AddView(afterAddingItemInfo);
                                ContactsContainer.AddView(afterAddingItemBtn);
                                this.sendSMS();
                            }

                            // A local copy of the request, keyed by the backend object id. Its
                            // type "item" separates it from the "rider" records written by
                            // AddRiderActivity.
                            Welradex.Droid.DB_Models.Requests request = new Welradex.Droid.DB_Models.Requests();
                            request.objectId = IfAddedObjectId;
                            request.name = item.itemType;
                            request.type = "item";
                            request.from = item.from;
                            request.to = item.to;
                            request.status = 0;
                            request.date = DateTime.Now;

                            RQD.insertCoreRequest(request);

                            // A standalone request moves on to MyRequestsActivity, while a
                            // trip-bound one stays here showing the driver contacts.
                            if (isAdded && trip.objectId == "")
                            {
                                Intent i = new Intent(this, typeof(MyRequestsActivity));
                                this.StartActivity(i);
                            }


                        }
                        else
                        {
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                // Start is called after ContinueWith is registered; a Task built with new Task
                // does nothing until started.
                task.Start();


            };
        }

        /// <summary>
        /// Launches the system gallery picker over external images, and the result returns through
        /// OnActivityResult.
        /// </summary>
        private void changeItemImage()
        {
            Intent intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            // Set the request code to 1 so when the image is selected, this is the way we will know that it happened .
            StartActivityForResult(intent, 1);
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Reacts only to request code 1 with an OK result and non-null data; any other result
            // is ignored.
            if (requestCode == 1 && resultCode == Result.Ok)
            {
                if (data != null)
                {
                    Android.Net.Uri uri = data.Data;

                    string[] filePath = { MediaStore.Images.ImageColumns.Data };
                    // Queries the media store for the picked image's file-path column and reads
                    // only the first row, then closes the cursor before loading the bitmap.
                    Android.Database.ICursor cursor = ContentResolver.Query(uri, filePath, null, null, null);
                    cursor.MoveToFirst();
                    int columnIndex = cursor.GetColumnIndex(filePath[0]);
                    string picturePath = cursor.GetString(columnIndex);
                    cursor.Close();

                    Android.Content.ContentResolver resolver = this.ContentResolver;
                    Android.Graphics.Bitmap bitmap = Android.Provider.MediaStore.Images.Media.GetBitmap(resolver, uri);

                    // Here you assign the image view of the screen with the URI. It will show the image.
                    itemImage.SetImageURI(uri);
                }
            }
        }
        /// <summary>
        /// Builds a fixed Arabic text with the destination city name from SCD.getCityName(trip.to),
        /// then the owner's mobile as typed. It sends the text to driver.mobile, and is called only
        /// for trip-bound items.
        /// </summary>
        private void sendSMS()
        {
            //driver
            string driverMassage = "";
            driverMassage += "تم اضافة ارسالية لرحلتك المتجهة إلي " + SCD.getCityName(trip.to);

            driverMassage += "\n رقم الجوال  ";
            driverMassage += itemOwnerMobile.Text;

            SMS smsService = new SMS();
            smsService.sendMessage(driver.mobile, driverMassage);
        }
        /// <summary>
        /// Shared alert for every message. An empty string is the cue for missing required fields,
        /// and the method then lists the blanks. Show goes through RunOnUiThread because the method
        /// is called from the background task as well as the continuation.
        /// </summary>
        private void showAlert(String massage)
        {

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);

            //set message
            if (massage == "")
            {
                alert.SetTitle(GetString(Resource.String.alert));

                string alertMessage = GetString(Resource.String.e_occur) + " \n \n";
                // Each blank field adds one line, so a blank name and type give e_occur followed
                // by two lines.
                if (itemOwnerName.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.owner_name_empty) + " \n";
                }
                if (itemOwnerMobile.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.e_mobileFormat) + " \n";
                }

                if (itemType.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.item_type_empty) + " \n";
                }

                alert.SetMessage(alertMessage);
            }
            else
            {
                alert.SetTitle(GetString(Resource.String.alert));

                string alertMessage = massage + " \n";

                alert.SetMessage(alertMessage);



            }
            alert.SetPositiveButton(GetString(Resource.String.ok), (senderAlert, args) => {

            });

            RunOnUiThread(() => {
                alert.Show();
            });
        }
        /// <summary>
        /// Gets driver ids from the trip using the fixed argument 4 and the item's fromZone, then
        /// sends one push per id.
        /// </summary>
        private void NotifyDriverGoingToThisDistination()
        {
            var driversIds = trip.getTripsDriversId_From_To_RangeDate_Zone(4,item.fromZone);
          
            foreach (String driverId in driversIds)
            {
                SPN.NewItemRequestDriverNotification(item, driverId);
            }
        }
        private void showLoadingView()
        {
            LV.showLoading(this);
        }
        private void hideLoadingView()
        {
            LV.HideLoading();
        }

        /// <summary>
        /// Opens the dialer for the driver's number with a +966 prefix. Any exception, such as
        /// having no handler, is only written to the console.
        /// </summary>
        private void CallDriver()
        {
            try
            {
                Android.Net.Uri number = Android.Net.Uri.Parse("tel:+966" + driver.mobile);
                Intent callIntent = new Intent(Intent.ActionView, number);
                this.StartActivity(callIntent);
            }
            catch (Exception c)
            {

                Console.Write(c.Message);
            }
        }
        /// <summary>
        /// Sends a sendto intent to the driver's number, restricted to a single package by
        /// SetPackage and wrapped in a chooser. Exceptions go to the console.
        /// </summary>
        private void ChatDriver()
        {

            try
            {
                Android.Net.Uri smsUri = Android.Net.Uri.Parse("smsto:+966" + driver.mobile);
                Intent sms = new Intent(Intent.ActionSendto, smsUri);
                sms.SetPackage("com.whatsapp");
                StartActivity(Intent.CreateChooser(sms, ""));
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);
            }





        }
    
    }
}
