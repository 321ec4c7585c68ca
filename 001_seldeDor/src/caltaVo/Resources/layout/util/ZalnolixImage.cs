/*
 * Plain holder that pairs an image string with an overlay image string.
 */
namespace caltaVo.Resources.layout.util
{
    public class ZalnolixImage
    {
        public string Image { get; set; }
        public string ImageOverlay { get; set; }
    }
}
