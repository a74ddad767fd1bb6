/*
 * Reads assembly info through AssemblyInfoReader on first use and keeps it in a static field
 * shared by every caller.
 */
using Studio.Reflection;
using Studio.Text;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Tools
{
    class AssemblyReader
    {
        #region Private

        private static AssemblyInfoReaderResult __AssemblyReaderResult;

        #endregion

        internal static AssemblyInfoReaderResult GetAssemblyInfo()
        {
            // Reads again whenever IsSet rejects the cached value, so a result it treats as unset
            // is fetched anew on each call.
            if (!StringManipulation.IsSet(__AssemblyReaderResult))
            {
                AssemblyInfoReader assemblyReader = new AssemblyInfoReader();
                __AssemblyReaderResult = assemblyReader.GetEntryAssemblyInfo();
            }

            return __AssemblyReaderResult;
        }
    }
}
