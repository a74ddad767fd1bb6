/*
 * Lets a PluginAdding handler inspect a loaded PluginInfo. Setting Cancel to true keeps the plugin
 * out of the result and skips PluginAdded.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Manager
{
    public class PluginAddingEventArgs
    {
        
        public PluginAddingEventArgs(PluginInfo plugin)
        {
            this.Plugin = plugin;
        }

        public PluginInfo Plugin { get; private set; }
        public bool Cancel { get; set; }
    
    }
}
