/*
 * Lets a user reserve a seat as a rider on the trip held in the public static fields. The add
 * button shows a loader and runs validation plus the backend insert on a background Task; the
 * result comes back through isAdded, IfAddedObjectId and reserNumber. A UI-thread continuation
 * shows the reservation number, disables the button, pushes a notification and stores a local
 * request record. For a trip-bound rider it also restores the contact panels and texts the driver;
 * without a trip it opens MyRequestsActivity.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using System.Threading.Tasks;

namespace Welradex.Droid
{
    [Activity(Label = "AddRiderActivity")]
    public class AddRiderActivity : Activity
    {
        /// <summary>
        /// The six-character reservation number generated for this submit, which the continuation
        /// copies into the view.
        /// </summary>
        private String reserNumber;
        /// <summary>
        /// Set to true only when addNewRider returns a non-empty id, and never reset during the
        /// activity's life.
        /// </summary>
        private bool isAdded = false;
        private String IfAddedObjectId = "";
        RequestCoreData RQD = new RequestCoreData();

        /// <summary>
        /// These are static and shared by all instances. OnCreate shows rider.reservationNumber
        /// from the static rider before any submit, and a successful submit replaces rider.
        /// </summary>
        public static Trip trip = new Trip();
        public static Driver driver = new Driver();
        public static Rider rider = new Rider();

        private EditText riderName;
        private EditText riderMobile;
        private EditText riderAge;
        private Button addRiderBtn;
        private TextView drivermobile;
        private TextView reservationNumber;
        private LinearLayout view;

        private  LinearLayout afterAddingInfo;
        private  LinearLayout afterAddingBtn;

        LoadingView LV = new LoadingView();
        Validations validate = new Validations();
        StationsCoreData SCD = new StationsCoreData();
        SendPushNotifications SPN = new SendPushNotifications();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.add_rider_layout);

            riderName = FindViewById<EditText>(Resource.Id.addRiderName);
            riderMobile = FindViewById<EditText>(Resource.Id.addRiderMobile);
            riderAge = FindViewById<EditText>(Resource.Id.addRiderAge);
            addRiderBtn = FindViewById<Button>(Resource.Id.addRiderBtn);
            drivermobile = FindViewById<TextView>(Resource.Id.driverMobileView);
            reservationNumber = FindViewById<TextView>(Resource.Id.reservationNumberView);
            
            afterAddingBtn = FindViewById<LinearLayout>(Resource.Id.afterAddingReqAddLi);
            afterAddingInfo = FindViewById<LinearLayout>(Resource.Id.afterAddingReqInformationLi);

            view = FindViewById<LinearLayout>(Resource.Id.RiderView);

            LinearLayout InfoContainer = FindViewById<LinearLayout>(Resource.Id.InformationContainer3);
            LinearLayout ContactsContainer = FindViewById<LinearLayout>(Resource.Id.ContactsContainer3);

            var callDriverBtn = FindViewById<Button>(Resource.Id.CallDriverBtn3);
            var chatDriverBtn = FindViewById<Button>(Resource.Id.ChatDriverBtn3);
            callDriverBtn.Click += (c, e) => this.CallDriver();
            chatDriverBtn.Click += (c, e) => this.ChatDriver();

            // Displays the driver's number with a 0 prepended; for example, 501234567 becomes
            // 0501234567.
            drivermobile.Text = "0"+driver.mobile.ToString();
            reservationNumber.Text = rider.reservationNumber;

            // The post-add panels are detached until a rider is added to a trip, and the
            // continuation puts them back.
            InfoContainer.RemoveView(afterAddingInfo);
            ContactsContainer.RemoveView(afterAddingBtn);

            Window.DecorView.ClearFocus();

            // Each press starts a new Task so the network work stays off the UI thread.
            addRiderBtn.Click += delegate
            {

                Window.DecorView.ClearFocus();
                showLoadingView();
                Task task = new Task(() =>
                {
                    // Name, mobile and age are all required; if any is empty, showAlert("") lists
                    // the blanks.
                    if ((riderName.Text != "" && riderMobile.Text != "") && riderAge.Text != "")
                    {
                        // Checks run in order: mobile format first, then CheckRidersCount on the
                        // age text. Either failure shows its own message and stops.
                        if (!validate.CheckMobile(riderMobile.Text))
                        {
                            string alertMessage = GetString(Resource.String.e_occur) + " \n \n";
                            alertMessage += GetString(Resource.String.e_mobileFormat);


                            showAlert(alertMessage);
                        }
                        else if (!validate.CheckRidersCount(riderAge.Text))
                        {
                            string alertMessage = GetString(Resource.String.e_occur) + " \n \n";
                            alertMessage += GetString(Resource.String.e_ageFormat);

                            showAlert(alertMessage);
                        }
                        else
                        {
                            try
                            {
                                Rider r = new Rider();
                                r.name = riderName.Text;
                                // Int32.Parse throws on text that passed validation but is not an
                                // Int32; the catch then shows the internet-connection alert.
                                r.mobile = Int32.Parse(riderMobile.Text);
                                r.age = Int32.Parse(riderAge.Text);
                                r.tripId = trip.objectId;
                                // A new reservation number is generated on every attempt and
                                // stored on both the record and the field.
                                reserNumber = validate.randomStringWithLength(6);
                                r.reservationNumber = reserNumber;
                                r.onRequestList = true;
                                r.from = trip.from;
                                r.to = trip.to;
                                r.fromZone = trip.fromZone;
                                r.toZone = trip.toZone;
                                r.status = 0;


                                // addNewRider is called on the static rider; a non-empty return is
                                // the new object id.
                                IfAddedObjectId = rider.addNewRider(r);

                                if (IfAddedObjectId != "")
                                {
                                    isAdded = true;
                                    r.objectId = IfAddedObjectId;
                                }


                                // Replaces the static rider even when no id came back, so the
                                // continuation and SMS use this record.
                                rider = r;

                                // A trip-bound rider bumps the trip's addedRidersCounter and saves
                                // the trip. A standalone request notifies drivers instead.
                                if (trip.objectId != "" && isAdded)
                                {
                                    trip.addedRidersCounter++;
                                    trip.editTrip(trip);
                                }
                                else if(isAdded)
                                {
                                    NotifyDriverGoingToThisDistination();
                                }
                                
                                
                                
                            }
                            catch (Exception e)
                            {
                                showAlert(GetString(Resource.String.e_internetConnection));
                            }
                        }

                    }
                    else
                    {
                        showAlert("");
                    }
                }
                );
                // Runs on the UI thread captured in the click handler, after the task completes or
                // faults.
                task.ContinueWith(t =>
                {
                    System.Threading.Tasks.Task.Delay(1000);
                    hideLoadingView();
                    if (isAdded)
                    {
                        showAlert(GetString(Resource.String.rider_added));
                        addRiderBtn.Text = GetString(Resource.String.rider_added);
                        addRiderBtn.SetBackgroundResource(Resource.Drawable.disabled_btn_background);
                        addRiderBtn.Enabled = false;

                        // Shows the number generated in this attempt, replacing the one from the
                        // static rider shown at start.
                        reservationNumber.Text = reserNumber;

                        SPN.AddRiderToTripNotification(rider, trip, driver);


                        // The branch tests the trip's objectId; the item screen tests the item's
                        // tripId.
                        if (trip.objectId != "")
                        {
                            InfoContainer.AddView(afterAddingInfo);
                            ContactsContainer.AddView(afterAddingBtn);
                            this.sendSMS();
                        }
                        else { }

                        // Local copy of the request under the backend id, with type "rider" and
                        // the route taken from the trip.
                        Welradex.Droid.DB_Models.Requests request = new Welradex.Droid.DB_Models.Requests();
                        request.objectId = IfAddedObjectId;
                        request.name = rider.name;
                        request.type = "rider";
                        request.from = trip.from;
                        request.to = trip.to;
                        request.status = 0;
                        request.date = DateTime.Now;

                        RQD.insertCoreRequest(request);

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
                task.Start();

            };
        }
        /// <summary>
        /// Builds a fixed Arabic text with the rider's name and the destination city, then the
        /// rider's mobile with a 0 prepended. It sends the text to driver.mobile.
        /// </summary>
        private void sendSMS()
        {
            //driver
            string driverMassage = "";

            


            driverMassage += "تم اضافة " + rider.name;

            driverMassage += "\n على رحلتك المتجهة إلى "+ SCD.getCityName(trip.to);

            driverMassage += "\n رقم الجوال  ";
            driverMassage += "0" + rider.mobile;
            
            SMS smsService = new SMS();
            smsService.sendMessage(driver.mobile, driverMassage);

        }
        /// <summary>
        /// Empty input lists each blank field. Any other text is shown as given with a trailing
        /// newline, on the UI thread through RunOnUiThread.
        /// </summary>
        private void showAlert(String massage)
        {

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);

            //set message
            if (massage == "")
            {
                alert.SetTitle(GetString(Resource.String.alert));

                string alertMessage = GetString(Resource.String.e_occur) + " \n \n";
                if (riderName.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.e_noName) + " \n";
                }
                if (riderMobile.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.e_noMobile) + " \n";
                }

                if (riderAge.Text == "")
                {
                    alertMessage = alertMessage + GetString(Resource.String.e_noRiderAge) + " \n";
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
        /// The route depends on rider.age: 3 or more sends one city-wide push for rider.from. Below
        /// 3, it fetches driver ids with argument 4 and the rider's fromZone and pushes to each.
        /// </summary>
        private void NotifyDriverGoingToThisDistination() {

            if (rider.age >= 3)
            {
                SPN.NewRiderRequestCityDriversNotification(rider, rider.from);
            }
            else {

                var driversIds = trip.getTripsDriversId_From_To_RangeDate_Zone(4,rider.fromZone);

                
                foreach (String driverId in driversIds)
                {
                    SPN.NewRiderRequestDriverNotification(rider, driverId);
                }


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
        /// Opens the dialer on the driver's number with a +966 prefix and only logs exceptions.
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
        /// Sends a sendto intent limited to one package through a chooser, and logs exceptions to
        /// the console.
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
