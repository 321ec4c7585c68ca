/*
 * Platform service contract for reading and setting the current culture.
 */
using System.Globalization;

namespace caltaVo.DependencyServices
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
