/*
 * Maps rows of the Parse class "AirportTrip" to plain objects, fetching them all, by objectId, by
 * driver or by airport number. Each public query builds a ParseQuery and blocks on its task with
 * .Result. It then hands the rows to bindAirportTripData, which binds each one through
 * bindSingleAirportTrip. The query methods read no instance fields, so any instance, including one
 * made with the empty constructor, can serve as the entry point.
 */
using System;
using System.Collections.Generic;
using Parse;


namespace Welradex
{
    public class AirportTrip
    {

        /// <summary>
        /// Never filled from a row, because bindSingleAirportTrip leaves it at 0, so only the
        /// parameter constructor sets it.
        /// </summary>
        public int id;
        public string objectId;
        public string driverId;
        public int airportNumber; // 1 Jeddah, 2 Medina
        /// <summary>
        /// Copied from the row's sortFactor column; nothing in this class sorts by it.
        /// </summary>
        public int sortFactor = 0;
        public string car;

        /// <summary>
        /// Gives empty strings and zeros rather than nulls; bindSingleAirportTrip returns exactly
        /// this shape when handed null.
        /// </summary>
        public AirportTrip()
        {
            id = 0;
            objectId = "";
            driverId = "";
            airportNumber = 0;
            sortFactor = 0;
            car = "";
        }
        public AirportTrip(int id, string objectId, string driverId, int airportNumber, int sortFactor, string car)
        {
            this.id = id;
            this.objectId = objectId;
            this.driverId = driverId;
            this.airportNumber = airportNumber;
            this.sortFactor = sortFactor;
            this.car = car;
        }

        /// <summary>
        /// Fetches the class without filters and catches nothing, so a query fault surfaces from
        /// .Result as an AggregateException.
        /// </summary>
        public List<AirportTrip> getAllAirportTrips()
        {
            List<AirportTrip> AirportTrips = new List<AirportTrip>();

            var query = ParseObject.GetQuery("AirportTrip");

            IEnumerable<ParseObject> results = query.FindAsync().Result;

            AirportTrips = bindAirportTripData(results);

            return AirportTrips;
        }

        /// <summary>
        /// This Function take AirportTrip ParseObject ID and return it as C# Object
        /// if AirportTrip isn't found an empty AirportTrip will be return
        /// </summary>
        public AirportTrip getAirportTripById(string AirportTripId)
        {
            var AirportTrip = new AirportTrip();

            var query = ParseObject.GetQuery("AirportTrip");

            // .Result blocks until the fetch completes. An unknown id gives the empty trip; any
            // other fault reaches the caller as an AggregateException.
            ParseObject result = null;
            try { result = query.GetAsync(AirportTripId).Result; }
            catch (AggregateException e) when ((e.InnerException as ParseException)?.Code == ParseException.ErrorCode.ObjectNotFound) { }

            if (result != null)
            {
                AirportTrip = bindSingleAirportTrip(result);
            }


            return AirportTrip;
        }

        /// <summary>
        /// Matches driverId exactly. Any exception, from the query or from binding a row, is caught
        /// and the still-empty list is returned, so an empty result can also mean a failed fetch.
        /// </summary>
        public List<AirportTrip> getAirportTripsForDriver(string driverId)
        {
            var AirportTrips = new List<AirportTrip>();
            try { 
            var query = ParseObject.GetQuery("AirportTrip")
              .WhereEqualTo("driverId", driverId);

            IEnumerable<ParseObject> results = query.FindAsync().Result;

            AirportTrips = bindAirportTripData(results);
            }catch(AggregateException ex)
            {
                var x = ex.Message;
            }catch(Exception ex)
                {
                var x = ex.Message;
                }
            return AirportTrips;
        }

        /// <summary>
        /// Same shape as getAirportTripsForDriver, filtering on the integer airportNumber column; a
        /// number with no rows and a failed query both give an empty list.
        /// </summary>
        public List<AirportTrip> getAirportTripsForAirport(int AirportNumber)
        {
            var AirportTrips = new List<AirportTrip>();
            try
            {
                var query = ParseObject.GetQuery("AirportTrip")
                  .WhereEqualTo("airportNumber", AirportNumber);

                IEnumerable<ParseObject> results = query.FindAsync().Result;

                AirportTrips = bindAirportTripData(results);
            }catch(AggregateException ex)
            {
                var x = ex.Message;
            }catch(Exception ex)
            {
                var x = ex.Message;
            }
            

            return AirportTrips;
        }

        /// <summary>
        /// Keeps the order the query returned and gives an empty list, not null, when handed null.
        /// </summary>
        private List<AirportTrip> bindAirportTripData(IEnumerable<ParseObject> IeParseObjects)
        {
            var AirportTrips = new List<AirportTrip>();

            if (IeParseObjects != null) // to be compatible with Welradex.Droid and Welradex.UWP
            {
                foreach (ParseObject pObj in IeParseObjects)
                {
                    AirportTrips.Add(bindSingleAirportTrip(pObj));
                }
            }
            return AirportTrips;
        }

        /// <summary>
        /// Copies five columns by name. Get throws if a column is missing or holds another type,
        /// and nothing here catches it, so the exception reaches the public caller; the driver and
        /// airport queries turn it into an empty list.
        /// </summary>
        private AirportTrip bindSingleAirportTrip(ParseObject One_P_Object)
        {
            AirportTrip AirportTrip = new AirportTrip();

            if (One_P_Object != null)
            {
                    AirportTrip.objectId = One_P_Object.ObjectId;
                    AirportTrip.driverId = One_P_Object.Get<string>("driverId");
                    AirportTrip.airportNumber = One_P_Object.Get<int>("airportNumber");
                    AirportTrip.sortFactor = One_P_Object.Get<int>("sortFactor");
                    AirportTrip.car = One_P_Object.Get<string>("car"); 
            }
            return AirportTrip;
        }

    }
}
