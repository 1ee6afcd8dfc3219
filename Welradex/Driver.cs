/*
 * Keeps driver records in the Parse class "Driver": reading them by id, by user id or in batches,
 * creating, updating and deleting them, and putting fetched drivers into the order of a trip list.
 * Reads go through bindDriverData and bindSingleDriver, which fall back to defaults for the later,
 * optional columns. Writes copy every field except objectId into a ParseObject and spin until the
 * save or delete task completes, reporting success as the task not being faulted. The order*
 * methods take drivers already fetched and line them up with trips by driverId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Parse;


namespace Welradex
{
    public class Driver
    {

        public string objectId;
        public string userId;
        public string fullName;
        /// <summary>
        /// Held as an int both here and in the row, so leading zeros are not kept.
        /// </summary>
        public int mobile;
        public string carType;
        public string city;
        public int rating;
        public int tripsCounter;
        public int ridersCounter;
        public int itemsCounter;
        public string customTripIDs;
        public string nationalID;
        public string userImageName;
        public int status; // (0 block, 1 active)
        public ParseGeoPoint location;
        public int revenues;     // Revenues of the driver in SAR (Int)

        public Driver(string objectId, string userId, string fullName, int mobile, string carType, string city, int rating, int tripsCounter, int ridersCounter, int itemsCounter, string customTripIDs, string nationalID, string userImageName, int status, ParseGeoPoint location, int revenues)
        {
            this.objectId = objectId;
            this.userId = userId;
            this.fullName = fullName;
            this.mobile = mobile;
            this.carType = carType;
            this.city = city;
            this.rating = rating;
            this.tripsCounter = tripsCounter;
            this.ridersCounter = ridersCounter;
            this.itemsCounter = itemsCounter;
            this.customTripIDs = customTripIDs;
            this.nationalID = nationalID;
            this.userImageName = userImageName;
            this.location = location;
            this.revenues = revenues;
            this.status = status;
        }

        /// <summary>
        /// Defaults for a new driver: rating 1, status 1 (active), a fixed location point and zero
        /// counters; the mobile literal is just 0.
        /// </summary>
        public Driver()
        {
            this.objectId = "";
            this.userId = "";
            this.fullName = "";
            this.mobile = 0000000000;
            this.carType = "";
            this.city = "";
            this.rating = 1;
            this.tripsCounter = 0;
            this.ridersCounter = 0;
            this.itemsCounter = 0;
            this.customTripIDs = "";
            this.nationalID = "";
            this.userImageName = "";
            this.location = new ParseGeoPoint(43.6567919, -79.4609317);
            this.revenues = 0;
            this.status = 1;
        }

        /// <summary>
        /// Unfiltered and uncaught: a fault surfaces from .Result as an AggregateException.
        /// </summary>
        public List<Driver> getAllDrivers()
        {
            List<Driver> Drivers = new List<Driver>();

            var query = ParseObject.GetQuery("Driver");

            IEnumerable<ParseObject> results = query.FindAsync().Result;

            Drivers = bindDriverData(results);

            return Drivers;
        }

        /// <summary>
        /// This Function take Driver ParseObject ID and return it as C# Object
        /// if Driver isn't found an empty Driver will be return
        /// </summary>
        /// <param name="driverId"></param>
        /// <returns></returns>
        public Driver getDriverById(string driverId)
        {
            var Driver = new Driver();

            var query = ParseObject.GetQuery("Driver");

            // Only an AggregateException wrapping ObjectNotFound is swallowed; every other fault
            // still propagates.
            ParseObject result = null;
            try { result = query.GetAsync(driverId).Result; }
            catch (AggregateException e) when ((e.InnerException as ParseException)?.Code == ParseException.ErrorCode.ObjectNotFound) { }

            if (result != null)
            {
                Driver = bindSingleDriver(result);
            }


            return Driver;
        }

        /// <summary>
        /// Returns the objectId of the first Driver row whose userId matches, or an empty string
        /// when none does, because FirstOrDefaultAsync yields null and bindSingleDriver turns null
        /// into a default Driver.
        /// </summary>
        public string getDriverId(string userId)
        {
            var Driver = new Driver();

            var query = ParseObject.GetQuery("Driver");

            query = query.WhereEqualTo("userId", userId);

            ParseObject result = query.FirstOrDefaultAsync().Result;

            Driver = bindSingleDriver(result);
            return Driver.objectId;
        }

        /// <summary>
        /// Same lookup as getDriverId but returns the whole driver; with no match the result is a
        /// default Driver whose objectId is empty.
        /// </summary>
        public Driver getDriverByUserId(string userId)
        {
            var Driver = new Driver();

            var query = ParseObject.GetQuery("Driver")
              .WhereEqualTo("userId", userId);

            ParseObject result = query.FirstOrDefaultAsync().Result;

            Driver = bindSingleDriver(result);
            return Driver;
        }

        /// <summary>
        /// Fetches all drivers whose objectId is in the list in one query. The result follows the
        /// server's order, not the order of driversIds, and an id with no row is simply absent;
        /// orderDrivers and its siblings align the result with trips.
        /// </summary>
        public List<Driver> getDriversByIds(List<string> driversIds)
        {
            List<Driver> result = new List<Driver>();
            try
            {
                // Any error is logged and gives an empty list.
                var query = ParseObject.GetQuery("Driver").WhereContainedIn<string>("objectId",driversIds);

                IEnumerable<ParseObject> queryResult = query.FindAsync().Result;
                if(queryResult != null)
                {
                    result = bindDriverData(queryResult);
                }
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Writes every field but objectId, so the server assigns a new id, and the caller's Driver
        /// is not updated with it. Returns false only when the save task faulted.
        /// </summary>
        public bool addNewDriver(Driver nDriver)
        {
            var Driver = new ParseObject("Driver");

            Driver["userId"] = nDriver.userId;
            Driver["fullName"] = nDriver.fullName;
            Driver["mobile"] = nDriver.mobile;
            Driver["carType"] = nDriver.carType;
            Driver["city"] = nDriver.city;
            Driver["rating"] = nDriver.rating;
            Driver["tripsCounter"] = nDriver.tripsCounter;
            Driver["ridersCounter"] = nDriver.ridersCounter;
            Driver["itemsCounter"] = nDriver.itemsCounter;
            Driver["customTripIDs"] = nDriver.customTripIDs;
            Driver["nationalID"] = nDriver.nationalID;
            Driver["status"] = nDriver.status;
            Driver["location"] = nDriver.location;
            Driver["revenues"] = nDriver.revenues;
            Driver["userImageName"] = nDriver.userImageName;

            // Spins on the current thread until the save task finishes, then reads its state.
            var saveTask = Driver.SaveAsync();
            while (!saveTask.IsCompleted) ;

            if (saveTask.IsFaulted) return false;


            return true;
        }

        /// <summary>
        /// Fetches the row by newDriver.objectId, where an unknown id throws from .Result,
        /// overwrites every column with newDriver's values and saves. Because every column is
        /// replaced, fields left at constructor defaults overwrite the stored values.
        /// </summary>
        public bool editDriver(Driver newDriver)
        {
          

            var objectID = newDriver.objectId;
            var query = ParseObject.GetQuery("Driver");
            ParseObject result = query.GetAsync(objectID).Result;

            result["userId"] = newDriver.userId;
            result["fullName"] = newDriver.fullName;
            result["mobile"] = newDriver.mobile;
            result["carType"] = newDriver.carType;
            result["city"] = newDriver.city;
            result["rating"] = newDriver.rating;
            result["tripsCounter"] = newDriver.tripsCounter;
            result["ridersCounter"] = newDriver.ridersCounter;
            result["itemsCounter"] = newDriver.itemsCounter;
            result["customTripIDs"] = newDriver.customTripIDs;
            result["nationalID"] = newDriver.nationalID;
            result["status"] = newDriver.status;
            result["location"] = newDriver.location;
            result["revenues"] = newDriver.revenues;
            result["userImageName"] = newDriver.userImageName;

            var saveTask = result.SaveAsync();
            // Writes a marker to the console on each turn of the wait loop.
            while (!saveTask.IsCompleted)
                Console.Write(" - ");
            Console.WriteLine(" Driver is edited ");
            if (saveTask.IsFaulted) return false;
            return true;
        }

        /// <summary>
        /// Only driver.objectId is used. The row is fetched first, so an unknown id throws before
        /// any delete is sent.
        /// </summary>
        public bool deleteDriver(Driver driver)
        {
            var objectID = driver.objectId;
            var query = ParseObject.GetQuery("Driver");
            ParseObject result = query.GetAsync(objectID).Result;
            var success = result.DeleteAsync();
            while (!success.IsCompleted) ;
            return (!success.IsFaulted);
        }

        private List<Driver> bindDriverData(IEnumerable<ParseObject> IeParseObjects)
        {
            var drivers = new List<Driver>();

            if (IeParseObjects != null) // to be compatible with Welradex.Droid and Welradex.UWP
            {
                foreach (ParseObject pObj in IeParseObjects)
                {
                    drivers.Add(bindSingleDriver(pObj));
                }
            }
            return drivers;
        }

        /// <summary>
        /// The first eight columns are read without guards and throw if missing, while the later
        /// ones fall back to defaults when Get throws. A null source gives a default Driver.
        /// </summary>
        private Driver bindSingleDriver(ParseObject One_P_Object)
        {
            Driver Driver = new Driver();

            if (One_P_Object != null)
            {
                Driver.objectId = One_P_Object.ObjectId;
                Driver.userId = One_P_Object.Get<string>("userId");
                Driver.fullName = One_P_Object.Get<string>("fullName");
                Driver.mobile = One_P_Object.Get<int>("mobile");
                Driver.carType = One_P_Object.Get<string>("carType");
                Driver.rating = One_P_Object.Get<int>("rating");
                Driver.tripsCounter = One_P_Object.Get<int>("tripsCounter");
                Driver.ridersCounter = One_P_Object.Get<int>("ridersCounter");
                Driver.itemsCounter = One_P_Object.Get<int>("itemsCounter");
                try
                {
                     Driver.nationalID = One_P_Object.Get<string>("nationalID");
                }catch
                {
                    Driver.nationalID ="";
                }
                // The city is normalized through int parsing: "02" becomes "2", while null, empty
                // or non-numeric text becomes an empty string.
                string city = One_P_Object.Get<string>("city");
                try
                {
                    Driver.city = int.Parse(city).ToString();
                }
                catch
                {
                    Driver.city = "";
                }

                try
                {
                    Driver.userImageName = One_P_Object.Get<string>("userImageName");
                }catch
                {
                    Driver.userImageName = "";
                }
                try
                {
                    // A row without a readable status binds as 0, not the constructor's 1.
                    Driver.status = One_P_Object.Get<int>("status");

                }
                catch
                {
                    Driver.status = 0;// blocked
                }
                try
                {
                    Driver.location = One_P_Object.Get<ParseGeoPoint>("location");
                }
                catch
                {
                    // Same fixed point the constructor uses.
                    Driver.location = new ParseGeoPoint(43.6567919, -79.4609317);
                }
                try
                {
                    Driver.revenues = One_P_Object.Get<int>("revenues");
                }
                catch
                {
                    Driver.revenues = 0;
                }
            }
            return Driver;
        }


        /// <summary>
        /// Returns one driver per trip, in trip order, by matching trip.driverId to objectId. Two
        /// trips with the same driver yield that driver twice, and a trip whose driver is not in
        /// MixedDrivers makes First throw InvalidOperationException. Example: trips driven by B, A,
        /// B with drivers [A, B] give [B, A, B].
        /// </summary>
        public List<Driver> orderDrivers( List<Driver> MixedDrivers , List<Trip> TripsList)
        {
            List<Driver> result = new List<Driver>();

            
            foreach(Trip trip in TripsList)
            {
                Driver tripDriver = MixedDrivers.Where(x => x.objectId == trip.driverId).First();
                result.Add(tripDriver);
            }
            
            return result;
        }
        /// <summary>
        /// Same alignment as orderDrivers, keyed on CustomTrips.driverId, with the same throw when
        /// a driver is missing.
        /// </summary>
        public List<Driver> orderCustomTripDrivers(List<Driver> MixedDrivers, List<CustomTrips> TripsList)
        {
            List<Driver> result = new List<Driver>();

            
            foreach (CustomTrips trip in TripsList)
            {
                Driver tripDriver = MixedDrivers.Where(x => x.objectId == trip.driverId).First();
                result.Add(tripDriver);
            }
            
            return result;
        }

        /// <summary>
        /// Same alignment as orderDrivers, keyed on AirportTrip.driverId.
        /// </summary>
        public List<Driver> orderAirportDrivers(List<Driver> MixedDrivers, List<AirportTrip> TripsList)
        {
            List<Driver> result = new List<Driver>();

            
            foreach (AirportTrip trip in TripsList)
            {
                Driver tripDriver = MixedDrivers.Where(x => x.objectId == trip.driverId).First();
                result.Add(tripDriver);
            }
            
            return result;
        }

    }


}
