/*
 * SQLite row mapped to table T_TestTable, with an auto-incremented Id key and an integer TNR.
 */
using SQLite;

namespace caltaVo.Tests.Database
{
    [Table("T_TestTable")]
    public class TestTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int TNR { get; set; }

        public TestTable()
        {
        }

    }
}
