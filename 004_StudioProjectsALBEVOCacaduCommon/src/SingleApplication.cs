using System.Diagnostics;
using System.IO;

namespace Studio.Projects.ALBEVO.Cacadu.Common
{
    /// <summary>
    /// Pilnuje, by program działał w jednej instancji: pierwsza instancja blokuje plik programu w
    /// katalogu tymczasowym na czas swojego działania.
    /// </summary>
    public static class SingleApplication
    {
        private static FileStream __instanceLock;

        /// <summary>
        /// Czy działa już inny proces tego samego programu.
        /// </summary>
        public static bool IsAlreadyRunning()
        {
            string lockPath = Path.Combine(Path.GetTempPath(), Process.GetCurrentProcess().ProcessName + ".instance");
            FileStream instanceLock = new FileStream(lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                instanceLock.Lock(0, 1);
            }
            catch (IOException)
            {
                instanceLock.Dispose();
                return true;
            }
            __instanceLock = instanceLock;
            return false;
        }
    }
}
