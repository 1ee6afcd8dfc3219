/*
 * Stores request rows in a local SQLite database through sqlite-net and serves the queries the
 * request screens need. These are: items or riders newest first, a check for a same-route request
 * of one type within the last day, a count, and insert, update and delete. Constructing an
 * instance opens the connection and ensures the table exists, so any method can be called right
 * after. Failures never throw; instead they become -1, 0, false, null, an empty list or the
 * exception text, depending on the method.
 */
using Welradex.Droid.DB_Models;
using Java.IO;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welradex.Droid
{
    /// <summary>
    /// Local SQLite store for requests. Each instance opens its own connection to
    /// WelradexCoreData.db3 in the personal folder.
    /// </summary>
    public class RequestCoreData
    {
        /// <summary>
        /// The true argument stores DateTime values as ticks, so the date comparisons below run as
        /// plain number comparisons in SQL.
        /// </summary>
        SQLiteConnection conn = new SQLiteConnection(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "WelradexCoreData.db3"), true);
        public RequestCoreData()
        {
            createCoreRequestsTable();
        }
        /// <summary>
        /// CreateTable makes the table only if it does not already exist, so repeated calls leave
        /// existing rows in place. Errors are returned as text, not thrown.
        /// </summary>
        public String createCoreRequestsTable()
        {
            try
            {
                conn.CreateTable<Requests>();
                return "Requests Talbe is Created";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Returns 1 whenever Insert does not throw and ignores its row count. A result of -1 means
        /// the insert failed.
        /// </summary>
        public int insertCoreRequest(DB_Models.Requests Request)
        {
            int retSC;
            try
            {
                retSC = conn.Insert(Request);
                return 1;
            }
            catch (System.Exception ex)
            {
                var message = ex.Message;
                return (-1);
            }
        }

        public DB_Models.Requests getCoreRequests()
        {
            try
            {
                // First() throws on an empty table, and the catch turns that into null. So null
                // means either there are no rows or an error occurred.
                DB_Models.Requests requestModel = conn.Table<DB_Models.Requests>().First();
                return requestModel;
            }
            catch (System.Exception ex)
            {
                string err = ex.Message;
                return null;
            }
        }
        public List<DB_Models.Requests> getItemsRequestsData()
        {
            List<DB_Models.Requests> RequestModels = new List<DB_Models.Requests>();
            try
            {
                TableQuery<DB_Models.Requests> requestModels = conn.Table<DB_Models.Requests>();
                // Keeps only rows whose type is exactly "item", sorted newest date first. On any
                // error the empty list created above is returned.
                requestModels = requestModels.Where(x => x.type == "item").OrderByDescending(x=>x.date);
                RequestModels = requestModels.ToList<DB_Models.Requests>();
                return RequestModels;
            }
            catch (System.Exception ex)
            {
                string err = ex.Message;
                return RequestModels;
            }
        }
        public List<DB_Models.Requests> getRidersRequestsData()
        {
            List<DB_Models.Requests> RequestModels = new List<DB_Models.Requests>();
            try
            {
                TableQuery<DB_Models.Requests> requestModels = conn.Table<DB_Models.Requests>();
                requestModels = requestModels.Where(x => x.type == "rider").OrderByDescending(x => x.date);
                RequestModels = requestModels.ToList<DB_Models.Requests>();
                return RequestModels;
            }
            catch (System.Exception ex)
            {
                string err = ex.Message;
                return RequestModels;
            }
        }
        /// <summary>
        /// Returns true when a rider request for the same from and to ids has a date later than now
        /// minus one day. Example: called at 10:00, a request stored at 11:00 the day before
        /// counts, but one at 09:00 does not. Errors return false, the same as no match.
        /// </summary>
        public bool HasPreviousRidersRequests(int from, int to)
        {
            try
            {
                var before = DateTime.Now.AddDays(-1);
                var requests = conn.Table<Requests>().Where(record => record.type == "rider" && record.from == from && record.to == to && record.date > before).ToList();
                if (requests.Count > 0)
                    return true;
                else
                    return false;


            }
            catch (System.Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Same check as above, for type "item".
        /// </summary>
        public bool HasPreviousItemRequests(int from, int to)
        {
            try
            {
                var before = DateTime.Now.AddDays(-1);
                var requests = conn.Table<Requests>().Where(record => record.type == "item" && record.from == from && record.to == to && record.date > before).ToList();
                if (requests.Count > 0)
                    return true;
                else
                    return false;


            }
            catch (System.Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }
        public int getRequestsCount()
        {
            try
            {
                TableQuery<DB_Models.Requests> requests = conn.Table<DB_Models.Requests>();

                // Counts every row of both types. Because 0 is also returned on error, an error
                // cannot be told apart from an empty table.
                return requests.Count();
            }
            catch (System.Exception ex)
            {
                var message = ex.Message;
                return (0);
            }
        }
        public int updateCoreRequest(DB_Models.Requests request)
        {
            int retSC;
            try
            {
                // The row count from Update is ignored, so 1 is returned even when no row matched.
                retSC = conn.Update(request);
                return 1;
            }
            catch (System.Exception ex)
            {
                var message = ex.Message;
                return (-1);
            }
        }

        /// <summary>
        /// Deletes every row one at a time but keeps the table itself. If a delete throws, rows
        /// already removed stay removed and -1 is returned.
        /// </summary>
        public int deleteCoreRequestTable()
        {
            int retSC;
            try
            {
                TableQuery<DB_Models.Requests> Requests = conn.Table<DB_Models.Requests>();

                foreach (DB_Models.Requests f in Requests)
                {
                    retSC = conn.Delete(f);
                }
                return 1;
            }
            catch (System.Exception ex)
            {
                var message = ex.Message;
                return (-1);
            }
        }
    }


}
