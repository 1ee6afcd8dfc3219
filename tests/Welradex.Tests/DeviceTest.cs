using System;
using System.IO;
using Android;
using Parse;
using Welradex.Droid;
using Welradex.Services;

namespace Welradex.Tests
{
    /// <summary>
    /// Runs the app on the stand-in device: a Parse store of the test's own, an empty SQLite file,
    /// and the outside servers' stand-in (started once) behind the app's settings.
    /// </summary>
    public abstract class DeviceTest : ParseStoreTest
    {
        protected static readonly OutsideServers Servers = StartServers();
        protected Device device;

        protected DeviceTest()
        {
            File.Delete("WelradexCoreData.db3");
            Servers.ClearLog();
            // screens hand these on through statics, which outlive a test
            CitiesListActivity.citiesList.Clear();
            MyInfoCityActivity.citiesList.Clear();
            AirportsListActivity.airportsList.Clear();
            ImagesController.UsersImages.Clear();
            CreateNewTripActivity.trip = new Trip();
            CreateNewTripActivity.from = new Stations();
            CreateNewTripActivity.to = new Stations();
            AirportSearchActivity.airport = null;
            QuickSearchActivity.from = new Stations();
            QuickSearchActivity.to = new Stations();
            QuickSearchActivity.interval = 1;
            QuickSearchActivity.returnNoTrips = false;
            CitiesListActivity.isFromCreate = false;
            MyInfoActivity.myCity = new Stations();
            CustomSearchPageActivity.city = new Stations();
            AddRiderActivity.trip = new Trip();
            AddRiderActivity.driver = new Driver();
            AddRiderActivity.rider = new Rider();
            AddItemActivity.trip = new Trip();
            AddItemActivity.driver = new Driver();
            AddItemActivity.item = new Item();
            SearchResultListActivity.from = SearchResultListActivity.to = SearchResultListActivity.interval = 0;
            MyInfoCityActivity.from = 0;
            CitiesListActivity.fromCreateNumber = 0;
            Com.OneSignal.OneSignal.Tags.Clear();
        }

        static OutsideServers StartServers()
        {
            var servers = new OutsideServers();
            servers.Start();
            SMS.GatewayURL = servers.HttpURL + "/api/httpSms.aspx";
            SendPushNotifications.ApiURL = servers.HttpURL + "/api/v1/notifications";
            URLs.ServerURL = servers.HttpURL;
            EmailController.SmtpHost = servers.SmtpHost;
            EmailController.SmtpPort = servers.SmtpPort;
            return servers;
        }

        /// <summary>Boots the app from its launcher and answers with the first screen.</summary>
        protected string Boot()
        {
            device = Device.Boot(typeof(MainApplication).Assembly);
            return device.Screen();
        }

        /// <summary>Runs steps of the example's language; answers with the last screen.</summary>
        protected string Steps(params string[] steps)
        {
            string screen = null;
            foreach (string step in steps) screen = device.Step(step);
            return screen;
        }

        /// <summary>Signs a user up on the backend, as RegisterActivity does, and logs in through the
        /// app's log-in screen.</summary>
        protected string LogIn(string name = "driver1", string password = "secret1")
        {
            var user = new ParseUser { Username = name, Password = password };
            user["isDriver"] = false;
            user.SignUpAsync().Wait();
            ParseUser.LogOut();
            if (device == null) Boot();
            return Steps("start LogInActivity", "type userName_sign_in " + name, "type password_sign_in " + password, "click login_btn");
        }
    }
}
