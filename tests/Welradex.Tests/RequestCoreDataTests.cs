using System;
using System.Linq;
using Welradex.Droid;
using Welradex.Droid.DB_Models;
using Xunit;

namespace Welradex.Tests
{
    public class RequestCoreDataTests
    {
        readonly RequestCoreData store = new RequestCoreData();

        public RequestCoreDataTests()
        {
            store.deleteCoreRequestTable();
        }

        Requests Add(string type, string name, int from, int to, DateTime date)
        {
            var request = new Requests { objectId = "o" + name, type = type, name = name, from = from, to = to, date = date };
            Assert.Equal(1, store.insertCoreRequest(request));
            return request;
        }

        [Fact]
        public void A_previous_request_counts_for_24_hours_and_for_its_own_type_and_route()
        {
            Add("rider", "recent", 1, 2, DateTime.Now.AddHours(-23));
            Add("item", "old", 1, 2, DateTime.Now.AddHours(-25));

            Assert.True(store.HasPreviousRidersRequests(1, 2));
            Assert.False(store.HasPreviousRidersRequests(2, 1));
            Assert.False(store.HasPreviousItemRequests(1, 2));

            Add("item", "new", 1, 2, DateTime.Now.AddMinutes(-1));
            Assert.True(store.HasPreviousItemRequests(1, 2));
        }

        [Fact]
        public void Item_and_rider_lists_hold_their_own_type_newest_first()
        {
            Add("item", "older", 1, 2, DateTime.Now.AddDays(-2));
            Add("item", "newer", 1, 3, DateTime.Now.AddDays(-1));
            Add("rider", "rider", 1, 2, DateTime.Now);

            Assert.Equal(new[] { "newer", "older" }, store.getItemsRequestsData().Select(r => r.name));
            Assert.Equal(new[] { "rider" }, store.getRidersRequestsData().Select(r => r.name));
        }

        [Fact]
        public void Update_changes_the_stored_row_and_delete_empties_the_table()
        {
            var request = Add("item", "parcel", 1, 2, DateTime.Now);
            request.status = -1;
            Assert.Equal(1, store.updateCoreRequest(request));
            Assert.Equal(-1, store.getItemsRequestsData().Single().status);

            Assert.Equal(1, store.deleteCoreRequestTable());
            Assert.Equal(0, store.getRequestsCount());
        }
    }
}
