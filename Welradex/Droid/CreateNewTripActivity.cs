/*
 * Collects the details of a new trip, checks them and saves the trip in the background. The trip
 * draft, its two stations and the driver are static fields, so they outlive each instance of this
 * screen. The city and date screens are started from here. TripDateActivity writes its choice into
 * the static trip and starts this screen again, and FillFieldsAndButtons then redraws the form.
 * OnPause copies the form back into the draft through updateTrip. The create button runs
 * updateTrip, then validate, then a confirmation dialog, then createNewTrips.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "CreateNewTripActivity")]
    public class CreateNewTripActivity : Activity
    {
        private Button menuDropList, confirmedTripButton, notConfirmedTripButton, fromButton, toButton, dateButton, createTripButton;
        private Switch isAccpetItems;
        private EditText car, ridersCount, price, comments;
        private DriverCoreData DCD = new DriverCoreData();
        public HijriDate HD = new HijriDate();
        /// <summary>
        /// Written by createNewTrip on a worker thread and read by the continuation in
        /// createNewTrips; false means the save returned false or threw.
        /// </summary>
        public bool isNewTripAdded = false;
        private LoadingView LV = new LoadingView();
        private MenuList ML = new MenuList();
        /// <summary>
        /// Static so the draft survives new instances of this screen; TripDateActivity sets
        /// trip.date directly before starting this screen again.
        /// </summary>
        public static Trip trip = new Trip();
        public static Stations from = new Stations();
        public static Stations to = new Stations();
        public static Drivers driver = new Drivers();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CreateNewTrip);
            // Reloaded on every OnCreate, so the static driver holds the locally stored driver
            // record whenever the form opens.
            driver = DCD.getCoreDriver();
            confirmedTripButton = FindViewById<Button>(Resource.Id.confirmedTripButton);
            notConfirmedTripButton = FindViewById<Button>(Resource.Id.notConfirmedTripButton);
            // The view Id doubles as a chosen flag: 0 means not picked, and a click sets it to 1;
            // validate reports a missing status while both Ids are 0.
            notConfirmedTripButton.Id = 0;
            confirmedTripButton.Id = 0;
            notConfirmedTripButton.SetBackgroundColor(Color.Rgb(212, 214, 212));
            confirmedTripButton.SetBackgroundColor(Color.Rgb(212, 214, 212));
            fromButton = FindViewById<Button>(Resource.Id.fromButton);
            toButton = FindViewById<Button>(Resource.Id.toButton);
            dateButton = FindViewById<Button>(Resource.Id.dateButton);
            createTripButton = FindViewById<Button>(Resource.Id.createTripButton);
            car = FindViewById<EditText>(Resource.Id.carTextField);
            ridersCount = FindViewById<EditText>(Resource.Id.ridersCountTextField);
            price = FindViewById<EditText>(Resource.Id.priceTextField);
            comments = FindViewById<EditText>(Resource.Id.commentsTextField);
            isAccpetItems = FindViewById<Switch>(Resource.Id.acceptItemsSwitch);

            // Writes straight into the static trip, so the switch state is kept even without a
            // later updateTrip call.
            isAccpetItems.CheckedChange += (sender, e) =>
            {
                trip.acceptItems = e.IsChecked;
            };

            menuDropList = FindViewById<Button>(Resource.Id.createTripDropDownMenu);
            ML.InitializeUserMenuList(this, menuDropList);

            confirmedTripButton.Click += (c, e) =>
            {
                ConfirmedClicked();
            };
            notConfirmedTripButton.Click += (c, e) =>
            {
                NotconfirmedClicked();
            };

            Window.DecorView.ClearFocus();
            // Refills the form from the static trip, stations and driver, so coming back from the
            // city or date screen shows the earlier entries.
            FillFieldsAndButtons();

            fromButton.Click += (c, e) =>
            {
                // The number given to CitiesListActivity marks which end of the trip is being
                // picked: 1 for the from button, 2 for the to button.
                CitiesListActivity.isFromCreate = true;
                CitiesListActivity.fromCreateNumber = 1;
                StartActivity(new Intent(Application.Context, typeof(CitiesListActivity)));
            };
            toButton.Click += (c, e) =>
            {
                CitiesListActivity.isFromCreate = true;
                CitiesListActivity.fromCreateNumber = 2;
                StartActivity(new Intent(Application.Context, typeof(CitiesListActivity)));
            };
            dateButton.Click += (c, e) =>
            {
                StartActivity(new Intent(Application.Context, typeof(TripDateActivity)));
            };

            createTripButton.Click += (c, e) =>
            {
                Window.DecorView.ClearFocus();
                // The fields are copied into trip first, because validate checks the trip values
                // and not the text boxes.
                updateTrip();
                if (validate(true))
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle(GetString(Resource.String.confirmCreateTripTitle));
                    alert.SetMessage(GetString(Resource.String.confirmCreateTripMessage));
                    alert.SetNegativeButton(GetString(Resource.String.NegativeText), (senderAlert, args) => { });
                    // Saving starts only after the user confirms in this dialog; the negative
                    // button does nothing.
                    alert.SetPositiveButton(GetString(Resource.String.PositiveText), (senderAlert, args) =>
                    {
                        createNewTrips();
                    });
                    this.RunOnUiThread(() => { alert.Show(); });
                }
            };
        }

        private void ConfirmedClicked()
        {
            // Green marks the chosen status and grey the other one; status 1 is confirmed and 0 is
            // not confirmed.
            confirmedTripButton.SetBackgroundColor(Color.Rgb(85, 153, 94));
            notConfirmedTripButton.SetBackgroundColor(Color.Rgb(212, 214, 212));
            trip.status = 1;
            confirmedTripButton.Id = 1;
        }

        private void NotconfirmedClicked()
        {
            notConfirmedTripButton.SetBackgroundColor(Color.Rgb(85, 153, 94));
            confirmedTripButton.SetBackgroundColor(Color.Rgb(212, 214, 212));
            trip.status = 0;
            notConfirmedTripButton.Id = 1;
        }

        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so the back key opens the trip type screen instead
            // of closing this activity.
            StartActivity(new Intent(Application.Context, typeof(createTripTypeActivity)));
        }

        private void createNewTrips()
        {
            LV.showLoading(this);
            // The task is created unstarted so that the continuation is attached before it runs.
            // createNewTrip runs on a pool thread, and the continuation runs on the
            // synchronization context captured here on the UI thread, so it can show toasts and
            // dialogs.
            Task createTask = new Task(() =>
            {
                createNewTrip();
            });
            createTask.ContinueWith(t =>
            {
                // ContinueWith waits for the task to end, so the flag already holds the result of
                // the save.
                if (isNewTripAdded)
                {
                    Toast.MakeText(this, GetString(Resource.String.tripCreatedSuccessMessage), ToastLength.Long).Show();
                    StartActivity(new Intent(Application.Context, typeof(UserHomeActivity)));
                }
                else
                {
                    showAlert(GetString(Resource.String.tripCreatedUnSuccessMessage));
                }
                LV.HideLoading();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            createTask.Start();
        }

        public void FillFieldsAndButtons()
        {
            fromButton.Text = from.name;
            toButton.Text = to.name;
            dateButton.Text = HD.getHijriDateString(trip.date);
            // An empty trip car falls back to the driver's stored car type, so a fresh draft shows
            // the car from the profile.
            car.Text = trip.car == "" ? driver.carType : trip.car;
            ridersCount.Text = trip.numberOfRiders.ToString();
            price.Text = trip.price.ToString();
            comments.Text = trip.comment;
            isAccpetItems.Checked = trip.acceptItems;
        }

        /// <summary>
        /// Copies the form into the static trip; it is called before validation and on every
        /// OnPause.
        /// </summary>
        private void updateTrip()
        {
            trip.driverId = driver.objectID;
            trip.from = from.number;
            trip.to = to.number;
            trip.car = car.Text;
            try
            {
                // Any text that int.Parse rejects, such as an empty box or "12a", becomes 0
                // through the catch, and validate then reports it as missing; "150" is stored as
                // 150.
                trip.price = price.Text != null ? int.Parse(price.Text) : 0;
            }
            catch (Exception)
            {
                trip.price = 0;
            }
            try
            {
                trip.numberOfRiders = ridersCount.Text != null ? int.Parse(ridersCount.Text) : 0;
            }
            catch (Exception)
            {
                trip.numberOfRiders = 0;
            }
            trip.comment = comments.Text;
        }

        public void createNewTrip()
        {
            try
            {
                // The zones and the sort factor are worked out just before saving, so they match
                // the final from city, to city and driver.
                StationsCoreData SCD = new StationsCoreData();
                trip.fromZone = SCD.getCityZone(trip.from);
                trip.toZone = SCD.getCityZone(trip.to);
                trip.sortFactor = calculateSortFactor(driver);
                bool added = trip.addNewTrip(trip);
                isNewTripAdded = added;
            }
            catch (Exception)
            {
                isNewTripAdded = false;
            }
        }

        /// <summary>
        /// Builds one message line for each failed check. With showError, a missing driver name or
        /// mobile takes precedence over field errors and shows its own alert. Without showError,
        /// only the field checks decide the result.
        /// </summary>
        public bool validate(bool showError)
        {
            string errorText = "";

            if (confirmedTripButton.Id == 0 && notConfirmedTripButton.Id == 0)
            {
                errorText += "\n" + GetString(Resource.String.missingTripStatus);
            }
            if (from.number == 0)
            {
                errorText += "\n" + GetString(Resource.String.missingFromCity);
            }
            if (to.number == 0)
            {
                errorText += "\n" + GetString(Resource.String.missingToCity);
            }
            if (trip.car == "")
            {
                errorText += "\n" + GetString(Resource.String.missingTripCar);
            }
            if (trip.numberOfRiders == 0)
            {
                errorText += "\n" + GetString(Resource.String.missingRidersCount);
            }
            if (trip.price == 0)
            {
                errorText += "\n" + GetString(Resource.String.missingPrice);
            }
            if (trip.comment == "")
            {
                errorText += "\n" + GetString(Resource.String.missingComment);
            }
            // This check also fails when neither city is set, since both numbers are then 0.
            if (trip.from == trip.to)
            {
                errorText += "\n" + GetString(Resource.String.sameFromAndTo);
            }

            bool hasErrors = errorText != "";
            if (showError)
            {
                if (driver.mobile.ToString() == "" || driver.fullName == "")
                {
                    showAlert(GetString(Resource.String.missingDriverInfo));
                    return false;
                }
                else if (hasErrors)
                {
                    showAlert(GetString(Resource.String.validationErrorFields) + "\n\n" + errorText);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return !hasErrors;
            }
        }

        private void showAlert(String message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(GetString(Resource.String.msg_alert));
            alert.SetMessage(message);
            alert.SetPositiveButton(GetString(Resource.String.PositiveText), (senderAlert, args) => { });
            this.RunOnUiThread(() => { alert.Show(); });
        }

        public int calculateSortFactor(Drivers driver)
        {
            // Zero trips count as one, so a new driver still gets weight from the rating. Example:
            // rating 4, tripsCounter 0 and ridersCounter 3 give 4*1+3 = 7; with tripsCounter 10
            // the result is 4*10+3 = 43.
            int trips = driver.tripsCounter != 0 ? driver.tripsCounter : 1;
            int sortFactor = driver.rating * trips + driver.ridersCounter;
            return sortFactor;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Saves the field text into the static trip whenever the screen goes to the
            // background, such as when the city or date screen opens, so the next OnCreate can
            // restore it.
            updateTrip();
        }
    }
}
