/*
 * Opens the new-message window from command-line arguments: a MySQL connection string, the entity,
 * the sender and an optional recipient. They are set on the form before Application.Run shows it.
 */
using System;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace komunikator
{
    static class Program
    {
        /// <summary>
        /// Nowa wiadomość: komunikator.exe połączenie klient nadawca [odbiorca]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            wiadomosc form = new wiadomosc();
            form.connwww = new MySqlConnection(args[0]);
            form.podmiot = args[1];
            form.user = args[2];
            // Without a fourth argument, wia_do keeps the form's own default.
            if (args.Length > 3)
                form.wia_do = args[3];
            Application.Run(form);
        }
    }
}
