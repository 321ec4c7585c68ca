/*
 * Numbered error codes for app failures; the values are explicit and skip 3 and 12–14, so they
 * must not be treated as contiguous.
 */
namespace seldeDor.ErrorManagment
{
    public enum ErrorCode
    {
        Undefined = -1,
        OK = 0,
        InvalidRequest = 1,
        InternalError = 2,
        Unauthorized = 4,
        DataBaseError = 5,
        ResourcePermissionDenied = 6,
        DataNotFound = 7,
        NullValue = 8,
        NetworkConnectionError = 9,
        WebExceptionError = 10,
        Timeout = 11,
        PasswordChangeRequired = 15,
    }
}
