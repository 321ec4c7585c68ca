/*
 * Contract with no data members, for messages that carry no fields.
 */
namespace seldeDor.JSON
{
    [System.Runtime.Serialization.DataContract]
    public class JSON_Empty : AbstractJSONSerializable<JSON_Empty>
    {
    }
}
