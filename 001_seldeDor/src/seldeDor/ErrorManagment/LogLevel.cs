/*
 * Three logging categories with implicit values, so ErrorLog (0) is the default.
 */
namespace seldeDor.ErrorManagment
{
    public enum LogLevel
    {
        ErrorLog,
        ActionLog,
        DebugInfo
    }
}
