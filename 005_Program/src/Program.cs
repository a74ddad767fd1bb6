using System;
using System.Windows.Forms;

namespace Program
{
    static class Program
    {
        /// <summary>
        /// Umowy: the contract list, from which documents are issued.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Umowy());
        }
    }
}
