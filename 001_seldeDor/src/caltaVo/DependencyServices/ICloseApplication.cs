/*
 * Platform service contract for closing the running application from shared code.
 */
namespace caltaVo.DependencyServices
{
    public interface ICloseApplication
    {
        void CloseApplication();
    }
}
