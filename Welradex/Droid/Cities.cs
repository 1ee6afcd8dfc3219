using SQLite;

namespace Welradex.Droid
{
    [Table("Cities")]
    public class Cities
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public int id { get; set; }
        [NotNull, Column("number")]
        public int number { get; set; }
        [NotNull, Column("name")]
        public string name { get; set; }
        [NotNull, Column("type")]
        public string type { get; set; }
        [NotNull, Column("zone")]
        public int zone { get; set; }
    }
}
