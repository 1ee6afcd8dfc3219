/*
 * Signs a user in through Parse and mirrors the account into local tables. The login button checks
 * the fields on the UI thread, then logs in on a background Task. Success writes the local user
 * and driver data and sets isLoggedIn. A UI-thread continuation re-enables the button and either
 * opens UserHomeActivity or toasts a failure. Back returns to StartActivity.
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
using Parse;
using System.Threading.Tasks;
using Android.Gms.Ads;


namespace Welradex.Droid
{
    [Activity(Label = "LogInActivity")]
    public class LogInActivity : Activity
    {
        

        LoadingView LV = new LoadingView();
        private EditText userName;
        private EditText password;
        /// <summary>
        /// Cleared at the start of each attempt and set to true only after a successful login and
        /// local sync; the continuation reads it.
        /// </summary>
        private Boolean isLoggedIn = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.sign_in_layout);
            userName = FindViewById<EditText>(Resource.Id.userName_sign_in);
            password = FindViewById<EditText>(Resource.Id.password_sign_in);

            var adView = FindViewById<AdView>(Resource.Id.adViewLogIn);
            var request = new AdRequest.Builder().Build();
            adView.LoadAd(request);

            System.Console.Write(adView.IsLoading);

            var login = FindViewById<Button>(Resource.Id.login_btn);
            login.Click += delegate
            {
                LV.showLoading(this);
                // The button stays disabled for the whole attempt and is re-enabled on a failed
                // field check or in the continuation.
                login.Enabled = false;
                bool c = checkFields();
                if (!c)
                {
                    login.Enabled = true;
                    LV.HideLoading();

                }
                else if (c)
                {
                    


                    Task task = new Task(() =>
                    {

                        // Waits 10 ms before logging in.
                        System.Threading.Tasks.Task.Delay(10).Wait();
                        isLoggedIn = false;


                        try
                        {
                            string username = userName.Text;
                            string passWord = password.Text;
                            Task<ParseUser> loginTask = ParseUser.LogInAsync(username, passWord);

                            // Polls IsCompleted until the login finishes. A faulted task leaves
                            // isLoggedIn false.
                            while (!loginTask.IsCompleted)
                            { }
                            if (!loginTask.IsFaulted) {
                                // If assignCoreUser throws, the catch logs out the Parse user and
                                // isLoggedIn stays false, so the user sees the failure toast.
                                this.assignCoreUser();
                                isLoggedIn = true;

                            }
                        }
                        catch (Exception e)
                        {
                            var massage = e.Message;
                            System.Diagnostics.Debug.WriteLine(massage);
                            ParseUser.LogOut();


                        }

                    }
                    );
                    // The continuation runs on the UI thread captured in the click handler, so it
                    // can enable the button and show toasts.
                    task.ContinueWith(t =>
                    {
                        login.Enabled = true;
                        LV.HideLoading();

                        if (isLoggedIn)
                        {
                            string myMassage = GetString(Resource.String.loginDone);
                            Android.Widget.Toast.MakeText(this, myMassage, Android.Widget.ToastLength.Long).Show();


                            StartActivity(new Intent(Android.App.Application.Context, typeof(UserHomeActivity)));

                        }
                        else {
                            Android.Widget.Toast.MakeText(this, userName.Text + " ليس مستخدم صحيح", Android.Widget.ToastLength.Long).Show();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    task.Start();


                }


            };

            var register = FindViewById<Button>(Resource.Id.register_btn);
            register.Click += (c, e) => this.StartActivity(new Intent(Android.App.Application.Context, typeof(RegisterActivity)));

        }
        /// <summary>
        /// Replaces the default Back behaviour by starting StartActivity instead of finishing this
        /// screen.
        /// </summary>
        public override void OnBackPressed()
        {         
            this.StartActivity(new Intent(Android.App.Application.Context, typeof(StartActivity)));
        }

        /// <summary>
        /// Copies the current Parse user into a Users row with an empty password and a null email
        /// mapped to "". It ensures the local table exists, inserts the row, then syncs the driver.
        /// Exceptions are rethrown to the login task.
        /// </summary>
        public void assignCoreUser() {

            
            try
            {
                


                Users user = new Users();
                user.objectId = ParseUser.CurrentUser.ObjectId;
                user.userName = ParseUser.CurrentUser.Username;
                user.password = "";
                user.isDriver = ParseUser.CurrentUser.Get<bool>("isDriver");
                var mail = ParseUser.CurrentUser.Email;
                user.email = mail != null ? mail : "";

                UserCoreData UCD = new UserCoreData();
                UCD.createCoreUsersTable();
                UCD.insertCoreUser(user);

                assignCoreDriver(user);


            }
            catch (Exception)
            {
                
                
                    throw;
               
            }
            
        }

        /// <summary>
        /// A user already flagged isDriver has the driver record fetched and stored locally.
        /// Otherwise a driver record is created for the user. On success it is fetched, stored
        /// locally, and the Parse user is saved with isDriver true, polling until the save
        /// completes.
        /// </summary>
        public void assignCoreDriver(Users user)
        {
            

            DriverCoreData DCD = new DriverCoreData();

            if (user.isDriver == true)
            {
                Driver D = new Driver();

                Driver driver = D.getDriverByUserId(user.objectId);
                DCD.createCoreDriversTable();
                DCD.assignDriver(driver);
            }
            else {
                Driver D = new Driver();
                D.userId = ParseUser.CurrentUser.ObjectId;
                bool isCreated = D.addNewDriver(D);

                if (isCreated)
                {
                    D = D.getDriverByUserId(user.objectId);
                    DCD.assignDriver(D);

                    ParseUser currentUser = ParseUser.CurrentUser;
                    currentUser["isDriver"] = true;
                    Task addDriver = currentUser.SaveAsync();
                    while (!addDriver.IsCompleted)
                    { }

                }


            }

        }
        /// <summary>
        /// Returns false and shows an alert when either field is empty, or when either is shorter
        /// than 5 characters. For example, "abcd" fails the length rule.
        /// </summary>
        private bool checkFields() {

            if (string.IsNullOrEmpty(userName.Text) || string.IsNullOrEmpty(password.Text))
            {
                this.showAlert(GetString(Resource.String.signInEmpt));
                return false;
            }
            else if (userName.Text.Length < 5 || password.Text.Length < 5)
            {
                this.showAlert(GetString(Resource.String.signLessDigit));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shows a one-button alert with the given text, posted with RunOnUiThread.
        /// </summary>
        private void showAlert(String message)
        {

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);

            //set message
            alert.SetTitle(GetString(Resource.String.alert));
            alert.SetMessage(message);

            alert.SetPositiveButton(GetString(Resource.String.ok), (senderAlert, args) => {

            });

            RunOnUiThread(() => {
                alert.Show();
            });
        }

    }
}
