using System.IO;
using System.Reflection;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Executer;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Manager
{
    /// <summary>
    /// Plugin or ExecuterMode may be null, but LoadPlugins never stores an entry where both are
    /// null.
    /// </summary>
    public class PluginInfo
    {

        public PluginInfo(IPlugin plugin, IExecuterMode executerMode, ushort position, Assembly fileAssembly, FileInfo fileInfo, bool visible)
        {
            this.Plugin = plugin;
            this.ExecuterMode = executerMode;
            // The serial number from LoadPlugins, starting at 1 in load order and kept contiguous
            // among accepted plugins.
            this.Position = position;
            this.FileAssembly = fileAssembly;
            this.FileInfo = fileInfo;
            // Taken from the config row with the assembly's name, and true when there is no such
            // row or the config cannot be read.
            this.Visible = visible;
        }

        public IPlugin Plugin { get; private set; }
        public IExecuterMode ExecuterMode { get; private set; }
        
        /// <summary>
        /// Позиция плагина в очереди его запуска (очередность загрузки меню главной формы)
        /// </summary>
        public ushort Position { get; set; }
        public Assembly FileAssembly { get; private set; }
        public FileInfo FileInfo { get; private set; }
        /// <summary>
        /// Определяет, будет ли отображён плагин в главной форме при запуске приложения
        /// </summary>
        /// <remarks>Используется ТОЛЬКО в механизме динамической загрузки плагинов</remarks>
        public bool Visible { get; private set; }
    }

}
