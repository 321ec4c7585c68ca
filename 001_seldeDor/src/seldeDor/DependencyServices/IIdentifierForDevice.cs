/*
 * Contract that supplies an identifier string for the device.
 */
namespace seldeDor.DependencyServices
{
    public interface IIdentifierForDevice
    {
        string ID { get; }
    }
}
