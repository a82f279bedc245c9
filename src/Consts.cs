/*
 * Compile-time constants: the licence module id given to the plugin attribute, plus the names,
 * endpoints and release values used to configure and tag logging.
 */
namespace Plugin
{
    public static class Consts
    {
        #region IikoPlugin

        public const int PluginLicenseModuleId = 21016318;

        #endregion

        #region Loggers

        public const string SentryDsn = "https://<sentry-public-key>@sentry.example/15";
        public const string ElkUrl = "https://elk.example";
        public const string ReleaseVersion = "10.11.8";
        /// <summary>
        /// Also used as the Sentry environment name.
        /// </summary>
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";

        #endregion
    }
}
