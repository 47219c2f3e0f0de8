using ModelService.Component;

namespace ModelService
{
    public static class Versions
    {
        /// <summary>
        /// Source of ReleaseVersion; changing this string changes the release version reported.
        /// </summary>
        public static AppVersion Motorizer { get; } = new AppVersion( "1.075D" );

        /// <summary> Get or Set ReleaseVersion </summary>
        public static string ReleaseVersion { get; private set; } = Motorizer.ToString();

        /// <summary> Get or Set ProjectVersion </summary>
        public static int ProjectVersion { get; private set; } = 0; // ReleaseVersionÇ…àÀë∂

        public static bool HasSampleFunction { get; } = false;

        #region Customer
        /// <summary> ÇªÇÃå⁄ãqìÆñ⁄Ç…ÇÃÇ›çÏÇÈîCà” Ç“Ç®éùÇøÇ≥Ç≥ÇÍÇƒÇÇÁÇ¡ÇƒÇ»ÇÈå⁄ãqÇ™åªÇÍÇÈÇ∆ÇÃÇ›ê›íËÇ∑ÇÈ </summary>
        public static bool IsOnlyForSpecificCustomer { get; } = false;
        #endregion
    }
}
