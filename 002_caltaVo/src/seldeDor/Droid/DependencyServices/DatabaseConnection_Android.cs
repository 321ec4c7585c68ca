/*
 * Tells the shared code where the SQLite database file lives and opens connections to it.
 */
using seldeDor.DependencyServices;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.DatabaseConnection_Android))]

namespace seldeDor.Droid.DependencyServices
{
  public sealed class DatabaseConnection_Android : IDatabaseConnection
  {
   
    public string DbName { get; set; } = "_database";
    public string DbExtensionName { get; } = "db3";
    public string DbPath
    {
      get
      {
        // With the defaults this gives "_database.db3" inside the MyDocuments folder; changing
        // DbName moves later connections to another file.
        var DbFileName = DbName + "."+ DbExtensionName;
        return System.IO.Path.Combine(
                      System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                      DbFileName);
      }
    }

    SQLiteConnection IDatabaseConnection.DBConnection()
    {
      // Each call opens a new connection. The true argument is sqlite-net's storeDateTimeAsTicks
      // flag.
      return new SQLiteConnection(DbPath,true);
    }
  }
}
