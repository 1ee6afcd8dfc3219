using System;
using System.Linq;
using SQLite;

namespace Welradex.Droid
{
    public class VersionsCoreData
    {
        SQLiteConnection conn = new SQLiteConnection(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "WelradexCoreData.db3"), true);

        public VersionsCoreData()
        {
            createCoreVersionsTable();
        }

        public string createCoreVersionsTable()
        {
            try
            {
                conn.CreateTable<Versions>();
                return "Versions Table is Created";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Keeps one row: the stored version is replaced by the given one.
        /// </summary>
        public int insertCoreVersion(Versions version)
        {
            try
            {
                conn.DeleteAll<Versions>();
                conn.Insert(version);
                return 1;
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// A new Versions when nothing is stored yet.
        /// </summary>
        public Versions fetchCoreVersionData()
        {
            try
            {
                return conn.Table<Versions>().First();
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return new Versions();
            }
        }
    }
}
