/*
 * Chooses whether a drawn line stays plain or ends in an arrow.
 */
namespace seldeDor.Resources.layout.util.SkiaSharp
{
    public enum LineMode
    { 
       Line, Arrow
    }
}
