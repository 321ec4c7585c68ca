using System.Text;

namespace seldeDor.JSON
{
    public interface IJSONSerializable
    {
        /// <summary>
        /// Holds serialized text alongside the object, separate from what ToJSON returns.
        /// </summary>
        string JSONContent { get; set; }
        /// <summary>
        /// Failures are reported through error rather than thrown, so callers must check it.
        /// </summary>
        string ToJSON(Encoding encoding, out string error);
        string ToJSON(out string error);
    }
}
