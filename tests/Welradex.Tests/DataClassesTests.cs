using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using Xunit;

namespace Welradex.Tests
{
    /// <summary>The shared data classes over the Parse stand-in, each test on a seeded store of its own.</summary>
    public class DataClassesTests : ParseStoreTest
    {
        private static Trip NewTrip(string comment, int to, int toZone, double daysAhead, int sortFactor, string driverId = "driver0001")
        {
            return new Trip
            {
                driverId = driverId, from = 1, to = to, fromZone = 1, toZone = toZone, price = 200,
                date = DateTime.Now.AddDays(daysAhead), numberOfRiders = 4, comment = comment, sortFactor = sortFactor
            };
        }

        [Fact]
        public async Task Trip_AddEditHistoryDelete()
        {
            var trips = new Trip();
            var added = NewTrip("رحلة", 2, 2, 1, 1);
            Assert.True(trips.addNewTrip(added));
            var saved = trips.getTripsForDriver("driver0001").Single();
            Assert.Equal(("رحلة", added.date, 4), (saved.comment, saved.date, saved.numberOfRiders));

            saved.price = 150;
            Assert.True(trips.editTrip(saved));
            Assert.Equal(150, trips.getTripById(saved.objectId).price);

            Assert.True(trips.addTrip_ToHistory(saved));
            var history = (await ParseObject.GetQuery("TripHistory").FindAsync()).Single();
            Assert.Equal((saved.objectId, 150), (history.Get<string>("objectId_old"), history.Get<int>("price")));

            Assert.True(trips.deleteTrip(saved));
            Assert.Empty(trips.getTripsForDriver("driver0001"));
            Assert.Throws<AggregateException>(() => trips.getTripById(saved.objectId));
        }

        [Fact]
        public void Trip_SearchesKeepTheDateWindowAndOrder()
        {
            var trips = new Trip();
            trips.addNewTrip(NewTrip("near", 2, 2, 1, 1));
            trips.addNewTrip(NewTrip("next", 2, 2, 2, 5));
            trips.addNewTrip(NewTrip("week", 2, 2, 6, 9));
            trips.addNewTrip(NewTrip("past", 2, 2, -1, 7));
            trips.addNewTrip(NewTrip("makkah", 3, 2, 1, 3, "driver0002"));

            // under 4 days: best sortFactor first; longer windows: soonest first
            Assert.Equal(new[] { "next", "near" }, trips.getTrip_From_To_RangeDate(1, 2, 3).Select(t => t.comment));
            Assert.Equal(new[] { "near", "next", "week" }, trips.getTrip_From_To_RangeDate(1, 2, 7).Select(t => t.comment));
            Assert.Equal(new[] { "next", "makkah", "near" }, trips.getTrip_From_To_RangeDate_Zone(1, 2, 3).Select(t => t.comment));
            // with the seeded trip from Riyadh tomorrow
            Assert.Equal(new[] { "driver0001", "driver0001", "driver0002", "driver0002" },
                trips.getTripsDriversId_From_To_RangeDate_Zone(3, 1).OrderBy(id => id));
        }

        [Fact]
        public async Task Driver_AddEditAndLookups()
        {
            var drivers = new Driver();
            Assert.True(drivers.addNewDriver(new Driver
            {
                userId = "user-new", fullName = "فهد الحربي", mobile = 509876543, city = "4",
                location = new ParseGeoPoint(24.47, 39.61)
            }));
            var saved = drivers.getDriverByUserId("user-new");
            Assert.Equal(("فهد الحربي", 509876543, "4", 1, 24.47), (saved.fullName, saved.mobile, saved.city, saved.status, saved.location.Latitude));

            saved.rating = 5;
            Assert.True(drivers.editDriver(saved));
            Assert.Equal(5, drivers.getDriverByUserId("user-new").rating);

            var found = drivers.getDriversByIds(new List<string> { saved.objectId, "driver0002" });
            Assert.Equal(new[] { "driver0002", saved.objectId }.OrderBy(id => id), found.Select(d => d.objectId).OrderBy(id => id));
            Assert.Equal("خالد العتيبي", drivers.getDriverByUserId("user000001").fullName);

            // a row saved without status binds as a blocked driver
            var old = new ParseObject("Driver");
            foreach (var field in new (string, object)[] { ("userId", "user-old"), ("fullName", "ماجد"), ("mobile", 500000001L), ("carType", ""),
                ("city", "1"), ("rating", 3), ("tripsCounter", 0), ("ridersCounter", 0), ("itemsCounter", 0) })
                old[field.Item1] = field.Item2;
            await old.SaveAsync();
            Assert.Equal(0, drivers.getDriverByUserId("user-old").status);
        }

        [Fact]
        public void LookupsByAnUnknownIdGiveTheEmptyRow()
        {
            Assert.Equal("", new Driver().getDriverById("gone000001").objectId);
            Assert.Equal("", new Rider().getRiderById("gone000001").objectId);
            Assert.Equal("", new AirportTrip().getAirportTripById("gone000001").objectId);
        }

        [Fact]
        public void Driver_OrderDriversFollowsTheTrips()
        {
            var drivers = new Driver();
            var mixed = drivers.getDriversByIds(new List<string> { "driver0001", "driver0002" });
            var trips = new[] { "driver0002", "driver0001", "driver0002" }.Select(id => new Trip { driverId = id }).ToList();

            Assert.Equal(new[] { "driver0002", "driver0001", "driver0002" }, drivers.orderDrivers(mixed, trips).Select(d => d.objectId));
            Assert.Throws<InvalidOperationException>(() => drivers.orderDrivers(mixed, new List<Trip> { new Trip { driverId = "nobody" } }));
        }

        [Fact]
        public void Rider_AddEditLookupAndRequestList()
        {
            var riders = new Rider();
            string Add(string name, int fromZone = 2, bool onList = true, int status = 0) => riders.addNewRider(new Rider
            {
                name = name, mobile = 501112233, reservationNumber = "R-" + name, fromZone = fromZone, onRequestList = onList, status = status
            });
            string id = Add("wanted");
            Add("zone3", fromZone: 3);
            Add("notListed", onList: false);
            Add("arriving", status: 1);
            Backdate("Rider", Add("old"), TimeSpan.FromDays(5));

            Assert.Equal(new[] { "wanted" }, riders.getRiderRequest_From_To_RangeDate_Zone(4, 2).Select(r => r.name));
            var found = riders.getRiderByReservationNo_And_Mobile(501112233, "R-wanted");
            Assert.Equal(id, found.objectId);
            Assert.Equal("", riders.getRiderByReservationNo_And_Mobile(509999999, "R-wanted").objectId);

            found.price = 120;
            found.status = 1;
            Assert.True(riders.editRider(found));
            Assert.Equal((120, 1), (riders.getRiderById(id).price, riders.getRiderById(id).status));
        }

        [Fact]
        public void Item_AddEditAndRequestList()
        {
            var items = new Item();
            string Add(string type, int fromZone = 4, bool onList = true, int status = 0) => items.addNewItem(new Item
            {
                itemType = type, ownerName = "نورة", ownerMobile = 541234567, fromZone = fromZone, onRequestList = onList, status = status
            });
            string id = Add("wanted");
            Add("zone1", fromZone: 1);
            Add("notListed", onList: false);
            Add("collected", status: 2);
            Backdate("Item", Add("old"), TimeSpan.FromDays(5));

            Assert.Equal(new[] { "wanted" }, items.getItemRequest_From_To_RangeDate_Zone(4, 4).Select(i => i.itemType));
            var saved = items.getItemById(id);
            saved.price = 40;
            saved.isCollected = true;
            Assert.True(items.editeItem(saved));
            Assert.Equal((40, true), (items.getItemById(id).price, items.getItemById(id).isCollected));
        }

        [Fact]
        public void AirportTrip_ByAirportAndDriver()
        {
            var airportTrips = new AirportTrip();
            Assert.Equal(new[] { "driver0001", "driver0002" }, airportTrips.getAirportTripsForAirport(1).Select(t => t.driverId));
            Assert.Empty(airportTrips.getAirportTripsForAirport(2));
            Assert.Equal("airtrip002", airportTrips.getAirportTripsForDriver("driver0002").Single().objectId);
        }

        [Fact]
        public async Task CustomTrips_MatchTheCityAsText()
        {
            var custom = new CustomTrips();
            var listed = new ParseObject("OpenTrips");
            foreach (var field in new (string, object)[] { ("driverId", "driver0002"), ("typeId", 1), ("tripDescription", "ينبع"),
                ("city", "12"), ("car", "جمس"), ("sortFactor", 0) })
                listed[field.Item1] = field.Item2;
            await listed.SaveAsync();

            // city 1 and city 2 both appear in "12"
            Assert.Equal(new[] { listed.ObjectId }, custom.getTripBy_TypeId(1, 1).Select(t => t.objectId));
            Assert.Equal(new[] { "opentrip01", listed.ObjectId }, custom.getTripBy_TypeId(1, 2).Select(t => t.objectId));
            Assert.Equal("incity0001", custom.getTripBy_TypeId(2, 3).Single().objectId);
        }

        [Fact]
        public async Task Stations_CitiesByNumberAndAirports()
        {
            foreach (var (number, name) in new[] { (8, "تبوك"), (7, "الطائف") })
            {
                var city = new ParseObject("Stations");
                city["number"] = number;
                city["name"] = name;
                city["type"] = "city";
                city["zone"] = 5;
                await city.SaveAsync();
            }
            var stations = new Stations();
            var cities = stations.getAllCities();
            Assert.Equal(Enumerable.Range(1, 8), cities.Select(c => c.number));
            Assert.Equal(("جدة", "city"), (cities[1].name, cities[1].type));
            Assert.Equal(cities[1].zone, cities[2].zone);

            var airports = stations.getAllAirports();
            Assert.Equal(new[] { 1, 2 }, airports.Select(a => a.number));
            Assert.Equal(("مطار الملك عبدالعزيز بجدة", "airport"), (airports[0].name, airports[0].type));
        }

        [Fact]
        public async Task ParseUser_SignUpLogInAndRefusals()
        {
            var user = new ParseUser { Username = "ahmad", Password = "secret-1", Email = "ahmad@example.com" };
            user["isDriver"] = false;
            Assert.False(user.SignUpAsync().IsFaulted);
            Assert.Equal("ahmad", ParseUser.CurrentUser.Username);
            Assert.DoesNotContain("secret-1", File.ReadAllText(ParseServer.DataFile));

            ParseUser.LogOut();
            Assert.Null(ParseUser.CurrentUser);
            Assert.True(ParseUser.LogInAsync("ahmad", "secret-2").IsFaulted);
            Assert.True(ParseUser.LogInAsync("ahmed", "secret-1").IsFaulted);
            var loggedIn = await ParseUser.LogInAsync("ahmad", "secret-1");
            Assert.Equal((user.ObjectId, "ahmad@example.com"), (loggedIn.ObjectId, ParseUser.CurrentUser.Email));

            // as LogInActivity marks a new driver; the app's next start still has the user
            ParseUser.CurrentUser["isDriver"] = true;
            await ParseUser.CurrentUser.SaveAsync();
            ParseServer.CurrentUserFile = ParseServer.CurrentUserFile;
            Assert.True(ParseUser.CurrentUser.Get<bool>("isDriver"));

            var taken = await Assert.ThrowsAsync<ParseException>(() => new ParseUser { Username = "ahmad", Password = "other" }.SignUpAsync());
            Assert.Equal(ParseException.ErrorCode.UsernameTaken, taken.Code);
        }
    }
}
