/*
 * Maps the app user to the table named User via sqlite-net. Every column except the auto-increment
 * Id is NotNull, so a null string property makes insertCoreUser return -1.
 */
using SQLite;

namespace Welradex.Droid
{
        [Table("User")]
        public class Users
        {
           [PrimaryKey,AutoIncrement,Column("Id")]
        public int id { get; set; }

        [NotNull, Column("objectId")]
        public string objectId { get; set; }

        [NotNull, Column("userName")]
        public string userName { get; set; }

        [NotNull, Column("password")]
        public string password { get; set; }

        [NotNull, Column("isDriver")]
        public bool            isDriver { get; set; }

        [NotNull, Column("email")]
        public string           email { get; set; }

    }
}
