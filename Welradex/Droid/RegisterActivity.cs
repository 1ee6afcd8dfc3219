/*
 * Sign-up screen: collects a username, password and confirmation, checks them locally, then
 * registers a Parse user with isDriver set to false. The Register click runs validateInput, which
 * shows an alert and stops at the first failed rule. It then runs registerNewUser, which disables
 * the button, shows the loading dialog and signs up on a background task. A continuation on the UI
 * thread then shows the outcome, re-enables the button and hides the loader. The task and
 * continuation communicate through isSignedup and isTaken.
 */
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "RegisterActivity")]
    public class RegisterActivity : Activity
    {
        TextView username;
        TextView password;
        TextView confirmPassword;
        Button registerBtn;
        Button BackButton;
        LoadingView LV = new LoadingView();


        /// <summary>
        /// Both start false and are assigned only after SignUpAsync completes; an exception before
        /// that point leaves their earlier values.
        /// </summary>
        bool isSignedup = false;
        bool isTaken = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RegisterPage);

            username = FindViewById<TextView>(Resource.Id.signUpUserName);
            password = FindViewById<TextView>(Resource.Id.signUpPassword);
            confirmPassword = FindViewById<TextView>(Resource.Id.signUpConfirmPassword);
            registerBtn = FindViewById<Button>(Resource.Id.registerBtn);
            BackButton = FindViewById<Button>(Resource.Id.signUpBack);


            BackButton.Click += delegate
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(LogInActivity)));

            };
            //Click on Register Button
            registerBtn.Click += delegate
            {
                // Validate User Input 
                if (!validateInput())
                {
                   
                    return;

                }
                
                //Register a new user
                registerNewUser();
            };

          
        }
        private void registerNewUser()
        {
            registerBtn.Enabled = false;
            LV.showLoading(this);
            // Created unstarted so the continuation can be attached before t.Start() runs it.
            Task t = new Task(() =>
            {
               Task.Delay(10).Wait();
                try
                {
                    //Register New User
                    var user = new Parse.ParseUser()
                    {
                        Username = username.Text,
                        Password = password.Text

                    };
                    user["isDriver"] = false;
                    Task task = user.SignUpAsync();
                    // Busy-waits on the background thread until SignUpAsync finishes, so IsFaulted
                    // and Exception are final when read.
                    while (!task.IsCompleted) { }
                    isSignedup = (!task.IsFaulted);
                    // True only for a faulted sign-up whose inner exception is a ParseException
                    // with code UsernameTaken. Any other failure leaves it false, and the
                    // continuation reports that as a connection problem.
                    isTaken = task.IsFaulted && (task.Exception.InnerException as Parse.ParseException)?.Code == Parse.ParseException.ErrorCode.UsernameTaken;
                }
                catch (Parse.ParseException e)
                {
                    Parse.ParseException.ErrorCode x = e.Code;

                }
                catch (Java.Lang.Exception ex)
                {
                }
            });

            //***When Task t Finishes**** start StartActivity
            t.ContinueWith((task) =>
            {                
                // FromCurrentSynchronizationContext, captured while registerNewUser runs on the UI
                // thread, makes this continuation run on the UI thread, so touching registerBtn
                // here is allowed.
                if (!isSignedup)
                {
                   
                    showAlert(GetString(isTaken ? Resource.String.userAlreadyExists : Resource.String.e_InternetConnection));
                   
                }
                else if (isSignedup)
                {
                    
                    //Show Success Dialog Message
                    showAlert(GetString(Resource.String.registeredSuccesfully));
                                        
                }
                registerBtn.Enabled = true;
                LV.HideLoading();
            
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // start the task t
            t.Start();
        }
        //********validateInput() Function Returns True if Everything is OK--False if there is Any Problem***** 
        private bool validateInput()
        {
            //Empty fields
            if (username.Text == "" || password.Text == "" || confirmPassword.Text == "")
            {

                showAlert(GetString(Resource.String.pleaseInputEmpty));

                return false;
            }
            //Username Contains spaces or special characters
            if (!Regex.IsMatch(username.Text, "^[a-zA-Z0-9]+$"))
            {

                // Only ASCII letters and digits pass, e.g. "driver01" passes while "driver 01" or
                // "driver_01" fail.
                showAlert(GetString(Resource.String.usernameNotValid));
                return false;
            }
            //User Name or password less than 5 chars
            if (username.Text.Length < 5 || password.Text.Length < 5 || confirmPassword.Text.Length < 5 )
            {
                // One message covers any of the three fields being shorter than 5 characters, e.g.
                // a 4-character password.
                showAlert(GetString(Resource.String.userNameShort));
                return false;
            }

            //Check if confirmation password is NOT matching
            if (password.Text != confirmPassword.Text)
            {

                showAlert(GetString(Resource.String.passwordNo));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds a single-button dialog and shows it through RunOnUiThread, so both the click
        /// handler and the continuation can call it.
        /// </summary>
        private void showAlert(String message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.Update_Available));
            alert.SetMessage(message);

            alert.SetPositiveButton(GetString(Resource.String.Ok), (senderAlert, args) =>
            {

            });

            RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

    }
}
