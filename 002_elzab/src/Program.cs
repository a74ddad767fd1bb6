using System;
using System.Windows.Forms;

namespace elzab
{
    static class Program
    {
        /// <summary>
        /// Drukowanie paragonu: elzab.exe [połączenie id automat inicjały]; argumenty czyta Form1.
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
