/*
 * Bundles what a main-form hook receives: the IHost proxy, the main menu strip and the context
 * menu strip.
 */
using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization
{
    public class MainFormLoadingParam
    {
        public IHost Form { get; set; }

        public MenuStrip MainMenu { get; set; }

        public ContextMenuStrip MainContextMenu { get; set; }
    }
}
