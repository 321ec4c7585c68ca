// Stand-in for Mono.Android's Android.Graphics colour filters and Android.Graphics.Drawables.
// Nothing is drawn: a drawable keeps what it was given.
namespace Android.Graphics
{
    /// <summary>A picture in memory (opaque here).</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }

    public sealed class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            Mode(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>
            /// Only these two modes exist in this stub; Android's PorterDuff.Mode also has Clear,
            /// Src, Dst, SrcOver and many more.
            /// </summary>
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public static Mode Multiply { get; } = new Mode("MULTIPLY");

            public override string ToString() => Name;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>The filter set last, or null.</summary>
        public Android.Graphics.ColorFilter ColorFilter { get; private set; }

        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode)
        {
            ColorFilter = new Android.Graphics.PorterDuffColorFilter(color, mode);
        }

        public void SetColorFilter(Android.Graphics.ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }

        /// <summary>The fill colour (ARGB), or null before SetColor.</summary>
        public int? Color { get; private set; }

        public int StrokeWidth { get; private set; }

        public int StrokeColor { get; private set; }

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetColor(int argb) => Color = argb;

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}
