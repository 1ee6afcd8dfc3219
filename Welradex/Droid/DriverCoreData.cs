/*
 * Keeps the signed-in driver as a row in the Drivers table of the local SQLite file. The
 * constructor creates the table. assignDriver copies a Driver object into a Drivers row, and
 * insertCoreDriver empties the table before inserting, so getCoreDriver's First() yields that row.
 * The table methods catch their exceptions: string results carry the message, int results use 1
 * for success and -1 for failure, and getCoreDriver returns null.
 */
using System;
using System.Linq;
using System.IO;
using SQLite;
using Welradex.Droid;

namespace Welradex.Droid
{
    public class DriverCoreData
    {
        SQLiteConnection conn = new SQLiteConnection(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "WelradexCoreData.db3"), true);
        public DriverCoreData()
        {
            createCoreDriversTable();
        }
        public string createCoreDriversTable()
        {
            try
            {
                conn.CreateTable<Drivers>();
                return "Drivers Talbe is Created";

            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        
        /// <summary>
        /// The result of clearing the table is ignored. If it fails, the insert still runs and
        /// older rows may remain beside the new one.
        /// </summary>
        public int insertCoreDriver(Drivers Driver)
        {
            deleteCoreDriver();
            try
            {
                int updateduser = conn.Insert(Driver);

                return 1;
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message;
                return -1;
            }
        }
        /// <summary>
        /// First() throws on an empty table, and the catch turns that into null.
        /// </summary>
        public Drivers getCoreDriver()
        {

            try
            {
                Drivers Driver = conn.Table<Drivers>().First();
                return Driver;


            }
            catch (Exception ex)
            {

                string x = ex.Message;
                return null;
            }

        }
        /// <summary>
        /// Update matches the row by its id primary key, so pass a Drivers read from getCoreDriver.
        /// The row count is ignored, so 1 comes back even when no row had that id.
        /// </summary>
        public int updateCoreDriver(Drivers driver)
        {
            try
            {
                int updateduser = conn.Update(driver);

                return 1;
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return -1;
            }

        }
        public int deleteCoreDriver()
        {
            try
            {
                TableQuery<Drivers> driverTable = conn.Table<Drivers>();
                foreach (var driver in driverTable)
                {
                    int y = conn.Delete(driver);
                }
                return 1;
            }
            catch (Exception ex)
            {
                var x = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// id stays 0 so the AutoIncrement key is assigned on insert.
        /// </summary>
        public int assignDriver(Driver driver)
        {
            Drivers coreDriver = new Drivers();
            coreDriver.objectID = driver.objectId;
            coreDriver.userId = driver.userId;
            coreDriver.fullName = driver.fullName;
            coreDriver.mobile = driver.mobile;
            coreDriver.carType = driver.carType;
            coreDriver.rating = driver.rating;
            coreDriver.tripsCounter = driver.tripsCounter;
            coreDriver.ridersCounter = driver.ridersCounter;
            coreDriver.itemsCounter = driver.itemsCounter;
            coreDriver.city = driver.city;
            coreDriver.customTripIDs = driver.customTripIDs;
            coreDriver.nationalID = driver.nationalID;
            coreDriver.revenues = driver.revenues;
            coreDriver.status = driver.status;
            coreDriver.userImageName = driver.userImageName;

            return insertCoreDriver(coreDriver);
        }
    }




}
