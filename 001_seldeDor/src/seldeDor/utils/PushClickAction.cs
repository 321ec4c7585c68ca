/*
 * Actions for a push notification click; noAction, as value 0, is the default.
 */
namespace seldeDor.utils
{
    public enum PushClickAction
    {
        noAction,
        openFeed
    }
}
