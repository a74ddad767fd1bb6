using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Studio.Configuration
{
    /// <summary>
    /// do czytania i zapisu standardowych plików konfiguracyjnych *.ini
    /// </summary>
    public class IniFileReader
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW"
                             , SetLastError = true
                             , CharSet = CharSet.Unicode, ExactSpelling = true
                             , CallingConvention = CallingConvention.StdCall)]
        static private extern int GetPrivateProfileString(string lpAppName        // points to section name
                                               , string lpKeyName         // points to key name
                                               , string lpDefault         // points to default string
                                               , string lpReturnString    // points to destination buffer
                                               , int nSize                // size of destination buffer
                                               , string lpFilename);      // points to initialization filename

        /// <summary>
        /// Zapisuje wartość property do pliku INI
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileStringW"
                             , SetLastError = true
                             , CharSet = CharSet.Unicode, ExactSpelling = true
                             , CallingConvention = CallingConvention.StdCall)]
        public static extern int WritePrivateProfileString(string lpAppName   // pointer to section name
                                                 , string lpKeyName        // pointer to key name
                                                 , string lpString         // pointer to string to add
                                                 , string lpFilename);     // pointer to initialization filename

        /// <summary>
        /// Pobiera listę kategorii z wybranego pliku *.ini
        /// </summary>
        public static List<string> GetCategories(string iniFile)
        {
            // With null section and key, the call lists every section name, each ended by a null,
            // and the whole list by one more. Example for sections A and B: "A\0B\0\0" plus
            // leftover spaces splits into A, B, an empty entry and the space padding. Removing the
            // last two entries leaves A and B.
            string initString = new string(' ', 65536);
            GetPrivateProfileString(null, null, null, initString, 65536, iniFile);
            List<String> retMList =
                new List<string>(initString.Split(new Char[] { '\0' }));
            retMList.RemoveRange(retMList.Count - 2, 2);
            return retMList;
        }

        /// <summary>
        /// Pobiera listę propert z wybranej kategorii
        /// </summary>
        public static List<String> GetKeys(string iniFile, string category)
        {
            // Same layout as GetCategories, but listing the key names of one section.
            string initString = new string(' ', 32768);
            GetPrivateProfileString(category, null, null, initString, 32768, iniFile);
            List<String> retSList =
                new List<string>(initString.Split(new Char[] { '\0' }));
            retSList.RemoveRange(retSList.Count - 2, 2);
            return retSList;
        }
        /// <summary>
        /// Czyta ustawienie określonej property z określonej kategorii
        /// </summary>
        public static string GetIniFileString(string iniFile, string category, string key, string defaultValue)
        {
            // The value ends at its first null. Values longer than 1023 characters are cut short,
            // and defaultValue comes back when the key is absent.
            string initString = new string(' ', 1024);
            GetPrivateProfileString(category, key, defaultValue, initString, 1024, iniFile);
            return initString.Split(new Char[] { '\0' })[0];
        }
    }
}
