/*
 * Image formats are numbered from 1, so the default value 0 names none of them.
 */
namespace seldeDor.utils
{
    public enum ImageQuality
    {
        Bmp = 1,
        JPG = 2,
        Png = 3
    }
}
