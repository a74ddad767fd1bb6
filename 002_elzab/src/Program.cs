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
            Form1 form = new Form1();
            try
            {
                Application.Run(form);
            }
            catch (ObjectDisposedException) when (form.IsDisposed)
            {
                // In automatic mode the form prints and closes itself while loading; Mono's Run then
                // still shows the disposed form.
            }
        }
    }
}
