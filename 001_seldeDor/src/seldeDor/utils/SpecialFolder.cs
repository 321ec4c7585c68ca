namespace seldeDor.utils
{
    public enum SpecialFolder
    {
        /// <summary>
        /// CrossMediaPlugin is the only member, and therefore also the default value.
        /// </summary>
        CrossMediaPlugin
    }
}
