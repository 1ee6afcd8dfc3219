using System;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using Welradex;

namespace Welradex.Droid.ParseClasses.Models
{
    /// <summary>
    /// Wraps the first row of the Parse "Statistics" class, which holds the app-wide trip and
    /// shipment counters.
    /// </summary>
    public class Statistics
    {
        public string objectId;
        public int TripsCount;
        public int ShipmentsCount;
        public int TripsTotals;
        public int ShipmentsTotals;
        public int RidersCount;

        public Statistics(string objectId, int TripsCount, int ShipmentsCount, int TripsTotals, int ShipmentsTotals, int RidersCount)
        {
            this.objectId = objectId;
            this.ShipmentsCount = ShipmentsCount;
            this.TripsCount = TripsCount;
            this.TripsTotals = TripsTotals;
            this.ShipmentsTotals = ShipmentsTotals;
            this.RidersCount = RidersCount;
        }
        public Statistics()
        {
            this.objectId = "";
            this.ShipmentsCount = 0;
            this.TripsCount =0;
            this.TripsTotals = 0;
            this.ShipmentsTotals = 0;
            this.RidersCount = 0;
        }

        public Statistics getStatistics()
        {
            // Get Total
            Statistics mStat = new Statistics();
            ParseQuery<ParseObject> getStat = ParseObject.GetQuery("Statistics");            
            // .Result blocks the calling thread until Parse answers, so call this off the UI
            // thread.
            ParseObject objStat = getStat.FirstAsync().Result;
            try
            {
                mStat = bindSingleStatistics(objStat);
            }catch(Exception ex)
            {
                // null tells the caller that a stored field could not be read as an int.
                return null;
            }           
           
            return mStat;
        }

        /// <summary>
        /// Get&lt;int&gt; throws when a field is missing or not numeric.
        /// </summary>
        public Statistics bindSingleStatistics(ParseObject trip)
        {
            Statistics mStat = new Statistics();
            mStat.objectId = trip.ObjectId;
            mStat.TripsCount = trip.Get<int>("TripsCount");
            mStat.TripsTotals = trip.Get<int>("TripsTotals");
            mStat.ShipmentsCount = trip.Get<int>("ShipmentsCount");
            mStat.ShipmentsTotals = trip.Get<int>("ShipmentsTotals");
            mStat.RidersCount = trip.Get<int>("RidersCount");
            
            return mStat;
        }

        /// <summary>
        /// The given values replace the stored counters. Callers pass new totals, not increments.
        /// </summary>
        public bool editStatistics(Statistics stat)
        {
            ParseQuery<ParseObject> getStat = ParseObject.GetQuery("Statistics");
            var soTrip = getStat.FirstAsync().Result;

            soTrip["ShipmentsCount"] = stat.ShipmentsCount;
            soTrip["ShipmentsTotals"] = stat.ShipmentsTotals;            
            soTrip["RidersCount"] = stat.RidersCount;
            soTrip["TripsCount"] = stat.TripsCount;
            soTrip["TripsTotals"] = stat.TripsTotals;

            Task taskSaveAsync = soTrip.SaveAsync();
            do
            {
            } while (!taskSaveAsync.IsCompleted);
            // true when the save finished without a fault.
            return !taskSaveAsync.IsFaulted;
        }
    }
}
