/*
 * Contract exposing the size of the local database through DbMbSize.
 */
namespace seldeDor.Connection.LocalSQLDatabase
{
    public interface IDatabase
    {
        double DbMbSize { get; }
    }
}
