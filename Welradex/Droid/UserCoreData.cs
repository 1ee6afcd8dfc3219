/*
 * Keeps the app user as a row of the User table in the local SQLite file, with the same create,
 * insert, read-first, update and delete-all pattern as DriverCoreData. Unlike that class, the
 * constructor does not create the table, so it must already exist, via createCoreUsersTable,
 * before the other calls succeed. insertCoreUser does not clear earlier rows, so getCoreUser
 * returns whichever row First() yields.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using SQLite;
using Welradex.Droid;
namespace Welradex.Droid
{
    public class UserCoreData
    {
        SQLiteConnection conn = new SQLiteConnection(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "WelradexCoreData.db3"), true);
        public UserCoreData()
        {
            
        }

        public  string createCoreUsersTable()
        {
            try
            {
                conn.CreateTable<Users>();
                return "Users Talbe is Created";

            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }


       public int insertCoreUser(Users user)
        {
            try
            {
               
                conn.Insert(user);
                return 1;
            }
            catch(Exception ex)
            {
                string x = ex.Message;
                return -1;
            }
        }
        public Users getCoreUser()
        {

            try
            {
                Debug.WriteLine("getting User");
                Users user = conn.Table<Users>().First();              
                return user;


            }catch(Exception ex)
            {

                string x = ex.Message;
                // An empty table makes First() throw, so null means no stored user as well as any
                // other error.
                return null;
            }

        }
        public int updateCoreUser(Users user)
        {
            try
            {
                int x = conn.Update(user);

                // Returns 1 whenever Update does not throw, even if no row had this user's id.
                return 1;
            }
            catch(Exception ex)
            {
                string y = ex.Message;
                return -1;
            }

        }
        public int deleteCoreUser()
        {
            try
            {
                TableQuery<Users> users = conn.Table<Users>();
                foreach(var user in users)
                {
                   int y =  conn.Delete(user);
                }
                return 1;
            }
            catch(Exception ex)
            {
                var x = ex.Message;
                return -1;
            }
        }
    }
}
