/*
 * Reads custom trips from one of several Parse classes chosen by a numeric type, filtered by city
 * and type, and binds each row to a CustomTrips object. getTripBy_TypeId maps the type to a class
 * name with getClassName, blocks on the query, and passes the rows through bindCustomTripData and
 * bindSingleCustomTrip. An instance serves both as a data record and as the entry point for its
 * query.
 */
using System.Collections.Generic;
using Parse;


namespace Welradex
{
    public class CustomTrips
    {
        public int id;
        public string objectId;
        public string driverId;
        public int typeId;
        public string car;
        public string city; // 0 - Jeddah , 1 - Makah, 2 - Madinah, 4 - ZiarahinHistory all other cities
        public int sortFactor = 0;
        public string tripDescription;

        public CustomTrips(int id, string objectId, string driverId, int typeId, string car, string city, int sortFactor, string tripDescription)
        {
            this.id = id;
            this.objectId = objectId;
            this.driverId = driverId;
            this.typeId = typeId;
            this.car = car;
            this.city = city;
            this.sortFactor = sortFactor;
            this.tripDescription = tripDescription;
        }

        public CustomTrips()
        {
            id = 0;
            objectId = "";
            driverId = "";
            typeId = 0;
            car = "";
            city = "";
            sortFactor = 0;
            tripDescription = "";
        }

        /// <summary>
        /// Types 5 and 6 share the SchoolTrips class and are told apart only by the typeId filter
        /// in getTripBy_TypeId; any other number gives an empty string.
        /// </summary>
        public string getClassName(int typeID)
        {
            switch (typeID)
            {
                case 1: return "OpenTrips";
                case 2: return "InCityTrips";
                case 3: return "Delivery";
                case 4: return "Shipments";
                case 5: return "SchoolTrips";
                case 6: return "SchoolTrips";
                default: return "";
            }
        }
        /// <summary>
        /// The city filter is a substring match on the stored city text, so city 1 becomes "1" and
        /// matches every row whose city contains "1" anywhere. Faults from the blocking .Result are
        /// not caught here.
        /// </summary>
        public List<CustomTrips> getTripBy_TypeId(int TypeId, int city)
        {
            var trips = new List<CustomTrips>();

            string TableName = getClassName(TypeId);
            var query = ParseObject.GetQuery(TableName)
              .WhereContains("city", city.ToString())
              .WhereEqualTo("typeId", TypeId);

            IEnumerable<ParseObject> results = query.FindAsync().Result;
            
            if (results != null) // to be compatible with Welradex.Droid and Welradex.UWP
            {
            trips = bindCustomTripData(results);
            }

            return trips;
        }

        

        /// <summary>
        /// Keeps the query's row order and returns an empty list, not null, for null input.
        /// </summary>
        private List<CustomTrips> bindCustomTripData(IEnumerable<ParseObject> IeParseObjects)
        {
            List<CustomTrips> CustomTrips = new List<CustomTrips>();

            if (IeParseObjects != null) // to be compatible with Welradex.Droid and Welradex.UWP
            {
                foreach (ParseObject pObj in IeParseObjects)
                {
                    CustomTrips.Add(bindSingleCustomTrip(pObj));
                }
            }
            return CustomTrips;
        }
        /// <summary>
        /// Binds seven columns and leaves id at 0; a missing or mistyped column makes Get throw out
        /// through getTripBy_TypeId.
        /// </summary>
        private CustomTrips bindSingleCustomTrip(ParseObject One_P_Object)
        {
            CustomTrips CustomTrip = new CustomTrips();
            if (One_P_Object != null)
            {
                CustomTrip.objectId = One_P_Object.ObjectId;
                CustomTrip.driverId = One_P_Object.Get<string>("driverId");
                CustomTrip.typeId = One_P_Object.Get<int>("typeId");
                CustomTrip.tripDescription = One_P_Object.Get<string>("tripDescription");
                CustomTrip.city = One_P_Object.Get<string>("city");
                CustomTrip.car = One_P_Object.Get<string>("car");
                CustomTrip.sortFactor = One_P_Object.Get<int>("sortFactor");
            }
            return CustomTrip;
        }
    }
}
