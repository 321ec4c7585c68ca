/*
 * Explicitly numbered tap functions 0–3; NoTapFunktion, at 0, is the default.
 */
namespace seldeDor.utils
{
    public enum ZalnoLixTappFunktion
    {
        NoTapFunktion = 0,
        Partner = 1,
        RSSFeed = 2,
        Kontakt = 3
    }
}
