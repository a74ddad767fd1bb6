/*
 * Raised with a .dll file before PluginManager loads it. Setting Cancel to true skips that file
 * without loading its assembly.
 */
using System.IO;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Manager
{
    public class PluginAssemblyLoadingEventArgs
    {
        public PluginAssemblyLoadingEventArgs(FileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }

        public FileInfo FileInfo { get; private set; }
        public bool Cancel { get; set; }

    }

}
