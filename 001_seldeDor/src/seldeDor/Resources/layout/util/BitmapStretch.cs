/*
 * AspectFit and AspectFill are aliases that share the numeric values of Uniform and UniformToFill.
 */
namespace seldeDor.Resources.layout.util
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        AspectFit = Uniform,
        AspectFill = UniformToFill
    }
}
