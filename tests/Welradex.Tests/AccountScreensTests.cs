using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Com.OneSignal;
using Parse;
using Welradex.Droid;
using Xunit;
using static Welradex.Tests.AppStrings;

namespace Welradex.Tests
{
    /// <summary>The app's strings by name, from the Resources/values/Strings.xml the device reads.</summary>
    static class AppStrings
    {
        static readonly Dictionary<string, string> all = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "Strings.xml"))
            .Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);

        public static string S(string name) { return all[name]; }
    }

    /// <summary>Guest home, register, log in, driver home, menus, log out and my info, on the device.</summary>
    public class AccountScreensTests : DeviceTest
    {
        string LogInSteps(string name, string password)
        {
            return Steps("start LogInActivity", "type userName_sign_in " + name, "type password_sign_in " + password, "click login_btn");
        }

        [Fact]
        public void Start_buttons_and_guest_menu_open_their_screens()
        {
            Boot();
            Assert.StartsWith("== SeachTypeActivity", Steps("click startSearchBtn"));
            Assert.StartsWith("== LogInActivity", Steps("back", "click startLogInBtn"));
            string[] screens = { "StartActivity", "QuickSearchActivity", "MyRequestsActivity", "AboutUsActivity" };
            for (int order = 1; order <= 4; order++)
                Assert.StartsWith("== " + screens[order - 1], Steps("start StartActivity", "click DropListMenu", "menu " + order));
        }

        [Theory]
        [InlineData("abc", "secret1", "userNameShort")]
        [InlineData("ahmad 1", "secret1", "usernameNotValid")]
        [InlineData("ahmad1", "secret2", "passwordNo")]
        public async Task Register_refuses_bad_input_with_its_alert_and_signs_nobody_up(string name, string confirmation, string alert)
        {
            Boot();
            string screen = Steps("start RegisterActivity", "type signUpUserName " + name, "type signUpPassword secret1",
                "type signUpConfirmPassword " + confirmation, "click registerBtn");
            Assert.Contains(S(alert), screen);
            await Assert.ThrowsAnyAsync<Exception>(() => ParseUser.LogInAsync(name, "secret1"));
        }

        [Fact]
        public async Task Register_signs_up_good_input_and_refuses_a_taken_name()
        {
            Boot();
            string screen = Steps("start RegisterActivity", "type signUpUserName ahmad1", "type signUpPassword secret1",
                "type signUpConfirmPassword secret1", "click registerBtn");
            Assert.Contains(S("registeredSuccesfully"), screen);
            Assert.Equal("ahmad1", (await ParseUser.LogInAsync("ahmad1", "secret1")).Username);

            Assert.Contains(S("userAlreadyExists"), Steps("dialog positive", "click registerBtn"));
            Assert.StartsWith("== AboutUsActivity", Steps("dialog positive", "click signUpBack", "back", "click DropListMenu", "menu 4"));
        }

        [Fact]
        public async Task LogIn_refuses_a_wrong_password_and_makes_a_new_user_a_stored_driver()
        {
            var user = new ParseUser { Username = "driver1", Password = "secret1" };
            user["isDriver"] = false;
            await user.SignUpAsync();
            ParseUser.LogOut();
            Boot();

            string screen = LogInSteps("driver1", "wrong12");
            Assert.StartsWith("== LogInActivity", screen);
            Assert.Contains("toast: driver1 ليس مستخدم صحيح", screen);
            Assert.Null(new UserCoreData().getCoreUser());

            screen = Steps("type password_sign_in secret1", "click login_btn");
            Assert.StartsWith("== UserHomeActivity", screen);
            Assert.Contains("toast: " + S("loginDone"), screen);
            var stored = new UserCoreData().getCoreUser();
            Assert.Equal((user.ObjectId, "driver1", ""), (stored.objectId, stored.userName, stored.password));
            var driver = new Driver().getDriverByUserId(user.ObjectId);
            Assert.Equal(driver.objectId, new DriverCoreData().getCoreDriver().objectID);
            Assert.True((await ParseUser.LogInAsync("driver1", "secret1")).Get<bool>("isDriver"));
        }

        [Fact]
        public async Task Home_shows_a_returning_drivers_counters_and_rating_and_no_update_dialog()
        {
            var user = new ParseUser { Username = "driver7", Password = "secret7" };
            user["isDriver"] = true;
            await user.SignUpAsync();
            var row = new Driver { userId = user.ObjectId, fullName = "سعد", city = "2", rating = 4, tripsCounter = 7, ridersCounter = 8, itemsCounter = 9 };
            Assert.True(row.addNewDriver(row));
            ParseUser.LogOut();
            Boot();

            string home = LogInSteps("driver7", "secret7");
            Assert.Contains("ImageView driverRating (drawable Star4)", home);
            Assert.Contains("TextView txtTripsCounter \"7\"", home);
            Assert.Contains("TextView txtRidersCounter \"8\"", home);
            Assert.Contains("TextView txtItemsCounter \"9\"", home);
            Assert.DoesNotContain("dialog:", home);
            Assert.Equal("سعد", new DriverCoreData().getCoreDriver().fullName);
            Assert.Contains("Button myCityButton \"جدة\"", Steps("start MyInfoActivity"));
            Assert.Single(await ParseObject.GetQuery("Driver").WhereEqualTo("userId", user.ObjectId).FindAsync());
        }

        [Fact]
        public async Task Home_offers_the_update_when_the_backend_has_a_newer_version()
        {
            var version = await ParseObject.GetQuery("Versions").FirstAsync();
            version["latestVersion"] = 1.5;
            version["mustUpdate"] = true;
            await version.SaveAsync();

            string home = LogIn();
            Assert.Contains(S("yourVersionIsOutdated"), home);
            Assert.DoesNotContain("(negative:", home); // a must-update offers no "no"
            Assert.Contains("sent to another app: android.intent.action.VIEW https://play.google.com/store/apps/details?id=com.welradex",
                Steps("dialog positive"));
        }

        [Fact]
        public void User_menu_opens_its_screens()
        {
            LogIn();
            string[] screens = { "UserHomeActivity", "RequestsTypeActivity", "MyRequestsActivity", "MyInfoActivity",
                "SeachTypeActivity", "createTripTypeActivity", "UserAboutUsActivity" };
            for (int order = 1; order <= 7; order++)
                Assert.StartsWith("== " + screens[order - 1], Steps("start UserHomeActivity", "click btnUserMenu", "menu " + order));
        }

        [Fact]
        public void Log_out_empties_the_stores_signs_out_and_opens_Start()
        {
            LogIn();
            Assert.StartsWith("== StartActivity", Steps("click btnUserMenu", "menu 8"));
            Assert.Null(new UserCoreData().getCoreUser());
            Assert.Null(new DriverCoreData().getCoreDriver());
            Assert.Null(ParseUser.CurrentUser);
        }

        [Fact]
        public void MyInfo_lists_the_validation_errors_and_saves_nothing()
        {
            LogIn();
            string screen = Steps("click btnUserMenu", "menu 4", "type mobileTextViewMyInfo 0412345678",
                "type natinalIDTextView 2012345678", "type carTypeTextViewMyInfo Camry", "click SaveButton");
            Assert.Contains(S("missingNmae"), screen);
            Assert.Contains(S("wrongMobile"), screen);
            Assert.Contains(S("worngNationalID"), screen);
            Assert.DoesNotContain(S("missingCar"), screen);
            Assert.Equal("", new Driver().getDriverByUserId(ParseUser.CurrentUser.ObjectId).carType);
        }

        [Fact]
        public void MyInfo_saves_city_and_fields_texts_the_welcome_once_and_sets_the_push_tags()
        {
            OneSignal.Tags.Clear();
            LogIn();
            Assert.Contains("Button myCityButton \"جدة\"", Steps("start MyInfoActivity", "click myCityButton", "pick list 1"));
            string screen = Steps("type nameTextViewMyInfo Ahmad Ali", "type mobileTextViewMyInfo 0512345678",
                "type carTypeTextViewMyInfo Camry", "type natinalIDTextView 1012345678", "click SaveButton");
            Assert.Contains(S("driverInfoUpdateDataSuccessMessage"), screen);

            var saved = new Driver().getDriverByUserId(ParseUser.CurrentUser.ObjectId);
            Assert.Equal(("Ahmad Ali", 512345678, "Camry", "1012345678", "2"), (saved.fullName, saved.mobile, saved.carType, saved.nationalID, saved.city));
            var stored = new DriverCoreData().getCoreDriver();
            Assert.Equal((saved.objectId, "Ahmad Ali", 512345678, "2"), (stored.objectID, stored.fullName, stored.mobile, stored.city));
            string sms = Servers.WaitFor("[sms]");
            Assert.Contains("966512345678", sms);
            Assert.Contains("driver1", sms);
            Assert.DoesNotContain("secret1", sms);
            Assert.Equal(("m512345678", "c2", saved.objectId), (OneSignal.Tags["mobile"], OneSignal.Tags["city"], OneSignal.Tags["objectId"]));

            Servers.ClearLog(); // a later save is no first save
            Assert.Contains(S("driverInfoUpdateDataSuccessMessage"), Steps("start MyInfoActivity", "click SaveButton"));
            Assert.Null(Servers.WaitFor("[sms]", 1500));
        }

        [Fact]
        public void MyInfo_shows_a_picked_picture()
        {
            LogIn();
            Assert.Contains("sent to another app: android.intent.action.PICK", Steps("start MyInfoActivity", "click userImage"));
            string picture = Path.Combine(AppContext.BaseDirectory, "images", "UsersImages", "driver1.png");
            Assert.Contains("ImageView userImage (file://" + picture + ")", Steps("result " + picture));
        }
    }
}
