/*
 * Contract providing a database name, path and extension, and a SQLiteConnection.
 */
using SQLite;

namespace seldeDor.DependencyServices
{
    public interface IDatabaseConnection
    {
        string DbName { get; set; }

        string DbPath { get; }

        string DbExtensionName { get; }

        SQLiteConnection DBConnection();
    }
}
