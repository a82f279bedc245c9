using Resto.Front.Api;

namespace Plugin.SailPlay
{
    public static class PluginContext
    {
        /// <summary>
        /// The host's operation service, through which the module reads the host.
        /// </summary>
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
