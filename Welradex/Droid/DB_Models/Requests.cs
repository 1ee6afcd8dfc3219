/*
 * Maps one row of the SQLite table Requests: an auto-incremented integer key, string identifiers,
 * type and name, a date, and integer from, to and status columns, each named through SQLite-net
 * attributes.
 */
using System;
using System.Linq;
using SQLite;

namespace Welradex.Droid.DB_Models
{
    [Table("Requests")]
    public class Requests
    {
        [PrimaryKey, Column("id"), AutoIncrement]
        public int id { get; set; }

        [Column("objectId")]
        public string objectId { get; set; }

        [Column("type")]
        public string type { get; set; }

        [Column("name")]
        public string name { get; set; }

        [Column("date")]
        public DateTime date { get; set; }

        [Column("from")]
        public int from { get; set; }

        [Column("to")]
        public int to { get; set; }

        [Column("status")]
        public int status { get; set; }
    }
}
