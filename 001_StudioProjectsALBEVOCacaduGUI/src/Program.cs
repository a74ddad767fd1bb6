/*
 * Starts the decoder. The splash screen is shown first, and the main window is built while it
 * stays up. If the main window's constructor throws a LicenseException, the splash is closed, the
 * exception's message is shown, and the program ends without starting a message loop. Otherwise
 * the main window runs as the application's message loop.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.Licensing;
using Environment = Studio.Projects.ALBEVO.Cacadu.Common.Environment;

namespace Studio.Projects.ALBEVO.Cacadu.GUI
{
    /// <summary>
    /// Punkt startowy dekodera: ekran powitalny, a po weryfikacji licencji okno główne.
    /// </summary>
    [LicenseProvider(typeof(LicenseProviderExt))]
    class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            frmSplashSceen splash = new frmSplashSceen();
            splash.Show();

            frmApplication application;
            try
            {
                // The splash is handed to the main window, so it stays open after this point.
                application = new frmApplication(splash);
            }
            catch (LicenseException ex)
            {
                splash.Close();
                Environment.ShowAppErrorOkMessageBox(ex.Message);
                return;
            }

            Application.Run(application);
        }
    }
}
