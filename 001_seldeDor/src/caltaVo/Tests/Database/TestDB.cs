/*
 * Test database named TestDB with one table of TestTable rows, kept in step with an observable
 * collection. LoadDatabase refills the collection from the table; if the table is empty, it seeds
 * rows and loads again.
 */
using caltaVo.Connection;
using caltaVo.Connection.LocalSQLDatabase;
using SQLite;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace caltaVo.Tests.Database
{
    public class TestDB :AbstractDatabase
    {
        public ObservableCollection<TestTable> TierTable { get; private set; } = new ObservableCollection<TestTable>();
        public TestDB(): base("TestDB") {}


        internal override void CreateDatabseTables(SQLiteConnection database)
        {
            database.CreateTable<TestTable>();
        }

        internal override void LoadDatabase(SQLiteConnection database)
        {
            TierTable.Clear();

            foreach (TestTable tier in database.Table<TestTable>())
            {
                TierTable.Add(tier);
            }




            // Seeding and then reloading means the collection ends up holding the rows just
            // written.
            if (TierTable.Count == 0)
            {
                createPseudoData();
                LoadDatabase(database);
            }

        }


        private void createPseudoData() {
            // The bound is inclusive, so i runs from 0 to 10000 and 10001 rows are saved one at a
            // time.
            for (int i = 0; i <= 10000; i++) {

                TestTable a = new TestTable()
                {
                    TNR = i
                };
                SaveItem(a);
            }
        }
    }
}
