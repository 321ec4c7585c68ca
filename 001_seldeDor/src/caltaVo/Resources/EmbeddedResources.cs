using System.Reflection;

namespace caltaVo.Resources
{
    public static class EmbeddedResources
    {
        /// <summary>
        /// Image names are looked up under this prefix in the assembly holding CaltaVo. The handler
        /// is built once per app run.
        /// </summary>
        static readonly EmbeddedResourcesHandler embeddedFile = new EmbeddedResourcesHandler(typeof(CaltaVo).GetTypeInfo().Assembly, "caltaVo.Resources.Images.");

        public static bool IsEmbeddedImage(string value)
        {
            return embeddedFile.IsEmbeddedImage(value);
        }


        public static string GetEmbeddedImage(string value)
        {
            return embeddedFile.GetEmbeddedImage(value);
        }
    }
}
