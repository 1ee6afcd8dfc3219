/*
 * Lets a driver view and edit their profile. OnCreate loads the stored driver and user records,
 * fills the form, and wires the image, city and save buttons. Saving validates the form and copies
 * it into a Driver object that keeps the stored rating and counters. That object is sent in a
 * background task. On success, the local driver record is replaced, a registration SMS goes out on
 * the first save, and OneSignal tags are set from the new values.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Database;
using Android.Provider;
using Android.Graphics;
using System.Net;
using Com.OneSignal;


namespace Welradex.Droid
{
    [Activity(Label = "MyInfoActivity")]
    public class MyInfoActivity : Activity
    {
        private EditText  username,fullName, mobile, car, nationalID;
        private ImageView rating;
        private ImageView userImage;
        private Button SaveButton, menuDropList, myCityButton;
        /// <summary>
        /// driver is the outgoing copy built by updateDriverFromFields; coreDriver and coreUser are
        /// the stored records read in OnCreate.
        /// </summary>
        private Driver driver = new Driver();
        private Drivers coreDriver = new Drivers();
        private Users coreUser = new Users();
        private DriverCoreData DCD = new DriverCoreData();
        private UserCoreData UCD = new UserCoreData();
        private LoadingView LV = new LoadingView();
        private Validations validations = new Validations();
        private MenuList ML = new MenuList();
        private SMS sms = new SMS();
        /// <summary>
        /// Static so a city set elsewhere survives into a new instance of this screen; assignFields
        /// reloads it from the stored driver only while its number is 0.
        /// </summary>
        public static Stations myCity = new Stations();
        private bool isMobileChanged = false;
        /// <summary>
        /// Set when the stored driver has no full name, and cleared after the first successful save
        /// sends the SMS.
        /// </summary>
        private bool isFirstTime = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.My_info);
            coreDriver = DCD.getCoreDriver();
            coreUser = UCD.getCoreUser();
            System.Console.WriteLine(coreDriver.city);
            userImage = FindViewById<ImageView>(Resource.Id.userImage);
            username = FindViewById<EditText>(Resource.Id.usernameTextField);
            // The username comes from the stored user and cannot be edited here.
            username.Enabled = false;
            fullName = FindViewById<EditText>(Resource.Id.nameTextViewMyInfo);
            mobile = FindViewById<EditText>(Resource.Id.mobileTextViewMyInfo);
            car = FindViewById<EditText>(Resource.Id.carTypeTextViewMyInfo);
            nationalID = FindViewById<EditText>(Resource.Id.natinalIDTextView);
            rating = FindViewById<ImageView>(Resource.Id.ratingStar);

            userImage.Click += (c, e) =>
            {
                changeUserImage();
            };
            myCityButton = FindViewById<Button>(Resource.Id.myCityButton);

            myCityButton.Click += (c,e) =>
            {
                MyInfoCityActivity.from = 1;
                StartActivity(new Intent(Application.Context, typeof(MyInfoCityActivity)));
            };
            
            SaveButton = FindViewById<Button>(Resource.Id.SaveButton);
            menuDropList = FindViewById<Button>(Resource.Id.menuDroplist);
            ML.InitializeUserMenuList(this, menuDropList);
            if (coreDriver.fullName == "")
            {
                isFirstTime = true;
            }
            // assignFields runs before the TextChanged handler below is attached, so filling the
            // mobile box does not set isMobileChanged; only later edits set it.
            assignFields();

            SaveButton.Click += (c, e) =>
             {
                 Window.DecorView.ClearFocus();

                 // Nothing is copied or sent unless every field passes; validate shows the errors
                 // itself.
                 if (validate(true))
                 {
                    updateDriverFromFields();
                    updateDriverInfo();
                 }
             };

            mobile.TextChanged += (sender, e)=> 
            {
                isMobileChanged = true;
            };
        }

        private void changeUserImage()
        {
            Intent pickIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            // Request code 1 is the value OnActivityResult checks to recognise the picked image.
            StartActivityForResult(pickIntent, 1);
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            // Cancelled picks and results without data are ignored.
            if ((requestCode == 1) && (resultCode == Result.Ok) && (data != null))
            {
                Android.Net.Uri uri = data.Data;
                string[] projection = { MediaStore.Images.Media.InterfaceConsts.Data };
                ICursor cursor = ContentResolver.Query(uri, projection, null, null, null);
                cursor.MoveToFirst();
                int columnIndex = cursor.GetColumnIndex(projection[0]);
                string filePath = cursor.GetString(columnIndex);
                cursor.Close();
                
                 ContentResolver content = ContentResolver;
                 Bitmap myBitmap = MediaStore.Images.Media.GetBitmap(content, uri);

                using (WebClient WC = new WebClient())
                {
                }
                // The chosen image is only shown in the view, from its URI.
                userImage.SetImageURI(uri);
                
            }

        }
        private void uploadUserImage()
        {
             using (WebClient WC = new WebClient())
            {

            }
        }

        public void assignFields()
        {
            StationsCoreData SCD = new StationsCoreData();
            try
            {
                // int.Parse throws on a non-numeric stored city, and the catch then shows a prompt
                // label in place of a city name.
                if (myCity.number == 0)
                    myCity = SCD.getCityByNumber(int.Parse(coreDriver.city));
                myCityButton.Text = myCity.name;
            }catch
            {
                myCityButton.Text = "اختد مدينتك";
                System.Console.WriteLine("invalide City");
            }
            username.Text = coreUser.userName;
            fullName.Text = coreDriver.fullName;
            // The stored mobile is an int without the leading zero, so a zero is added for
            // display: 512345678 shows as 0512345678.
            mobile.Text = "0" + coreDriver.mobile.ToString();
            car.Text = coreDriver.carType;
            nationalID.Text = coreDriver.nationalID;
            try
            {
                // The star image is found by name through reflection: rating 3 looks up the
                // drawable field Star3. If no such field exists, GetField returns null, the call
                // on it throws, and the catch leaves the image unchanged.
                string imageName = "Star" + coreDriver.rating;
                int rateID = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);
                rating.SetImageResource(rateID);
            }catch(Exception)
            {
                
            }
        }

        public bool validate(bool showError)
        {
            string errorText = "";
            
            if (username.Text == "")
            {
                errorText += "\n"+ GetString(Resource.String.missingusername);
            }
            if (fullName.Text == "")
            {
                errorText += "\n" + GetString(Resource.String.missingNmae);
            }

            // Validations judges the mobile and national ID formats; the other fields are only
            // checked for being empty.
            if (!validations.CheckMobile(mobile.Text))
            {
                errorText += "\n" + GetString(Resource.String.wrongMobile);
            }
            if (!validations.CheckNationalID(nationalID.Text))
            {
                errorText += "\n" + GetString(Resource.String.worngNationalID);
            }
            if (car.Text == "")
            {
                errorText += "\n" + GetString(Resource.String.missingCar);
            }

            bool hasErrors = errorText != "";
            if (showError)
            {
                if (hasErrors)
                {
                    showAlert(GetString(Resource.String.validationErrorFields) + "\n\n" + errorText);
                    return false;
                }else
                {
                    return true;
                }
            }else
            {
                return !hasErrors;
            }
        }
        
        public void updateDriverFromFields()
        {
            // Only the name, mobile, car, national ID and city come from the form; the ids, rating
            // and counters are carried over from the stored driver, so a save does not reset them.
            driver.userId = coreUser.objectId;
            driver.objectId = coreDriver.objectID;
            driver.fullName = fullName.Text;
            // Parsing drops the leading zero again: 0512345678 becomes 512345678.
            driver.mobile = Int32.Parse(mobile.Text);
            driver.carType = car.Text;
            driver.nationalID = nationalID.Text;
            driver.city = myCity.number.ToString();
            driver.rating = coreDriver.rating;
            driver.tripsCounter = coreDriver.tripsCounter;
            driver.itemsCounter = coreDriver.itemsCounter;
            driver.ridersCounter = coreDriver.ridersCounter;
            driver.customTripIDs = coreDriver.customTripIDs;

            // Refreshes the star image from the stored rating, with the same name lookup as in
            // assignFields.
            string imageName = "Star" + coreDriver.rating;
            int rateID = (int)typeof(Resource.Drawable).GetField(imageName).GetValue(null);
            rating.SetImageResource(rateID);
        }
        
        public void updateDriverInfo()
        {
            // updated and err are locals captured by both lambdas. The continuation reads them
            // only after the task ends, on the UI synchronization context captured here.
            bool updated = false;
            LV.showLoading(this);
            string err = "";
            Task storeUserInfo = new Task(() =>
            {
                try
                {
                    updated = driver.editDriver(driver);
                    // A failed remote edit returns early, so the local record is left as it was
                    // and no SMS is sent.
                    if (!updated) return;
                    updateCoreDriver();
                    if (isFirstTime)
                    {
                        sendSMS();
                        // Cleared after the SMS call returns, so a later save in this instance
                        // does not send it again.
                        isFirstTime = false;
                    }
                }catch(Exception e)
                {
                    err = e.Message;
                }
            });
            storeUserInfo.ContinueWith(t =>  {
               
                LV.HideLoading();
                if (updated)
                {
                    showAlert(GetString(Resource.String.driverInfoUpdateDataSuccessMessage));
                    // Notification tags are sent only after a successful update, and they use the
                    // values just saved.
                    SetNotificationValues();
                }else
                {
                    // Any exception message from the task is appended on its own line.
                    showAlert(GetString(Resource.String.driverInfoUpdateDataUnSuccessMessage) + (err == "" ? "" : "\n" + err));
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            storeUserInfo.Start();

        }

        public void updateCoreDriver()
        {
            // Replaces the stored driver with the edited copy, so the next OnCreate reads the new
            // values.
            DCD.assignDriver(driver);
        }

        private void showAlert(String message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            // The string resource id is passed directly here, while CreateNewTripActivity passes
            // the text from GetString.
            alert.SetTitle(Resource.String.msg_alert);
            alert.SetMessage(message);
            alert.SetPositiveButton(GetString(Resource.String.PositiveText), (senderAlert, args) => { });
            this.RunOnUiThread(() => { alert.Show(); });
        }

        private void sendSMS()
        {
            // The message text is fixed and ends with the username as shown in the form.
            string SMSText = "";
            SMSText += " تم تسجيلك في تطبيق سيروا بنجاح ";
            SMSText += "\n اسم المستخدم : " + username.Text;

            SMS sms = new SMS();
            sms.sendMessage(driver.mobile, SMSText);
        }

        private void validateMobileNumber()
        {
            string OneTimePassword = validations.randomNumberWithLength(3);
            string SMSText = "رمز التفعيل لتطبيق سيروا : " + OneTimePassword;
            sms.sendMessage(Int32.Parse(mobile.Text), SMSText);

            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            EditText edittext = new EditText(this);
            edittext.SetSingleLine(true);
            edittext.SetRawInputType(Android.Text.InputTypes.TextVariationPassword);
            alert.SetMessage(GetString(Resource.String.validationCodeMessageSended));
            alert.SetTitle(GetString(Resource.String.confirmTitle));
            alert.SetView(edittext);

            alert.SetPositiveButton(GetString(Resource.String.PositiveText), (senderAlert, args) =>
            {
                string validationCode = edittext.Text;
                if (validationCode == OneTimePassword)
                {
                    Toast.MakeText(this, GetString(Resource.String.OneTimePasswordMatches), ToastLength.Long).Show();
                    SaveButton.Enabled = false;
                    updateDriverFromFields();
                    updateDriverInfo();
                    isMobileChanged = false;
                }
                else
                {
                    Toast.MakeText(this, GetString(Resource.String.OneTimePasswordNotMatches), ToastLength.Long).Show();
                }
            });

            alert.SetNegativeButton(GetString(Resource.String.NegativeText), (senderAlert, args) =>
            {

            });
            alert.Show();
        }

        public void SetNotificationValues()
        {
            // The tag values get letter prefixes: mobile 512345678 gives m512345678 and city 7
            // gives c7, while objectId is sent unchanged.
            OneSignal.SendTag("mobile", "m"+driver.mobile);
            OneSignal.SendTag("city", "c"+driver.city);
            OneSignal.SendTag("objectId", driver.objectId);
            OneSignal.PromptLocation();
        }
    }
}
