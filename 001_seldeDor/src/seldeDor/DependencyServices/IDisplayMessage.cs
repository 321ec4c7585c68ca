/*
 * Contract for showing a message to the user in long or short form.
 */
namespace seldeDor.DependencyServices
{
    public interface IDisplayMessage
    {
        void LongMessage(string message);

        void ShortMessage(string message);
    }
}
