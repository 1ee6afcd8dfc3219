using System;
using Parse;
using Welradex.Droid;
using Xunit;

namespace Welradex.Tests
{
    /// <summary>Custom trips, airport search, about and policy pages, my trips, the book list and
    /// the activity indicator screen.</summary>
    public class OtherScreensTests : DeviceTest
    {
        static void Save(string className, params (string key, object value)[] fields)
        {
            var row = new ParseObject(className);
            foreach (var field in fields) row[field.key] = field.value;
            row.SaveAsync().Wait();
        }

        [Fact]
        public void A_custom_trip_type_searches_its_trips_in_the_chosen_city_and_the_details_call_and_chat()
        {
            // the city field is matched as a substring: a trip of "2,3" serves city 3 as well
            Save("OpenTrips", ("driverId", "driver0001"), ("typeId", 1), ("tripDescription", "جدة ومكة"), ("city", "2,3"), ("car", "جمس"), ("sortFactor", 3));
            Boot();

            string screen = Steps("start CustomTripTypesActivity", "click CustomTripTypeOne");
            Assert.Contains("ImageView CS_Image (drawable OpenTrips)", screen);
            Assert.Contains("TextView CS_Label \"رحلات مفتوحة\"", screen);
            Assert.Contains("CS_SearchButton is disabled", Steps("click CS_SearchButton"));
            Assert.Contains("Button CS_CityButton \"مكة المكرمة\"", Steps("click CS_CityButton", "pick list 2"));

            screen = Steps("click CS_SearchButton");
            Assert.Contains("ListView ListSearchResult (2 rows)", screen);
            Assert.Contains("(drawable Star5) | TextView SearchResulltName \"سعد القحطاني\" | TextView SearchResulltModel \"هيونداي H1\"", screen);
            Assert.Contains("(drawable Star4) | TextView SearchResulltName \"خالد العتيبي\" | TextView SearchResulltModel \"جمس\"", screen);

            screen = Steps("pick ListSearchResult 1");
            Assert.Contains("TextView CD_Name \"خالد العتيبي\"", screen);
            Assert.Contains("TextView CD_Mobile \"0501234567\"", screen);
            Assert.Contains("TextView CD_Description \"جدة ومكة\"", screen);
            Assert.Contains("sent to another app: android.intent.action.VIEW tel:+966501234567", Steps("click CD_CallDriver"));
            Assert.Contains("CHOOSER of android.intent.action.SENDTO smsto:+966501234567 (com.whatsapp)", Steps("click CD_Email"));
        }

        [Fact]
        public void A_custom_trip_type_without_trips_in_the_city_says_so_and_stays_on_the_search_page()
        {
            Boot();
            string screen = Steps("start CustomTripTypesActivity", "click CustomTripTypeThree", "click CS_CityButton", "pick list 0", "click CS_SearchButton");
            Assert.StartsWith("== CustomSearchPageActivity", screen);
            Assert.Contains("TextView CS_Label \"توصيل\"", screen);
            Assert.Contains("toast: لا توجد نتائج للبحث", screen);
        }

        [Fact]
        public void Airport_search_asks_for_an_airport_then_lists_its_drivers()
        {
            Boot();
            Assert.Contains("dialog: [تنبيه] \"اختر المطار\"", Steps("start SeachTypeActivity", "click airportTripsBtn", "click searchAirportBtn"));
            string screen = Steps("dialog positive", "click chooseAirportBtn", "pick list 0");
            Assert.Contains("Button chooseAirportBtn \"مطار الملك عبدالعزيز بجدة\"", screen);

            screen = Steps("click searchAirportBtn");
            Assert.Contains("ListView ListSearchResult (2 rows)", screen);
            Assert.Contains("0: TextView SR_Name \"خالد العتيبي\" | TextView SR_CarType \"تويوتا كامري\" | TextView SR_Mobile \"0501234567\" | ImageView SR_Rating (drawable Star4)", screen);
            Assert.Contains("1: TextView SR_Name \"سعد القحطاني\" | TextView SR_CarType \"هيونداي H1\" | TextView SR_Mobile \"0551234567\" | ImageView SR_Rating (drawable Star5)", screen);

            screen = Steps("back", "click chooseAirportBtn", "pick list 1", "click searchAirportBtn");
            Assert.StartsWith("== AirportSearchActivity", screen);
            Assert.Contains("toast: " + AppStrings.S("noTripForStation"), screen);
            Assert.Contains("مطار الأمير محمد بن عبدالعزيز بالمدينة", Servers.WaitFor("[mail]"));
        }

        [Fact]
        public void About_pages_open_the_privacy_policy_and_instagram()
        {
            Boot();
            Assert.Contains("sent to another app: android.intent.action.VIEW https://app.example/privacy-policy/", Steps("start AboutUsActivity", "click AboutUsPolicyBtn"));
            Assert.Contains("sent to another app: android.intent.action.VIEW https://site.example/accounts/", Steps("start UserAboutUsActivity", "click instagrammenuitem"));
            string screen = Steps("click privacymenuitem");
            Assert.StartsWith("== PolicyActivity", screen);
            Assert.Contains("WebView policyWebView https://app.example/privacy-policy/", screen);
            Assert.StartsWith("== AboutUsActivity", Steps("start CustomTopBarActivity", "click menu_bar", "menu 3"));
        }

        [Fact]
        public void My_trips_list_the_drivers_trips_with_Hijri_dates_and_airport_trips()
        {
            LogIn();
            string driver = new DriverCoreData().getCoreDriver().objectID;
            new Trip().addNewTrip(new Trip { driverId = driver, from = 1, to = 5, date = new DateTime(2025, 4, 3, 10, 0, 0), car = "كامري" });
            Save("AirportTrip", ("driverId", driver), ("airportNumber", 2), ("sortFactor", 1), ("car", "جمس يوكن"));

            string screen = Steps("click btnUserTrips");
            Assert.Contains("0: TextView text1 \"الرياض - الدمام  الخميس  1446 - 10 - 5  \"", screen);
            Assert.Contains("0: TextView text1 \"مطار الأمير محمد بن عبدالعزيز بالمدينة - جمس يوكن\"", screen);
        }

        [Fact]
        public void The_book_list_opens_the_picked_book_and_the_indicator_shows_its_logo()
        {
            Boot();
            Assert.Contains("ListView list (15 rows)", Steps("start MainActivity"));
            Assert.Contains("TextView bookDetailName \"this is a Book  - 3\"", Steps("pick list 3"));
            Assert.Contains("ImageView logo (drawable loadingImage)", Steps("start ActivityIndicatorActivity"));
        }
    }
}
