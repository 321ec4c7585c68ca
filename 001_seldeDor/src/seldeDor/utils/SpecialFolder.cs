namespace seldeDor.utils
{
    public enum SpecialFolder
    {
        /// <summary>
        /// CrossMediaPlugin is the first member, and therefore also the default value.
        /// </summary>
        CrossMediaPlugin,
        DCIM
    }
}
