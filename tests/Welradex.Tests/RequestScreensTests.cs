using System;
using System.Linq;
using System.Threading;
using Parse;
using Welradex.Droid;
using Welradex.Droid.DB_Models;
using Welradex.Droid.ParseClasses.Models;
using Xunit;
using static Welradex.Tests.AppStrings;

namespace Welradex.Tests
{
    /// <summary>My requests and their details (offers: accept, done, delete) and the drivers'
    /// requests screens (send an offer).</summary>
    public class RequestScreensTests : DeviceTest
    {
        const int Owner = 512345678;

        static string NewItem(string type, int fromZone = 2, bool onList = true, int status = 0)
        {
            return new Item().addNewItem(new Item { itemType = type, ownerName = "سالم", ownerMobile = Owner, from = 3, fromZone = fromZone, to = 4, toZone = 3, onRequestList = onList, status = status });
        }

        static string NewRider(string name, int fromZone = 2)
        {
            return new Rider().addNewRider(new Rider { name = name, mobile = 533333333, from = 3, fromZone = fromZone, to = 4, toZone = 3, onRequestList = true });
        }

        static void Request(string type, string objectId, string name, int status = 0)
        {
            new RequestCoreData().insertCoreRequest(new Requests { objectId = objectId, type = type, name = name, from = 2, to = 3, date = DateTime.Now, status = status });
        }

        /// <summary>Opens my requests from the guest menu, after the city names are stored on the phone.</summary>
        string MyRequests()
        {
            Boot();
            return Steps("start MyInfoCityActivity", "back", "click DropListMenu", "menu 3");
        }

        /// <summary>Waits for work the screens leave running in the background.</summary>
        static void Eventually(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
        }

        static ParseObject Row(string className, string objectId) { return ParseObject.GetQuery(className).GetAsync(objectId).Result; }

        [Fact]
        public void An_item_request_lists_its_offers_and_accepting_one_approves_it_and_offers_call_and_chat()
        {
            string item = NewItem("أثاث");
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0001", price = 150, comments = "أوصلها غدا" });
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0002", price = 120, isApproved = true });
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "gone000001", price = 90, isApproved = true });
            Request("item", item, "أثاث");

            Assert.Contains("0: TextView name \"أثاث\" | TextView fromSpinner \"جدة\" | TextView toSpinner \"مكة المكرمة\"", MyRequests());
            string screen = Steps("pick ItemsListView 0");
            Assert.Contains("0: ImageView offerIcon (drawable rider_mark) | TextView priceTxt \"150\" | TextView driverInforTxt \"خالد العتيبي\"", screen);
            Assert.Contains("1: ImageView offerIcon (drawable check) | TextView priceTxt \"120\" | TextView driverInforTxt \"سعد القحطاني\"", screen);
            // the approved offer of a driver who is gone opens nothing
            Assert.Contains("2: ImageView offerIcon (drawable check) | TextView priceTxt \"90\" | TextView driverInforTxt \"\"", screen);
            screen = Steps("pick offersListView 2");
            Assert.DoesNotContain("crash", screen);
            Assert.DoesNotContain("dialog:", screen);
            Assert.Contains("dialog: [تفاصيل العرض، هل تقبله؟] \"أوصلها غدا\"", Steps("pick offersListView 0"));

            screen = Steps("dialog positive");
            Assert.Contains("toast: تم قبول العرض", screen);
            Assert.Contains("dialog: [معلومات السائق] \"خالد العتيبي\\n 0501234567\" (positive: " + S("chatDriver") + ") (negative: " + S("callDriver") + ")", screen);
            Assert.Contains("sent to another app: android.intent.action.VIEW tel:+966501234567", Steps("dialog negative"));
            Eventually(() => !new OffersItem().getOffersForItem(item).Single(o => o.driverId == "driver0002").isApproved);
            // an approved offer opens the driver's dialog straight away
            Assert.Contains("SENDTO smsto:+966501234567 (com.whatsapp)", Steps("pick offersListView 0", "dialog positive"));

            var offers = new OffersItem().getOffersForItem(item);
            Assert.True(offers.Single(o => o.driverId == "driver0001").isApproved);
            Assert.False(offers.Single(o => o.driverId == "driver0002").isApproved);
        }

        [Fact]
        public void Done_keeps_the_approved_offer_price_on_the_item_and_the_request_no_longer_opens()
        {
            string item = NewItem("أثاث");
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0001", price = 150 });
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0002", price = 120, isApproved = true });
            Request("item", item, "أثاث");
            MyRequests();

            string screen = Steps("pick ItemsListView 0", "click succeedBtn");
            Assert.StartsWith("== MyRequestsActivity", screen);
            Assert.Contains("toast: تم إنهاء الطلب بنجاح", screen);

            Eventually(() => new OffersItem().getOffersForItem(item).Count == 1 && Row("Item", item).Get<int>("status") == 1);
            Assert.Equal("driver0002", new OffersItem().getOffersForItem(item).Single().driverId);
            Assert.Equal(120, Row("Item", item).Get<int>("price"));
            Assert.Contains("العمولة : 18", Servers.WaitFor("tag objectId = driver0002"));
            Assert.Equal(1, new RequestCoreData().getItemsRequestsData().Single().status);
            screen = Steps("start MyRequestsActivity", "pick ItemsListView 0");
            Assert.StartsWith("== MyRequestsActivity", screen);
            Assert.Contains("toast: تم إنهاء الطلب بنجاح سابقا", screen);
        }

        [Fact]
        public void Done_before_an_offer_is_accepted_asks_for_one_and_changes_nothing()
        {
            string item = NewItem("أثاث");
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0001", price = 150 });
            Request("item", item, "أثاث");
            string rider = NewRider("فهد");
            new OffersRider().addRiderOffer(new OffersRider { riderId = rider, driverId = "driver0001", price = 200 });
            Request("rider", rider, "فهد");
            MyRequests();

            string screen = Steps("pick ItemsListView 0", "click succeedBtn");
            Assert.StartsWith("== MyItemRequestDetailsActivity", screen);
            Assert.Contains("toast: " + S("acceptOfferFirst"), screen);
            screen = Steps("back", "pick RidersListView 0", "click succeedBtn");
            Assert.StartsWith("== MyRiderRequestDetailsActivity", screen);
            Assert.Contains("toast: " + S("acceptOfferFirst"), screen);

            Assert.Single(new OffersItem().getOffersForItem(item));
            Assert.Equal(0, Row("Item", item).Get<int>("status"));
            Assert.Single(new OffersRider().getOffersForRider(rider));
            Assert.Equal(0, Row("Rider", rider).Get<int>("status"));
            Assert.Empty(ParseObject.GetQuery("RiderHistory").FindAsync().Result);
        }

        [Fact]
        public void Delete_marks_the_item_request_deleted_and_removes_its_offers()
        {
            string item = NewItem("أثاث");
            new OffersItem().addItemOffer(new OffersItem { itemId = item, driverId = "driver0001", price = 150 });
            Request("item", item, "أثاث");
            MyRequests();

            string screen = Steps("pick ItemsListView 0", "click deleteBtn");
            Assert.StartsWith("== MyRequestsActivity", screen);
            Assert.Contains("toast: تم حذف الطلب", screen);
            Assert.Equal(-1, Row("Item", item).Get<int>("status"));
            Assert.Empty(new OffersItem().getOffersForItem(item));
            Assert.Equal(-1, new RequestCoreData().getItemsRequestsData().Single().status);
            screen = Steps("pick ItemsListView 0");
            Assert.StartsWith("== MyRequestsActivity", screen);
            Assert.Contains("toast: تم حذف الطلب سابقا", screen);
        }

        [Fact]
        public void A_rider_request_accepts_an_offer_and_done_moves_the_rider_to_history_with_that_driver()
        {
            string rider = NewRider("فهد");
            new OffersRider().addRiderOffer(new OffersRider { riderId = rider, driverId = "driver0001", price = 200, comments = "سيارة عائلية" });
            new OffersRider().addRiderOffer(new OffersRider { riderId = rider, driverId = "driver0002", price = 180 });
            Request("rider", rider, "فهد");

            Assert.Contains("TextView name \"فهد\" | TextView fromSpinner \"جدة\"", MyRequests());
            Assert.Contains("TextView priceTxt \"200\" | TextView driverInforTxt \"خالد العتيبي\"", Steps("pick RidersListView 0"));
            string screen = Steps("pick offersListView 0", "dialog positive");
            Assert.Contains("dialog: [معلومات السائق] \"خالد العتيبي\\n 0501234567\" (positive: " + S("chatDriver") + ") (negative: " + S("callDriver") + ")", screen);
            Assert.Contains("tel:+966501234567", Steps("dialog negative"));
            Eventually(() => new OffersRider().getOffersForRider(rider).Any(o => o.isApproved));

            Assert.Contains("toast: تم إنهاء الطلب بنجاح", Steps("click succeedBtn"));
            Eventually(() => ParseObject.GetQuery("RiderHistory").FindAsync().Result.Any());
            var history = ParseObject.GetQuery("RiderHistory").FindAsync().Result.Single();
            Assert.Equal(rider, history.Get<string>("objectId_old"));
            Assert.Equal("driver0001", history.Get<string>("driverId"));
            Assert.Equal(200, history.Get<int>("price"));
            Eventually(() => !ParseObject.GetQuery("Rider").WhereEqualTo("objectId", rider).FindAsync().Result.Any());
            Assert.Empty(ParseObject.GetQuery("Rider").WhereEqualTo("objectId", rider).FindAsync().Result);
            Assert.Equal("driver0001", new OffersRider().getOffersForRider(rider).Single().driverId);
        }

        [Fact]
        public void Delete_marks_the_rider_deleted_and_removes_its_offers()
        {
            string rider = NewRider("فهد");
            new OffersRider().addRiderOffer(new OffersRider { riderId = rider, driverId = "driver0001", price = 200 });
            Request("rider", rider, "فهد");
            MyRequests();

            Assert.Contains("toast: تم حذف الطلب", Steps("pick RidersListView 0", "click deleteBtn"));
            Eventually(() => new OffersRider().getOffersForRider(rider).Count == 0);
            Assert.Empty(new OffersRider().getOffersForRider(rider));
            Assert.Equal(-1, Row("Rider", rider).Get<int>("status"));
            Assert.Equal(-1, new RequestCoreData().getRidersRequestsData().Single().status);
        }

        /// <summary>Logs a driver in on a new phone, with a stored city in zone 2 (مكة المكرمة),
        /// and answers with the home screen.</summary>
        string DriverOfZone2()
        {
            string home = LogIn();
            var store = new DriverCoreData();
            var stored = store.getCoreDriver();
            stored.city = "3";
            store.updateCoreDriver(stored);
            var driver = new Driver().getDriverById(stored.objectID);
            driver.city = "3";
            driver.editDriver(driver);
            return home;
        }

        string Offer(string price, bool sent = true)
        {
            Steps("pick requestsList 0", "type userInput " + price, "type offerComment غدا");
            string screen = Steps("dialog positive");
            Assert.Contains(sent ? "dialog: [Welradex] \"تم إرسال عرضك للعميل بنجاح\"" : "dialog: [Welradex] \"تعذر إرسال عرضك", screen);
            return Steps("dialog neutral");
        }

        [Fact]
        public void Drivers_see_recent_open_item_requests_of_their_zone_and_offer_only_prices_from_11_to_1999()
        {
            string item = NewItem("أثاث");
            Backdate("Item", NewItem("قبل ثلاثة أيام"), TimeSpan.FromDays(3));
            Backdate("Item", NewItem("قبل خمسة أيام"), TimeSpan.FromDays(5));
            NewItem("منطقة أخرى", fromZone: 1);
            NewItem("ليس في الطلبات", onList: false);
            NewItem("منتهي", status: 1);
            Assert.StartsWith("== UserHomeActivity", DriverOfZone2());

            string screen = Steps("click toReqBtn", "click itemBtn");
            Assert.Contains("ListView requestsList (2 rows)", screen);
            Assert.Contains("0: ImageView itemImage (drawable default_cargo) | TextView itemType \"أثاث\" | TextView itemFromWay \"مكة المكرمة\" | TextView itemToWay \"المدينة المنورة\"", screen);
            Assert.Contains("TextView itemType \"قبل ثلاثة أيام\"", screen);
            Assert.Contains("EditText userInput", Steps("pick requestsList 0"));
            Steps("back");

            foreach (string price in new[] { "10", "٢٠٠٠", "" }) Offer(price, sent: false);
            foreach (string price in new[] { "١١", "1999" }) Offer(price);
            var offers = new OffersItem().getOffersForItem(item);
            Assert.Equal(new[] { 11, 1999 }, offers.Select(o => o.price));
            Assert.All(offers, o => Assert.Equal(new DriverCoreData().getCoreDriver().objectID, o.driverId));
            Assert.Equal(2, Servers.Log.Count(l => l.StartsWith("[push]") && l.Contains("item = i" + Owner)));
        }

        [Fact]
        public void Drivers_see_rider_requests_of_their_zone_and_offer_only_prices_above_10()
        {
            string rider = NewRider("فهد");
            NewRider("منطقة أخرى", fromZone: 4);
            DriverOfZone2();

            string screen = Steps("click toReqBtn", "click riderBtn");
            Assert.Contains("ListView requestsList (1 rows)", screen);
            Assert.Contains("TextView itemType \"فهد\" | TextView itemFromWay \"مكة المكرمة\"", screen);

            Offer("١٠", sent: false);
            Offer("١١");
            Assert.Equal(11, new OffersRider().getOffersForRider(rider).Single().price);
            Assert.Single(Servers.Log, l => l.StartsWith("[push]") && l.Contains("rider = r533333333"));
        }
    }
}
