/*
 * Maps the locally stored driver to the Drivers table through sqlite-net attributes. id is the
 * auto-increment primary key and every other column is NotNull, so inserting a row with a null
 * string property fails and insertCoreDriver returns -1.
 */
using SQLite;
using Welradex.Droid;

namespace Welradex.Droid
{
    [Table("Drivers")]
    public class Drivers
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public int id { get; set; }

        /// <summary>
        /// The database stores the Column name, not the property name, here objecttID. Changing it
        /// makes CreateTable add a new column instead of reusing the stored one.
        /// </summary>
        [NotNull, Column("objecttID")]
        public string objectID { get; set; }


        [NotNull, Column("userId")]
        public string userId { get; set; }

        [NotNull, Column("fullName")]
        public  string fullName { get; set; }

        [NotNull, Column("mobile")]
        public int mobile { get; set; }

        [NotNull, Column("catType")]
        public  string carType { get; set; }


        [NotNull, Column("city")]
        public string city { get; set; }

        [NotNull, Column("rating")]
        public int            rating { get; set; }

        [NotNull, Column("tripsCounter")]
        public int            tripsCounter { get; set; }

        [NotNull, Column("ridersCounter")]
        public int            ridersCounter { get; set; }

        [NotNull, Column("itemsCounter")]
        public int            itemsCounter { get; set; }

        [NotNull, Column("customTripIDs")]
        public string customTripIDs { get; set; }

        [NotNull, Column("nationalID")]
        public string nationalID { get; set; }

        [NotNull, Column("status")]
        public int status { get; set; }

        [NotNull, Column("revenues")]
        public int revenues { get; set; }

        [NotNull, Column("userImageName")]
        public string userImageName { get; set; }

    }




}
