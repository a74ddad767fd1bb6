/*
 * Carries the PluginInfo that PluginManager has just added to its result list, after PluginAdding
 * was not cancelled.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Manager
{
    public class PluginAddedEventArgs
    {

        public PluginAddedEventArgs(PluginInfo plugin)
        {
            this.Plugin = plugin;
        }

        public PluginInfo Plugin { get; private set; }
    }
}
