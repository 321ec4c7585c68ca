/*
 * Target platforms; Any, as value 0, is the default.
 */
namespace seldeDor.utils
{
    public enum ZalnolixOS
    {
        Any,
        Android,
        iOS
    }
}
