using SQLite;

namespace Welradex.Droid
{
    [Table("Airports")]
    public class Airports
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public int id { get; set; }
        [NotNull, Column("number")]
        public int number { get; set; }
        [NotNull, Column("name")]
        public string name { get; set; }
        [NotNull, Column("type")]
        public string type { get; set; }
    }
}
