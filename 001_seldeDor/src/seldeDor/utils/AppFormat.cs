/*
 * Format options are numbered from 1, so default(AppFormat) is 0 and names no member.
 */
namespace seldeDor.utils
{
    public enum AppFormat
    {
        Simple = 1,
        Symbol3 = 2,
        Symbol4 = 3,
        Symbol6 = 4
    }
}
