/*
 * Maps rows of the Parse class "RiderRequestOffers" to and from plain public fields on
 * OffersRider. It also performs create, read, update and delete operations against that class.
 * Each operation waits on its Parse task before returning, either through Result or by spinning on
 * IsCompleted, so every call blocks its thread. Queries pass their results through bindOffersData,
 * which calls bindSingleOffer once per row. Writes report success as a bool taken from whether the
 * save or delete task faulted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

namespace Welradex.Droid.ParseClasses.Models
{
    public class OffersRider
    {
        public int id;
        public string objectId;
        public string driverId;
        public string riderId;
        public int price;
        public string comments;
        public bool isApproved;

        /// <summary>
        /// Defaults keep the string fields non-null, so an offer that was never bound from a row
        /// still has usable empty values.
        /// </summary>
        public OffersRider()
        {
            objectId = "";
            driverId = "";
            riderId = "";
            price = 0;
            comments = "";
            isApproved = false;
        }

        public List<OffersRider> getAllRiders()
        {
            List<OffersRider> offersLst = new List<OffersRider>();

            ParseQuery < ParseObject > query = ParseObject.GetQuery("RiderRequestOffers");
            // Result blocks until the query finishes, and a failed query throws an
            // AggregateException here instead of returning an empty list.
            IEnumerable<ParseObject> results = query.FindAsync().Result;
            offersLst = bindOffersData(results);

            return offersLst;
        }

        public bool addRiderOffer(OffersRider riderOffer)
        {
            bool flag = false;

            // objectId is not copied, so saving always creates a new row, and Parse assigns that
            // row its own id.
            ParseObject offer = new ParseObject("RiderRequestOffers");
            offer["driverId"] = riderOffer.driverId;
            offer["riderId"] = riderOffer.riderId;
            offer["price"] = riderOffer.price;
            offer["comments"] = riderOffer.comments;
            offer["isApproved"] = riderOffer.isApproved;
            Task oPtask = offer.SaveAsync();
            // Spins until the save ends; only IsFaulted is checked, so any other completed state
            // returns true.
            while (!oPtask.IsCompleted) { }
            flag = oPtask.IsFaulted == true ? false : true;
            return flag;
        }

        public List<OffersRider> getOffersForRider(string riderId)
        {
            List<OffersRider> offersLst = new List<OffersRider>();

            ParseQuery<ParseObject> query = ParseObject.GetQuery("RiderRequestOffers")
                                         .WhereEqualTo("riderId",riderId);
            IEnumerable<ParseObject> results = query.FindAsync().Result;
            offersLst = bindOffersData(results);

            return offersLst;
        }


        public OffersRider getOfferById(string offerId)
        {
            OffersRider offer = new OffersRider();

            var query = ParseObject.GetQuery("RiderRequestOffers");
            ParseObject results = query.GetAsync(offerId).Result;
            // Only a non-null fetched object is bound, otherwise the default-initialized offer
            // from the constructor is returned.
            if (results != null)
            {
                offer = bindSingleOffer(results);
            }
            return offer;
        }
      

        public bool editOffer(OffersRider newOffer)
        {
            int flag = 0;
            var query = ParseObject.GetQuery("RiderRequestOffers");
            // newOffer.objectId must name an existing row. All five fields are then overwritten,
            // not only the ones that changed.
            ParseObject offer = query.GetAsync(newOffer.objectId).Result;
            offer["driverId"] = newOffer.driverId;
            offer["riderId"] = newOffer.riderId;
            offer["price"] = newOffer.price;
            offer["comments"] = newOffer.comments;
            offer["isApproved"] = newOffer.isApproved;
            Task oPtask = offer.SaveAsync();
            while (!oPtask.IsCompleted) { }
            // The int flag is 1 for a save that did not fault, and the next line turns it into
            // true.
            flag = oPtask.IsFaulted == true ? 0 : 1;
            return flag == 0 ? false : true;
        }

        public bool deleteOffer(string offerId)
        {
            var query = ParseObject.GetQuery("RiderRequestOffers");
            // The row is fetched before deletion, so the offerId must exist for the delete to be
            // attempted.
            ParseObject offer = query.GetAsync(offerId).Result;
            Task oPtask = offer.DeleteAsync();
            while (!oPtask.IsCompleted) { }
            return oPtask.IsFaulted == true ? false : true;
        }

        private List<OffersRider> bindOffersData(IEnumerable<ParseObject> IeParseObjects)
        {
            List<OffersRider> LO_riders = new List<OffersRider>();
            // A null result set gives an empty list rather than null.
            if (IeParseObjects != null)
            {
                foreach (var row in IeParseObjects)
                {
                    LO_riders.Add(bindSingleOffer(row));
                }
            }

            return LO_riders;
        }

        private OffersRider bindSingleOffer(ParseObject One_P_Object)
        {
            OffersRider riderOffer = new OffersRider();

            if (One_P_Object != null)
            {
                riderOffer.objectId = One_P_Object.ObjectId;
                riderOffer.driverId = One_P_Object.Get<string>("driverId");
                riderOffer.riderId= One_P_Object.Get<string>("riderId");
                // The price column is read as int, matching how addRiderOffer and editOffer store
                // it.
                riderOffer.price = One_P_Object.Get<int>("price");
                riderOffer.comments = One_P_Object.Get<string>("comments");
                riderOffer.isApproved = One_P_Object.Get<bool>("isApproved");
            }

            return riderOffer;
        }



    }
}
