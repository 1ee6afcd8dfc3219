/*
 * Keeps rider reservations in the Parse class "Rider": lookups by trip, by id, by mobile with
 * reservation number, and open requests by zone and age, plus create, edit and delete, and copying
 * a rider into "RiderHistory". Reads go through bindRiderData and bindSingleRider, where the first
 * seven columns are required and the later ones default when absent. Writes copy fields into a
 * ParseObject, spin on the task and report failure as a faulted task. addRiderToHistory writes a
 * copy only; removing the live row is a separate deleteRider call.
 */
using System;
using System.Collections.Generic;
using Parse;


namespace Welradex
{
    public class Rider
    {
        public int id;
        public string tripId;
        public string objectId;
        public string name;
        public int mobile;
        public int age;
        public string reservationNumber;
        public bool isConfirmed;
        /// <summary>
        /// Neither read from nor written to a row here, so it stays as the constructor set it.
        /// </summary>
        public string riderImage;
        public bool onRequestList;
        public int status; // 0, 1, 2, 3 reservation Status
        public int from;
        public int fromZone;
        public int to;
        public int toZone;
        public int price;
        public string salesComments;
        public bool isCollected;

        /// <summary>
        /// Sets only seven fields; the rest keep type defaults, so strings such as salesComments
        /// and riderImage are null rather than empty.
        /// </summary>
        public Rider(string tripId, string objectId, string name, int mobile, int age, string reservationNumber, bool isConfirmed)
        {
            this.tripId = tripId;
            this.objectId = objectId;
            this.name = name;
            this.mobile = mobile;
            this.age = age;
            this.reservationNumber = reservationNumber;
            this.isConfirmed = isConfirmed;
        }
        public Rider()
        {
            this.tripId = "";
            this.objectId = "";
            this.name = "";
            this.mobile = 0;
            this.age = 0;
            this.reservationNumber = "";
            this.isConfirmed = false;
            this.riderImage = "";
            this.onRequestList = false;
            this.status = 0; // (0 , 1 Arriving , 2 Collected, 3 Cancel);
            this.from = 0;
            this.fromZone = 0;
            this.to = 0;
            this.toZone = 0;
            this.price = 0;
            this.salesComments = "";
            this.isCollected = false;
        }
        /// <summary>
        /// Unfiltered and uncaught; returns every Rider row the query yields.
        /// </summary>
        public List<Rider> getAllRiders()
        {
            List<Rider> Riders = new List<Rider>();

            var query = ParseObject.GetQuery("Rider");

            IEnumerable<ParseObject> results = query.FindAsync().Result;

            Riders = bindRiderData(results);

            return Riders;
        }

        /// <summary>
        /// Exact tripId match with no catch, so a fault surfaces from .Result.
        /// </summary>
        public List<Rider> getRidersForTrip(string tripId)
        {
            List<Rider> Riders = new List<Rider>();

            var query = ParseObject.GetQuery("Rider")
              .WhereEqualTo("tripId", tripId);

            IEnumerable<ParseObject> results = query.FindAsync().Result;

            Riders = bindRiderData(results);

            return Riders;
        }

        /// <summary>
        /// This Function take Rider ParseObject ID and return it as C# Object
        /// if Rider isn't found an empty Rider will be return
        /// </summary>
        /// <param name="riderId"></param>
        /// <returns></returns>
        public Rider getRiderById(string riderId)
        {
            Rider Rider = new Rider();
            var query = ParseObject.GetQuery("Rider");

            ParseObject result = null;
            // Only a wrapped ObjectNotFound is swallowed; every other fault propagates.
            try { result = query.GetAsync(riderId).Result; }
            catch (AggregateException e) when ((e.InnerException as ParseException)?.Code == ParseException.ErrorCode.ObjectNotFound) { }

            if (result != null)
            {
                Rider = bindSingleRider(result);
            }


            return Rider;
        }

        /// <summary>
        /// Both filters apply together, and only the first matching row is bound.
        /// </summary>
        public Rider getRiderByReservationNo_And_Mobile(int mobile,string reservationNumber)
        {
            Rider Rider = new Rider();
            var query = ParseObject.GetQuery("Rider");
            query = query.WhereEqualTo("mobile", mobile);
            query = query.WhereEqualTo("reservationNumber", reservationNumber);

            // FirstOrDefaultAsync yields null when nothing matches, which leaves the default Rider
            // with an empty objectId.
            ParseObject result = query.FirstOrDefaultAsync().Result;

            if (result != null)
            {
                Rider = bindSingleRider(result);
            }


            return Rider;
        }


        /// <summary>
        /// Returns open requests: riders in fromZone that are still on the request list with status
        /// 0 and were created no earlier than pastDays before now. For pastDays 7 the cutoff is now
        /// minus seven days; 0 keeps only rows created from this moment on. Any exception gives an
        /// empty list.
        /// </summary>
        public List<Rider> getRiderRequest_From_To_RangeDate_Zone(int pastDays, int fromZone)
        {
            List<Rider> Riders = new List<Rider>();
            IEnumerable<ParseObject> results;
            DateTime prevDate = System.DateTime.Now.AddDays(-1 * pastDays);
            try { 
            var query = ParseObject.GetQuery("Rider")
              .WhereEqualTo("fromZone", fromZone)
              .WhereEqualTo("onRequestList", true)
              .WhereEqualTo("status", 0)
              .WhereGreaterThanOrEqualTo("createdAt", prevDate);
                    // Blocks until the query finishes; faults arrive wrapped in AggregateException
                    // and are caught below.
                    results = query.FindAsync().Result;




            Riders = bindRiderData(results);
            }catch(AggregateException ex)
            {
                var x = ex.Message;
            }catch(Exception ex)
            {
                var X = ex.Message;
            }
            return Riders;
        }


        /// <summary>
        /// Spins until the save task completes, then returns the objectId that the save assigned to
        /// the new row, or an empty string when the save failed.
        /// </summary>
        public string addNewRider(Rider nRider)
        {
            var Rider = new ParseObject("Rider");

            // objectId and riderImage are not written; the server assigns objectId on save.
            Rider["tripId"] = nRider.tripId;
            Rider["name"] = nRider.name;
            Rider["mobile"] = nRider.mobile;
            Rider["age"] = nRider.age;
            Rider["reservationNumber"] = nRider.reservationNumber;
            Rider["isConfirmed"] = nRider.isConfirmed;
            Rider["onRequestList"] = nRider.onRequestList;
            Rider["status"] = nRider.status;
            Rider["from"] = nRider.from;
            Rider["to"] = nRider.to;
            Rider["fromZone"] = nRider.fromZone;
            Rider["toZone"] = nRider.toZone;
            Rider["price"] = nRider.price;
            Rider["salesComments"] = nRider.salesComments;
            Rider["isCollected"] = nRider.isCollected;
            var saveTask = Rider.SaveAsync();
            while (!saveTask.IsCompleted);
            if (saveTask.IsFaulted) return "";

            return Rider.ObjectId;
        }

            /// <summary>
            /// Copies every saved field into a new RiderHistory row, keeps the rider's own id under
            /// objectId_old and adds the given driverId. The Rider row itself is left untouched.
            /// </summary>
            public bool addRiderToHistory(Rider nRider, string driverId)
        {
            var Rider = new ParseObject("RiderHistory");

            Rider["objectId_old"] = nRider.objectId;
            Rider["tripId"] = nRider.tripId;
            Rider["name"] = nRider.name;
            Rider["mobile"] = nRider.mobile;
            Rider["age"] = nRider.age;
            Rider["reservationNumber"] = nRider.reservationNumber;
            Rider["isConfirmed"] = nRider.isConfirmed;
            Rider["onRequestList"] = nRider.onRequestList;
            Rider["status"] = nRider.status;
            Rider["from"] = nRider.from;
            Rider["to"] = nRider.to;
            Rider["fromZone"] = nRider.fromZone;
            Rider["toZone"] = nRider.toZone;
            Rider["price"] = nRider.price;
            Rider["salesComments"] = nRider.salesComments;
            Rider["isCollected"] = nRider.isCollected;
            Rider["driverId"] = driverId;
            // Spins until the save finishes; a faulted save returns false and any other completion
            // returns true.
            var saveTask = Rider.SaveAsync();
            while (!saveTask.IsCompleted) ;

            if (saveTask.IsFaulted) return false;
            return true;
        }

        /// <summary>
        /// Fetches by rider.objectId, where an unknown id throws from .Result, then overwrites all
        /// fields with the given values and saves. Fields left null or zero on rider replace the
        /// stored ones.
        /// </summary>
        public bool editRider(Rider rider)
        {
            var objectID = rider.objectId;
            var query = ParseObject.GetQuery("Rider");
            ParseObject result = query.GetAsync(objectID).Result;


            result.ObjectId = rider.objectId;
            result["tripId"] = rider.tripId;
            result["name"] = rider.name;
            result["mobile"] = rider.mobile;
            result["age"] = rider.age;
            result["reservationNumber"] = rider.reservationNumber;
            result["isConfirmed"] = rider.isConfirmed;
            result["onRequestList"] = rider.onRequestList;
            result["status"] = rider.status;
            result["from"] = rider.from;
            result["to"] = rider.to;
            result["fromZone"] = rider.fromZone;
            result["toZone"] = rider.toZone;
            result["price"] = rider.price;
            result["salesComments"] = rider.salesComments;
            result["isCollected"] = rider.isCollected;
            var saveTask = result.SaveAsync();
            while (!saveTask.IsCompleted);

            if (saveTask.IsFaulted) return false;
            return true;
        }

        /// <summary>
        /// The row is fetched before the delete, so an unknown id throws instead of returning
        /// false.
        /// </summary>
        public bool deleteRider(Rider rider)
        {
            var objectID = rider.objectId;
            var query = ParseObject.GetQuery("Rider");
            ParseObject result = query.GetAsync(objectID).Result;
            var success = result.DeleteAsync();
            while (!success.IsCompleted) ;
            return (!success.IsFaulted);
        }

        /// <summary>
        /// Keeps the query's row order; null input gives an empty list.
        /// </summary>
        private List<Rider> bindRiderData(IEnumerable<ParseObject> IeParseObjects)
        {
            var Riders = new List<Rider>();

            if (IeParseObjects != null) // to be compatible with Welradex.Droid and Welradex.UWP
            {
                foreach (ParseObject pObj in IeParseObjects)
                {
                    Riders.Add(bindSingleRider(pObj));
                }
            }
            return Riders;
        }
        /// <summary>
        /// tripId through isConfirmed are read unguarded and throw when missing; status and the
        /// fields after it default to 0, false or empty. riderImage is never read, so it stays
        /// empty.
        /// </summary>
        private Rider bindSingleRider(ParseObject One_P_Object)
        {
            Rider Rider = new Rider();
            if (One_P_Object != null)
            {
                Rider.objectId = One_P_Object.ObjectId;
                Rider.tripId = One_P_Object.Get<string>("tripId");
                Rider.name = One_P_Object.Get<string>("name");
                Rider.mobile = One_P_Object.Get<int>("mobile");
                Rider.age = One_P_Object.Get<int>("age");
                Rider.reservationNumber = One_P_Object.Get<string>("reservationNumber");
                Rider.isConfirmed = One_P_Object.Get<bool>("isConfirmed");

                try { Rider.status = One_P_Object.Get<int>("status"); }catch { Rider.status = 0; }
                try { Rider.onRequestList = One_P_Object.Get<bool>("onRequestList"); }
                catch { Rider.onRequestList = false; }
                try { Rider.from = One_P_Object.Get<int>("from"); }
                catch { Rider.from = 0; }
                try { Rider.fromZone = One_P_Object.Get<int>("fromZone"); }
                catch { Rider.fromZone = 0; }
                try { Rider.to = One_P_Object.Get<int>("to"); }
                catch { Rider.to = 0; }
                try { Rider.toZone = One_P_Object.Get<int>("toZone"); }
                catch { Rider.toZone = 0; }
                try { Rider.price = One_P_Object.Get<int>("price"); }
                catch { Rider.price = 0; }
                try { Rider.isCollected = One_P_Object.Get<bool>("isCollected"); }
                catch { Rider.isCollected = false; }
                try { Rider.salesComments = One_P_Object.Get<string>("salesComments"); }
                catch { Rider.salesComments = ""; }
            }
            return Rider;
        }
    }

}
