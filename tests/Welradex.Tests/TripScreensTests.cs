using System;
using System.Globalization;
using System.Linq;
using Welradex.Droid;
using Xunit;
using static Welradex.Tests.AppStrings;

namespace Welradex.Tests
{
    /// <summary>Create a trip, search type, quick search and its results, trip details, add rider and add item, on the device.</summary>
    public class TripScreensTests : DeviceTest
    {
        /// <summary>Completes the stored driver as My info would, so create-trip accepts him.</summary>
        static void FillStoredDriver(string car)
        {
            var store = new DriverCoreData();
            var driver = store.getCoreDriver();
            driver.fullName = "Ahmad Ali";
            driver.mobile = 512345678;
            driver.carType = car;
            store.updateCoreDriver(driver);
        }

        /// <summary>Boots as a guest and searches between two rows of the cities list (0 Riyadh, 1 Jeddah, 4 Dammam, 5 Khobar).</summary>
        string Search(int fromRow, int toRow)
        {
            Boot();
            return Steps("start QuickSearchActivity", "click fromCityBtn", "pick citiesList " + fromRow,
                "click toCityBtn", "pick citiesList " + toRow, "click quickSearchBtn");
        }

        /// <summary>Finds the seeded Riyadh to Dammam trip and opens its details.</summary>
        string OpenSeededTrip()
        {
            Search(0, 4);
            return Steps("pick resultList 0");
        }

        static Trip SeededTrip() { return new Trip().getTripById("trip000001"); }

        static string Hijri(DateTime date)
        {
            var calendar = new HijriCalendar();
            return calendar.GetYear(date) + " - " + calendar.GetMonth(date) + " - " + calendar.GetDayOfMonth(date) + "  "
                + new HijriDate().getdayName(calendar.GetDayOfWeek(date));
        }

        [Fact]
        public void CreateTrip_asks_for_the_drivers_info_then_lists_the_missing_fields()
        {
            LogIn();
            Assert.Contains(S("missingDriverInfo"), Steps("click btnUserMenu", "menu 6", "click But_ClearStorage2", "click createTripButton"));

            FillStoredDriver("");
            string screen = Steps("start CreateNewTripActivity", "click createTripButton");
            foreach (string missing in new[] { "missingTripStatus", "missingFromCity", "missingToCity", "missingTripCar", "missingRidersCount", "missingPrice", "missingComment" })
                Assert.Contains(S(missing), screen);
            Assert.Empty(new Trip().getTripsForDriver(new DriverCoreData().getCoreDriver().objectID));
        }

        [Fact]
        public void CreateTrip_saves_the_confirmed_trip_with_its_cities_date_and_fields()
        {
            LogIn();
            FillStoredDriver("Camry");
            Steps("click btnUserMenu", "menu 6", "click But_ClearStorage2", "click fromButton", "pick citiesList 0",
                "click toButton", "pick citiesList 4", "click dateButton", "pick list 2");
            string screen = Steps("click confirmedTripButton", "type ridersCountTextField 3", "type priceTextField 150",
                "type commentsTextField بعد العصر", "check acceptItemsSwitch on", "check acceptItemsSwitch off", "click createTripButton");
            Assert.Contains(S("confirmCreateTripMessage"), screen);

            screen = Steps("dialog positive");
            Assert.StartsWith("== UserHomeActivity", screen);
            Assert.Contains("toast: " + S("tripCreatedSuccessMessage"), screen);
            var trip = new Trip().getTripsForDriver(new DriverCoreData().getCoreDriver().objectID).Single();
            Assert.Equal((1, 5, 1, 4, 150, 3, 1, false, "Camry", "بعد العصر"),
                (trip.from, trip.to, trip.fromZone, trip.toZone, trip.price, trip.numberOfRiders, trip.status, trip.acceptItems, trip.car, trip.comment));
            Assert.Equal(DateTime.Now.Date.AddDays(3) + new TimeSpan(4, 2, 0), trip.date); // row 2 is the third day ahead
        }

        [Fact]
        public void SearchType_buttons_open_the_three_searches()
        {
            Boot();
            Assert.StartsWith("== QuickSearchActivity", Steps("click startSearchBtn", "click cityTripsBtn"));
            Assert.StartsWith("== AirportSearchActivity", Steps("back", "click airportTripsBtn"));
            Assert.StartsWith("== CustomTripTypesActivity", Steps("back", "click customTripsBtn"));
        }

        [Fact]
        public void QuickSearch_with_a_city_missing_alerts_and_stays()
        {
            Boot();
            string screen = Steps("start QuickSearchActivity", "click fromCityBtn", "pick citiesList 0", "click quickSearchBtn");
            Assert.StartsWith("== QuickSearchActivity", screen);
            Assert.Contains("Button fromCityBtn \"الرياض\"", screen);
            Assert.Contains(S("chooseCities"), screen);

            Assert.Contains("ListView citiesList (1 rows)", Steps("dialog positive", "click toCityBtn", "type cities_searchtxt الدمام"));
            Assert.DoesNotContain("ListView citiesList (1 rows)", Steps("type cities_searchtxt"));
        }

        [Fact]
        public void QuickSearch_finds_the_seeded_trip_with_its_driver_and_downloaded_picture()
        {
            string screen = Search(0, 4);
            Assert.StartsWith("== SearchResultListActivity", screen);
            Assert.Contains("ListView resultList (1 rows)", screen);
            Assert.Contains("CircleImageView Trip_DriverImage (bitmap ", screen);
            Assert.Contains("TextView Trip_DriverName \"سعد القحطاني\" | ImageView trip_rating (drawable Star5) | TextView Trip_Car \"هيونداي سوناتا\"", screen);
            Assert.Contains("TextView Trip_Date \"" + Hijri(SeededTrip().date) + "\" | TextView Trip_Price \"120\"", screen);
            Assert.DoesNotContain("dialog:", screen);
            Assert.Contains("driver1.png", Servers.WaitFor("[image]"));
        }

        [Fact]
        public void SearchResult_shows_the_pictures_it_can_get_and_a_trip_without_its_driver_does_not_open()
        {
            var noPicture = new Driver().getDriverById("driver0001");
            noPicture.userImageName = "gone.png";
            noPicture.editDriver(noPicture);
            foreach (string driverId in new[] { "driver0001", "gone000001" })
            {
                var trip = new Trip { driverId = driverId, from = 1, to = 5, fromZone = 1, toZone = 4, price = 70, status = 1, date = DateTime.Now.AddHours(8) };
                trip.addNewTrip(trip);
            }

            string screen = Search(0, 4);
            Assert.Contains("ListView resultList (3 rows)", screen);
            Assert.Contains("CircleImageView Trip_DriverImage (bitmap ", screen);
            screen = Steps("pick resultList 2");
            Assert.StartsWith("== SearchResultListActivity", screen);
            Assert.DoesNotContain("crash", screen);
        }

        [Fact]
        public void QuickSearch_falls_back_to_the_zones_with_a_toast_and_the_request_dialog()
        {
            string screen = Search(0, 5); // Riyadh to Khobar, Dammam's zone
            Assert.Contains("toast: " + S("res_zone"), screen);
            Assert.Contains(S("q_update_successfull_request"), screen);
            Assert.Contains("TextView Trip_Price \"120\"", screen);
        }

        [Fact]
        public void QuickSearch_without_trips_offers_rider_and_item_requests_and_toasts_once_back_home()
        {
            string screen = Search(0, 1); // Riyadh to Jeddah
            Assert.Contains("ListView resultList (0 rows)", screen);
            Assert.Contains(S("q_no_results_request"), screen);
            Assert.StartsWith("== AddRiderActivity", Steps("dialog positive"));

            screen = Steps("back", "back");
            Assert.StartsWith("== QuickSearchActivity", screen);
            Assert.Contains("toast: " + S("noSearchResult"), screen);
            Assert.DoesNotContain("toast:", Steps("click toCityBtn", "back"));

            Assert.StartsWith("== AddItemActivity", Steps("click quickSearchBtn", "dialog negative"));
            Assert.Contains("الرياض -> جدة", Servers.WaitFor("[mail]"));
        }

        [Fact]
        public void Requests_after_no_results_reach_each_zone_driver_once_and_the_citys_drivers()
        {
            Search(0, 1); // Riyadh to Jeddah
            Steps("dialog negative", "type addItemOwnerName Ali", "type addItemOwnerMobile 0512345678", "type addItemType كتب", "click addItemBtn");
            Assert.Single(Servers.Log, l => l.StartsWith("[push]") && l.Contains("objectId = driver0002"));

            Steps("start QuickSearchActivity", "click quickSearchBtn", "dialog positive", "type addRiderName Ali",
                "type addRiderMobile 0512345678", "type addRiderAge 3", "click addRiderBtn");
            Assert.Contains("اسم الراكب:Ali", Servers.WaitFor("tag city = c1"));
        }

        [Fact]
        public void A_ride_request_after_no_results_is_not_put_on_a_trip_opened_before()
        {
            OpenSeededTrip();
            Steps("click TD__ReserveShipmentBtn", "start QuickSearchActivity", "click toCityBtn", "pick citiesList 1",
                "click quickSearchBtn", "dialog positive", "type addRiderName Ali", "type addRiderMobile 0512345678",
                "type addRiderAge 2", "click addRiderBtn");

            var request = new RequestCoreData().getRidersRequestsData().Single();
            Assert.Equal("", new Rider().getRiderById(request.objectId).tripId);
            var trip = SeededTrip();
            Assert.Equal((1, 5, 0), (trip.from, trip.to, trip.addedRidersCounter));
        }

        [Fact]
        public void SearchResult_filters_show_confirmed_available_or_all_trips()
        {
            var open = new Trip { driverId = "driver0001", from = 1, to = 5, fromZone = 1, toZone = 4, price = 77, status = 0, date = DateTime.Now.AddHours(6) };
            Assert.True(open.addNewTrip(open));

            Assert.Contains("ListView resultList (2 rows)", Search(0, 4));
            string screen = Steps("click Filter_Confirmed");
            Assert.Contains("ListView resultList (1 rows)", screen);
            Assert.Contains("Trip_Price \"120\"", screen);
            screen = Steps("click Filter_Availability");
            Assert.Contains("ListView resultList (1 rows)", screen);
            Assert.Contains("Trip_Price \"77\"", screen);
            Assert.Contains("ListView resultList (2 rows)", Steps("click Filter_AllTrips"));
        }

        [Fact]
        public void TripDetails_shows_the_picked_trip_and_opens_rider_and_item_screens_for_it()
        {
            string screen = OpenSeededTrip();
            Assert.StartsWith("== TripDetailsActivity", screen);
            foreach (string shown in new[] { "Dtl_driverName \"سعد القحطاني\"", "Dtl_orgCity \"الرياض\"", "Dtl_dscCity \"الدمام\"",
                "Dtl_date \"" + Hijri(SeededTrip().date) + "\"", "Dtl_Price \"120\"", "Dtl_car \"هيونداي سوناتا\"",
                "Dtl_comment \"انطلاق بعد صلاة الفجر\"", "Dtl_isAcceptItems \"" + S("TD_AcceptItems") + "\"" })
                Assert.Contains("TextView " + shown, screen);

            Assert.StartsWith("== AddRiderActivity", Steps("click TD__ReserveShipmentBtn"));
            Assert.Equal(("trip000001", "driver0002"), (AddRiderActivity.trip.objectId, AddRiderActivity.driver.objectId));
            Assert.StartsWith("== AddItemActivity", Steps("back", "click TD__JoinShipment"));
            Assert.Equal(("trip000001", "driver0002"), (AddItemActivity.trip.objectId, AddItemActivity.driver.objectId));
        }

        [Fact]
        public void AddRider_refuses_a_bad_mobile_and_a_bad_riders_count()
        {
            OpenSeededTrip();
            Assert.Contains(S("e_mobileFormat"), Steps("click TD__ReserveShipmentBtn", "type addRiderName Ali",
                "type addRiderMobile 0412345678", "type addRiderAge 2", "click addRiderBtn"));
            Assert.Contains(S("e_ageFormat"), Steps("dialog positive", "type addRiderMobile 0512345678", "type addRiderAge 16", "click addRiderBtn"));
            Assert.Empty(new Rider().getRidersForTrip("trip000001"));
            Assert.Equal(0, SeededTrip().addedRidersCounter);
        }

        [Fact]
        public void AddRider_saves_the_rider_counts_him_records_the_request_and_tells_the_driver()
        {
            OpenSeededTrip();
            string screen = Steps("click TD__ReserveShipmentBtn", "type addRiderName Ali \"Abu Fahd\"", "type addRiderMobile 0512345678",
                "type addRiderAge 2", "click addRiderBtn");
            Assert.Contains(S("rider_added"), screen);

            var rider = new Rider().getRidersForTrip("trip000001").Single();
            Assert.Equal(("Ali \"Abu Fahd\"", 512345678, 2), (rider.name, rider.mobile, rider.age));
            Assert.Contains("TextView reservationNumberView \"" + rider.reservationNumber + "\"", screen);
            Assert.Contains("Button CallDriverBtn3", screen);
            Assert.Contains("Button ChatDriverBtn3", screen);
            Assert.Equal(1, SeededTrip().addedRidersCounter);
            var request = new RequestCoreData().getRidersRequestsData().Single();
            Assert.Equal((rider.objectId, rider.name, "rider", 1, 5), (request.objectId, request.name, request.type, request.from, request.to));

            string sms = Servers.WaitFor("[sms]");
            Assert.Contains("966551234567", sms);
            Assert.Contains("Ali", sms);
            Assert.Contains("0512345678", sms);
            Assert.Contains("اسم الراكب:Ali \"Abu Fahd\" /  جوال الراكب : 0512345678", Servers.WaitFor("tag mobile = m551234567"));
        }

        [Fact]
        public void AddItem_saves_the_item_and_refuses_a_second_on_the_same_route_within_a_day()
        {
            OpenSeededTrip();
            string[] fill = { "type addItemOwnerName Ali", "type addItemOwnerMobile 0512345678", "type addItemType كتب", "click addItemBtn" };
            Assert.Contains(S("item_added"), Steps(new[] { "click TD__JoinShipment" }.Concat(fill).ToArray()));

            var request = new RequestCoreData().getItemsRequestsData().Single();
            Assert.Equal(("كتب", "item", 1, 5), (request.name, request.type, request.from, request.to));
            var item = new Item().getItemById(request.objectId);
            Assert.Equal(("trip000001", "Ali", 512345678), (item.tripId, item.ownerName, item.ownerMobile));
            Assert.Equal(1, SeededTrip().numberOfItems);
            Assert.Equal(request.objectId, AddItemActivity.item.objectId);

            Assert.Contains(S("already_has_item_on_this_drop_off"), Steps(new[] { "dialog positive", "back", "click TD__JoinShipment" }.Concat(fill).ToArray()));
            Assert.Equal(1, SeededTrip().numberOfItems);
            Assert.Single(new RequestCoreData().getItemsRequestsData());
        }
    }
}
