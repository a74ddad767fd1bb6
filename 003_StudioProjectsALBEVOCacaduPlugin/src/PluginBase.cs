/*
 * Default IPlugin whose Name, Description, Company and Version come from the assembly info cached
 * by AssemblyReader. Image and MainFormInitialization are left for subclasses. AssemblyReader
 * keeps one static cache and takes no arguments, so all subclasses that do not override these
 * members report the same values.
 */
using System;
using System.Drawing;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Tools;
using Studio.Reflection;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin
{
    public class PluginBase : IPlugin
    {
        #region IPlugin implement

        public virtual string Name
        {
            get { return AssemblyReader.GetAssemblyInfo().Title; }
        }

        public virtual string Description
        {
            get { return AssemblyReader.GetAssemblyInfo().Description; }
        }


        public virtual string Company
        {
            get { return AssemblyReader.GetAssemblyInfo().Company; }
        }

        public virtual Version Version
        {
            get { return new Version(AssemblyReader.GetAssemblyInfo().FileVersion); }
        }

        /// <summary>
        /// The getter always returns null and the setter discards the value, so the default icon
        /// PluginManager assigns is not kept unless a subclass overrides both accessors.
        /// </summary>
        public virtual Bitmap Image
        {
            get { return null; }
            set { }
        }      

        /// <summary>
        /// Описание точек врезки плагина
        /// </summary>
        public virtual IMainFormInitialization MainFormInitialization
        {
            // Throws until a subclass overrides it.
            get { throw new System.NotImplementedException(); }
        }

        #endregion

    }
}
