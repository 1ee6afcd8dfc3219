/*
 * Reads and overwrites one shared Statistics object on Parse that holds trip, shipment and rider
 * counters. getStatistics and editStatistics both take the first object the query returns and
 * block until the Parse calls finish.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using Welradex;

namespace Welradex.Droid.ParseClasses.Models
{
    public class Statistics
    {
        public string objectId;
        public int TripsCount;
        public int ShipmentsCount;
        public int TripsTotals;
        public int ShipmentsTotals;
        public int RidersCount;

        /// <summary>
        /// Arguments follow the order objectId, TripsCount, ShipmentsCount, TripsTotals,
        /// ShipmentsTotals, RidersCount, which differs from the assignment order below.
        /// </summary>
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
            // FirstAsync is outside the try, so its failures propagate. Only a failure in binding
            // makes the method return null instead of a partly filled object.
            ParseObject objStat = getStat.FirstAsync().Result;
            try
            {
                mStat = bindSingleStatistics(objStat);
            }catch(Exception ex)
            {
                return null;
            }           
           
            return mStat;
        }

        /// <summary>
        /// Every counter is read as int, and objStat must not be null.
        /// </summary>
        public Statistics bindSingleStatistics(ParseObject objStat)
        {
            Statistics mStat = new Statistics();
            mStat.objectId = objStat.ObjectId;
            mStat.TripsCount = objStat.Get<int>("TripsCount");
            mStat.TripsTotals = objStat.Get<int>("TripsTotals");
            mStat.ShipmentsCount = objStat.Get<int>("ShipmentsCount");
            mStat.ShipmentsTotals = objStat.Get<int>("ShipmentsTotals");
            mStat.RidersCount = objStat.Get<int>("RidersCount");
            
            return mStat;
        }

        /// <summary>
        /// Writes to the first Statistics object whatever stat.objectId holds, replacing all five
        /// counters. True means the save completed without fault.
        /// </summary>
        public bool editStatistics(Statistics stat)
        {
            ParseQuery<ParseObject> getStat = ParseObject.GetQuery("Statistics");
            var soStat = getStat.FirstAsync().Result;

            soStat["ShipmentsCount"] = stat.ShipmentsCount;
            soStat["ShipmentsTotals"] = stat.ShipmentsTotals;            
            soStat["RidersCount"] = stat.RidersCount;
            soStat["TripsCount"] = stat.TripsCount;
            soStat["TripsTotals"] = stat.TripsTotals;

            Task taskSaveAsync = soStat.SaveAsync();
            do
            {
            } while (!taskSaveAsync.IsCompleted);
            return !taskSaveAsync.IsFaulted;
        }
    }
}
