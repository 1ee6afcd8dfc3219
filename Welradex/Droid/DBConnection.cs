/*
 * Opens a new sqlite-net connection to WelradexCoreData.db3 in the app's personal folder on each
 * call. The CoreData classes open that same file, each through its own field.
 */
using System;
using SQLite;
using System.IO;
namespace Welradex.Droid

{
    public class DBConnection

    {
        public DBConnection()
             
        {
            
        }
        public SQLiteConnection createConnection()

           
        {
            
            var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            SQLiteConnection conn = new SQLiteConnection(Path.Combine(documentsPath, "WelradexCoreData.db3"), true);
            return conn;
        
        }
    }
}
