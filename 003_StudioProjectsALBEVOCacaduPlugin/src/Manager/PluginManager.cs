/*
 * Finds plugin DLLs in a folder, loads each assembly, and creates the first type that implements
 * IPlugin and/or IExecuterMode. Each result is wrapped in a PluginInfo with a position and a
 * visibility flag read from the application config. Three events let callers veto a file before
 * loading, veto a plugin before it is added, and observe each addition. LoadPlugins only returns
 * its list; the static lookups read whatever list was last passed to SetPlugins, so callers store
 * the result there first. Failures are swallowed per file, so one bad DLL does not stop the scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Studio.Projects.ALBEVO.Cacadu.Common.DS;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Executer;
using Studio.Text;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Manager
{
    public class PluginManager
    {
        #region Constants

        /// <summary>
        /// Only the top directory is searched, because GetFiles is called with a pattern and no
        /// SearchOption.
        /// </summary>
        private const string PLUGIN_EXTENSION = "dll";

        #endregion

        #region Events

        /// <summary>
        /// Событие происходит перед загрузкой сборки со сборкой.
        /// </summary>
        public event PluginAssemblyLoadingHandler PluginAssemblyLoading;
        public delegate void PluginAssemblyLoadingHandler(object sender, PluginAssemblyLoadingEventArgs e);

        /// <summary>
        /// Событие происходит перед добавлением нового плагина.
        /// </summary>
        public event PluginAddingHandler PluginAdding;
        public delegate void PluginAddingHandler(object sender, PluginAddingEventArgs e);

        /// <summary>
        /// Событие происходит после успешного добавлением нового плагина.
        /// </summary>
        public event PluginAddedHandler PluginAdded;
        public delegate void PluginAddedHandler(object sender, PluginAddedEventArgs e);

        #endregion

        #region Public method

        /// <summary>
        /// Загружает плагины из указанной папки. Поиск файлов с расширением *.dll
        /// </summary>
        /// <param name="pluginDir">Папка с плагинами</param>
        public List<PluginInfo> LoadPlugins(string pluginDir)
        {
            // Activates only IPlugin types; executer modes are ignored by this overload.
            return LoadPlugins(pluginDir, PluginObjectActivateType.IPlugin);
        }

        /// <summary>
        /// Загружает плагины из указанной папки. Поиск файлов с расширением *.dll
        /// </summary>
        /// <param name="pluginDir">Папка с плагинами</param>
        public List<PluginInfo> LoadPlugins(string pluginDir, PluginObjectActivateType instanceType)
        {
            DirectoryInfo pluginDirInfo = new DirectoryInfo(pluginDir);
            List<PluginInfo> pluginInfoList = new List<PluginInfo>();

            if (pluginDirInfo != null)
            {
                // A missing folder is created and the method returns an empty list without
                // scanning.
                if (!pluginDirInfo.Exists)
                {
                    Directory.CreateDirectory(pluginDir);
                }
                else
                {
                    FileInfo[] pluginFileInfoList = pluginDirInfo.GetFiles("*." + PLUGIN_EXTENSION);

                    if ((pluginFileInfoList != null) && (pluginFileInfoList.Length > 0))
                    {
                        //Чтение конфигурации приложения 
                        AppConfig.PluginDataTable pluginConfig = null;
                        // If the config cannot be read, pluginConfig stays null and every plugin
                        // gets visible = true below.
                        try
                        {
                            pluginConfig = AppConfig.PluginDataTable.ReadConfig();
                        }
                        catch (Exception)
                        {
                        }

                        // Starts at 1 and advances only when a plugin is actually added, so
                        // positions stay consecutive. For example, with three DLLs where the
                        // second is cancelled in PluginAdding, the others get positions 1 and 2.
                        ushort pluginSerialNumber = 1;
                        foreach (FileInfo pluginFileInfo in pluginFileInfoList)
                        {
                            IPlugin plugin = null;
                            IExecuterMode executerMode = null;
                            Assembly fileAssembly = null;

                            // Any exception in this block is caught, so the file is simply
                            // skipped: a bad image, a GetTypes failure, a missing parameterless
                            // constructor, or failed Name/Company/Version checks. If IPlugin
                            // activation succeeds but IExecuterMode activation then throws, the
                            // plugin is still kept with a null ExecuterMode.
                            try
                            {
                                PluginAssemblyLoadingEventArgs args = new PluginAssemblyLoadingEventArgs(pluginFileInfo);

                                if (PluginAssemblyLoading != null)
                                {
                                    PluginAssemblyLoading(this, args);
                                }

                                // A handler that sets Cancel leaves plugin and executerMode null,
                                // which sends the file to the skip branch below.
                                if (!args.Cancel)
                                {
                                    fileAssembly = __LoadPluginAssembly(pluginFileInfo.FullName);

                                    Type[] assemblyClassList = fileAssembly.GetTypes();
                                    if ((assemblyClassList != null) && (assemblyClassList.Length > 0))
                                    {
                                        List<Type> types = assemblyClassList.ToList();
                                        // All activates both kinds from the same assembly; either
                                        // one may remain null if no matching type exists.
                                        if (instanceType == PluginObjectActivateType.All || instanceType == PluginObjectActivateType.IPlugin)
                                        {
                                            plugin = __IPluginActivate(types);
                                        }
                                        
                                        if(instanceType == PluginObjectActivateType.All || instanceType == PluginObjectActivateType.IExecuterMode)
                                        {
                                            executerMode = __IExecuterModeActivate(types);
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            // A file counts as a plugin if it yields either object. fileAssembly
                            // is non-null here because both objects require a loaded assembly.
                            if (plugin != null || executerMode != null)
                            {
                                bool visible = true;

                                // Visibility is looked up by the assembly's simple name, without
                                // version or culture. It stays true when IsSet rejects the config
                                // or no matching row is found.
                                if (StringManipulation.IsSet (pluginConfig))
                                {
                                    string pluginName = fileAssembly.GetName().Name;

                                    AppConfig.PluginRow pluginConfigSection = pluginConfig.FindByname(pluginName);
                                    if (StringManipulation.IsSet (pluginConfigSection))
                                    {
                                        visible = pluginConfigSection.visible;
                                    }
                                }    

                                PluginInfo pluginInfo = new PluginInfo(plugin, executerMode, pluginSerialNumber, fileAssembly, pluginFileInfo, visible);

                                PluginAddingEventArgs args = new PluginAddingEventArgs(pluginInfo);

                                if (PluginAdding != null)
                                {
                                    PluginAdding(this, args);
                                }

                                if (!args.Cancel)
                                {
                                    pluginInfoList.Add(pluginInfo);

                                    if (PluginAdded != null)
                                    {
                                        PluginAdded(this, new PluginAddedEventArgs(pluginInfo));
                                    }

                                    pluginSerialNumber++;
                                }
                                else
                                {
                                    __UnLoadPluginAssembly(fileAssembly);
                                }
                            }
                            else
                            {
                                __UnLoadPluginAssembly(fileAssembly);
                            }
                        }
                    }
                }
            }

            return pluginInfoList;
        }

        public static List<PluginInfo> GetPlugins()
        {
            return GetPlugins(false);
        }

        /// <summary>
        /// With onlyVisible, builds a new filtered list, or returns null when IsSet rejects the
        /// stored list. Without it, returns the stored reference itself, not a copy, so caller
        /// edits affect later lookups.
        /// </summary>
        public static List<PluginInfo> GetPlugins(bool onlyVisible)
        {
            if (onlyVisible)
            {
                List<PluginInfo> plugins = null;
                if (StringManipulation.IsSet (__LoadedPlugins))
                {
                    plugins = new List<PluginInfo>();
                    foreach (PluginInfo plugin in __LoadedPlugins)
                    {
                        if (plugin.Visible)
                        {
                            plugins.Add(plugin);
                        }
                    }
                }
                return plugins;
            }
            else
            {
                return __LoadedPlugins;
            }
        }

        /// <summary>
        /// Replaces the shared static list read by every lookup in this class; LoadPlugins does not
        /// call this.
        /// </summary>
        public static void SetPlugins(List<PluginInfo> plugins)
        {
            __LoadedPlugins = plugins;
        }

        /// <summary>
        /// Выполняет поиск плагина по полному имени его сборки
        /// </summary>
        /// <param name="name">полное имя сборки плагина</param>
        public static PluginInfo GetPluginByAssemblyFullName(string name)
        {
            if (__LoadedPlugins == null)
            {
                return null;
            }
            else
            {

                if (__LoadedPlugins.Count == 0)
                {
                    return null;
                }
                else
                {
                    foreach (PluginInfo loadedPlugin in __LoadedPlugins)
                    {
                        // Matches on the file's name with extension, such as "Foo.dll", not on
                        // Assembly.FullName. The first match in list order is returned.
                        if (loadedPlugin.FileInfo.Name == name)
                        {
                            return loadedPlugin;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Matches the simple assembly name, such as "Foo", and returns the first hit. LoadPlugins
        /// always fills FileAssembly for the entries it returns.
        /// </summary>
        public static PluginInfo GetPluginByAssemblyName(string name)
        {
            if (__LoadedPlugins == null)
            {
                return null;
            }
            else
            {

                if (__LoadedPlugins.Count == 0)
                {
                    return null;
                }
                else
                {

                    foreach (PluginInfo loadedPlugin in __LoadedPlugins)
                    {
                        AssemblyName assemblyName = loadedPlugin.FileAssembly.GetName();

                        if (assemblyName.Name == name)
                        {
                            return loadedPlugin;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Выполняет получение информации о плагине по его внутреннему имени
        /// </summary>
        /// <param name="pluginName">Внутреннее имя плагина</param>
        public static PluginInfo GetPluginByInnerName(string pluginName)
        {
            if (__LoadedPlugins == null)
            {
                return null;
            }
            if (__LoadedPlugins.Count == 0)
            {
                return null;
            }

            PluginInfo pluginInfo = null;
            // Scans the whole list without stopping, so with duplicate names the last match wins.
            // Entries holding only an executer mode (Plugin null) are skipped.
            foreach (PluginInfo pluginInfoItem in __LoadedPlugins)
            {
                if (pluginInfoItem.Plugin != null && pluginInfoItem.Plugin.Name == pluginName)
                {
                    pluginInfo = pluginInfoItem;
                }
            }
            return pluginInfo;
        }

        /// <summary>
        /// Выполняет загрузку сборки указанной с указанного местоположения
        /// </summary>
        /// <param name="assemblyDirectoryToSearch">Расположение сборки</param>
        /// <param name="assemblyName">Имя сборки</param>
        public static Assembly LoadAssembly(string assemblyDirectoryToSearch, string assemblyName)
        {
            // Appends ".dll" to the name, so LoadAssembly("plugins", "Foo") loads plugins/Foo.dll,
            // with the platform separator, through Assembly.LoadFrom.
            return Assembly.LoadFrom(Path.Combine(assemblyDirectoryToSearch, assemblyName + ".dll"));
        }

        #endregion

        #region Private

        #region Private method

        private IPlugin __IPluginActivate(List<Type> assemblyClassList)
        {
            IPlugin plugin = null;

            // Takes the first type in GetTypes order whose interfaces include IPlugin; other
            // implementing types in the same assembly are ignored.
            Type pluginClass = assemblyClassList.Find(delegate(Type type)
            {
                Type[] interfaces = type.GetInterfaces();
                return interfaces.Contains(typeof(IPlugin));
            });

            if (pluginClass != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor; otherwise it
                // throws and LoadPlugins skips the file.
                plugin = __ActivateIPluginObject(pluginClass);

                if (plugin != null)
                {
                    #region Проверка свойств плагина

                    // These checks throw ArgumentNullException, which LoadPlugins catches, so a
                    // plugin lacking a Name, Company or Version is dropped.
                    if (string.IsNullOrEmpty(plugin.Name))
                    {
                        throw new ArgumentNullException("Name");
                    }

                    if (string.IsNullOrEmpty(plugin.Company))
                    {
                        throw new ArgumentNullException("Company");
                    }

                    if (plugin.Version == null)
                    {
                        throw new ArgumentNullException("Version");
                    } 

                    #endregion

                    // A missing icon is replaced by the embedded IMG_plugin image. Failures while
                    // reading or setting it are ignored, so the plugin still loads.
                    try
                    {
                        if (plugin.Image == null)
                        {
                            plugin.Image = Properties.Resource.IMG_plugin;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return plugin;
        }

        private IExecuterMode __IExecuterModeActivate(List<Type> assemblyClassList)
        {
            IExecuterMode executerMode = null;

            // Same first-match rule as for IPlugin, applied to IExecuterMode. An assembly can
            // supply both interfaces from one type or from different types.
            Type pluginClass = assemblyClassList.Find(delegate(Type type)
            {
                Type[] interfaces = type.GetInterfaces();
                return interfaces.Contains(typeof(IExecuterMode));
            });

            if (pluginClass != null)
            {
                executerMode = __ActivateIExecuterModeObject(pluginClass);
            }

            return executerMode;
        }

        private Assembly __LoadPluginAssembly(string pluginfilePath)
        {
            return Assembly.LoadFrom(pluginfilePath);
        }

        private void __UnLoadPluginAssembly(Assembly assembly)
        {
            if (assembly != null)
            {
                assembly = null;
            }
        }

        private IPlugin __ActivateIPluginObject(Type type)
        {
            return Activator.CreateInstance(type) as IPlugin;
        }

        private IExecuterMode __ActivateIExecuterModeObject(Type type)
        {
            return Activator.CreateInstance(type) as IExecuterMode;
        }
        #endregion

        #region Private field
        /// <summary>
        /// Shared by all PluginManager instances and the static lookups; null until SetPlugins is
        /// called.
        /// </summary>
        private static List<PluginInfo> __LoadedPlugins; 
        #endregion

        #endregion

        /// <summary>
        /// Chooses which interfaces LoadPlugins activates from each assembly.
        /// </summary>
        public enum PluginObjectActivateType
        {
            All,
            IPlugin,
            IExecuterMode
        }
    }
}
