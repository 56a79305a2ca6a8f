namespace BizRules.Client.Wpf
{
    /// <summary>
    /// Application-wide settings.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// When true, a plain command result opens the results panel too, instead of going to the
        /// status bar.
        /// </summary>
        public static bool ShowSimpleCommandResults { get; set; }
    }
}
