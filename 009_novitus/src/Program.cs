using System;
using System.Windows.Forms;

namespace novitus
{
    static class Program
    {
        /// <summary>
        /// Drukowanie paragonu i raportu dobowego: novitus.exe [połączenie id automat inicjały]; argumenty czyta Form1.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
