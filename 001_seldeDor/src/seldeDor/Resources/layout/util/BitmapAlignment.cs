/*
 * Bitmap placement options; Start, as value 0, is the default.
 */
namespace seldeDor.Resources.layout.util
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }
}
