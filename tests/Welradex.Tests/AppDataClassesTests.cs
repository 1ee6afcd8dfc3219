using System.Linq;
using System.Threading.Tasks;
using Parse;
using Welradex.Droid;
using Welradex.Droid.ParseClasses.Models;
using Xunit;

namespace Welradex.Tests
{
    /// <summary>The app's own Parse classes, each test on a seeded store of its own.</summary>
    public class AppDataClassesTests : ParseStoreTest
    {
        [Fact]
        public void OffersItem_AddForItemEditDelete()
        {
            var offers = new OffersItem();
            Assert.True(offers.addItemOffer(new OffersItem { driverId = "driver0001", itemId = "item-1", price = 80, comments = "غدا صباحا" }));
            Assert.True(offers.addItemOffer(new OffersItem { driverId = "driver0002", itemId = "item-1", price = 60 }));
            Assert.True(offers.addItemOffer(new OffersItem { driverId = "driver0002", itemId = "item-2", price = 70 }));

            var forItem = offers.getOffersForItem("item-1");
            Assert.Equal(new[] { 80, 60 }, forItem.Select(o => o.price));
            forItem[1].isApproved = true;
            Assert.True(offers.editOffer(forItem[1]));
            Assert.True(offers.getOfferById(forItem[1].objectId).isApproved);

            Assert.True(offers.deleteOffer(forItem[0].objectId));
            Assert.Equal(new[] { forItem[1].objectId }, offers.getOffersForItem("item-1").Select(o => o.objectId));
        }

        [Fact]
        public void OffersRider_AddForRiderEditDelete()
        {
            var offers = new OffersRider();
            Assert.True(offers.addRiderOffer(new OffersRider { driverId = "driver0001", riderId = "rider-1", price = 150, comments = "سيارة عائلية" }));
            Assert.True(offers.addRiderOffer(new OffersRider { driverId = "driver0002", riderId = "rider-1", price = 130 }));
            Assert.True(offers.addRiderOffer(new OffersRider { driverId = "driver0002", riderId = "rider-2", price = 90 }));

            var forRider = offers.getOffersForRider("rider-1");
            Assert.Equal(new[] { 150, 130 }, forRider.Select(o => o.price));
            forRider[0].isApproved = true;
            Assert.True(offers.editOffer(forRider[0]));
            Assert.True(offers.getOfferById(forRider[0].objectId).isApproved);

            Assert.True(offers.deleteOffer(forRider[1].objectId));
            Assert.Equal(new[] { forRider[0].objectId }, offers.getOffersForRider("rider-1").Select(o => o.objectId));
        }

        [Fact]
        public void Statistics_ReadAndReplaceTheCounters()
        {
            var stats = new Statistics().getStatistics();
            Assert.Equal((120, 45, 36000, 4500, 310), (stats.TripsCount, stats.ShipmentsCount, stats.TripsTotals, stats.ShipmentsTotals, stats.RidersCount));

            stats.TripsCount = 121;
            stats.RidersCount = 314;
            Assert.True(new Statistics().editStatistics(stats));
            var again = new Statistics().getStatistics();
            Assert.Equal(("statistic1", 121, 314), (again.objectId, again.TripsCount, again.RidersCount));
        }

        [Fact]
        public async Task VersionController_ReportsOnlyANewerVersion()
        {
            // the seed's latest version is the app's own, 1.0
            Assert.False(new VersionController().checkUpdates());

            var latest = await ParseObject.GetQuery("Versions").FirstAsync();
            latest["latestVersion"] = 1.1;
            await latest.SaveAsync();
            Assert.True(new VersionController().checkUpdates());
        }
    }
}
