namespace SynoVel
{
    /// <summary>
    ///     印章类型
    /// </summary>
    public enum StampType
    {
        /// <summary>
        /// Single covers one page, Multi the pages in PageList, Cross one seal split over several
        /// pages.
        /// </summary>
        Single,
        Multi,
        Cross
    }
}
