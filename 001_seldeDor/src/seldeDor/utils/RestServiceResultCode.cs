/*
 * Service result codes that share ErrorCode's numbers, except that 4 is named AuthenticationFailed
 * and 8–11 are absent.
 */
namespace seldeDor.utils
{
    public enum RestServiceResultCode
    {
        Undefined = -1,
        OK = 0,
        InvalidRequest = 1,
        InternalError = 2,
        AuthenticationFailed = 4,
        DataBaseError = 5,
        ResourcePermissionDenied = 6,
        DataNotFound = 7,
        PasswordChangeRequired = 15,
    }
}
