/*
 * Base for SQLite-backed local stores: subclasses create their tables and load data, and this
 * class holds the open connection. The connection and the lock are static, so every subclass
 * instance shares whichever database was selected last. Setting UsedDatabase, which the
 * constructor also does, disposes the old connection, saves the name in Preferences, opens a new
 * connection through the IDatabaseConnection dependency service, creates the tables and then calls
 * LoadDatabase. Writes go through SaveItem under the shared lock.
 */
using seldeDor.Connection.LocalSQLDatabase;
using seldeDor.FileSystemManagement;
using SQLite;
using seldeDor.ErrorManagment;
using Xamarin.Forms;
using seldeDor.DependencyServices;
using Xamarin.Essentials;

namespace caltaVo.Connection.LocalSQLDatabase
{
    public abstract class AbstractDatabase : IDatabase
    {

        /// <summary>
        /// Only caches the last value read by the UsedDatabase getter; the getter reads Preferences
        /// every time.
        /// </summary>
        private static string useddatabase;
        private static SQLiteConnection database;
        private static readonly object collisionLock = new object();

        public string UsedDatabase
        {
            get
            {
                //die gerade verwendete Datenbank aus der Einstellung holen, 
                //db sollte nie verwendet werden weil Ñullmöglich; falls nicht wird die Default gewählt
                return useddatabase = Preferences.Get("UsedDatabase", "db");
            }
            set
            {
                if (database != null)
                    database.Dispose();
                // The name must be saved before CreateDatabaseConnection runs, because that method
                // reads the UsedDatabase getter, which reads Preferences.
                Preferences.Set("UsedDatabase", value);
                database = CreateDatabaseConnection();
                LoadDatabase(database);
            }
        }

        /// <summary>
        /// Size of the database file in MB; 0 while there is no file.
        /// </summary>
        public double DbMbSize
        {
            get
            {
                if (database == null || !System.IO.File.Exists(database.DatabasePath))
                    return 0;
                // Converts bytes to megabytes; for example, 5,242,880 bytes gives 5.0.
                return new System.IO.FileInfo(database.DatabasePath).Length / (1024.0 * 1024.0);
            }
        }

        /// <summary>
        /// Calls the setter, so the subclass overrides of CreateDatabseTables and LoadDatabase run
        /// during base construction, before the derived constructor body.
        /// </summary>
        public AbstractDatabase(string databaseName)
        {
            UsedDatabase = databaseName;
        }


        private SQLiteConnection CreateDatabaseConnection()
        {
            // DbName must be set on the shared service instance before DBConnection is called.
            IDatabaseConnection databaseConnection = DependencyService.Get<IDatabaseConnection>(DependencyFetchTarget.GlobalInstance);
            databaseConnection.DbName = UsedDatabase;
            SQLiteConnection db = databaseConnection.DBConnection();
            CreateDatabseTables(db);
            return db;
        }
        internal abstract void CreateDatabseTables(SQLiteConnection database);

        internal abstract void LoadDatabase(SQLiteConnection database);
        /// <summary>
        /// Updates the row and inserts it only when Update touched no rows. The return value is
        /// Update's count, so a new item returns 0 after being inserted. The lock keeps two threads
        /// from both finding no row and inserting twice.
        /// </summary>
        internal int SaveItem(object item)
        {
            int retVal = -1;
            lock (collisionLock)
            {
                retVal = database.Update(item);
                if (retVal == 0)
                {
                    database.Insert(item);
                }
            }
            return retVal;
        }
    }
}
