using System.Text;

namespace seldeDor.JSON
{
    public interface IJSONSerializable
    {
        /// <summary>
        /// The JSON of the object as it is now (what ToJSON returns); setting it fills the object.
        /// </summary>
        string JSONContent { get; set; }
        /// <summary>
        /// Failures are reported through error rather than thrown, so callers must check it.
        /// </summary>
        string ToJSON(Encoding encoding, out string error);
        string ToJSON(out string error);
    }
}
