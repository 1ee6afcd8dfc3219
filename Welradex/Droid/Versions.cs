/*
 * Maps the Versions table of the local SQLite database: an installed version, a latest version, an
 * address, a must-update flag and a reminder date.
 */
using System;
using SQLite;


namespace Welradex.Droid
{
    [Table("Versions")]
    public class Versions
    {
        /// <summary>
        /// SQLite assigns the id on insert because of AutoIncrement; every other column is NotNull.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("Id")]
        public int id
        {
            get;
            set;
        }

        [NotNull, Column("currentVersion")]
        public double currentVersion
        {
            get;
            set;
        }

        [NotNull, Column("latestVersion")]
        public double latestVersion
        {
            get;
            set;
        }

        [NotNull, Column("versionURL")]
        public string versionURL
        {
            get;
            set;
        }

        [NotNull, Column("mustUpdate")]
        public bool mustUpdate
        {
            get;
            set;
        }

        [NotNull, Column("reminderDate")]
        public DateTime reminderDate
        {
            get;
            set;
        }
    }
}
