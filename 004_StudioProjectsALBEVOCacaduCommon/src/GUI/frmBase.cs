using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Common.GUI
{
    /// <summary>
    /// Formatka bazowa okien programu.
    /// </summary>
    public class frmBase : Form
    {
        public frmBase()
        {
        }
    }
}
