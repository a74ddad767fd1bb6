using System;
using System.Reflection;

namespace Studio.Reflection
{
    public class AssemblyInfoReader
    {
        public AssemblyInfoReaderResult GetAssemblyInfo(Assembly assembly)
        {
            AssemblyInfoReaderResult result = new AssemblyInfoReaderResult();
            // Each recognized attribute type fills its matching result property. An attribute the
            // assembly lacks leaves that property as AssemblyInfoReaderResult initializes it.
            System.Object[] attributes = assembly.GetCustomAttributes(true);
            foreach (System.Attribute attr in attributes) {
                if (attr is AssemblyFileVersionAttribute) {
                    result.FileVersion = (attr as AssemblyFileVersionAttribute).Version;
                }
                if (attr is AssemblyCopyrightAttribute) {
                    result.Copyright = (attr as AssemblyCopyrightAttribute).Copyright;
                }
                if (attr is AssemblyCompanyAttribute) {
                    result.Company = (attr as AssemblyCompanyAttribute).Company;
                }
                if (attr is AssemblyTitleAttribute) {
                    result.Title = (attr as AssemblyTitleAttribute).Title;
                }
                if (attr is AssemblyDescriptionAttribute) {
                    result.Description = (attr as AssemblyDescriptionAttribute).Description;
                }
                if (attr is AssemblyProductAttribute) {
                    result.Product = (attr as AssemblyProductAttribute).Product;
                }
                if (attr is AssemblyVersionAttribute) {
                    result.Version = (attr as AssemblyVersionAttribute).Version;
                }
                if (attr is AssemblyTrademarkAttribute) {
                    result.Trademark = (attr as AssemblyTrademarkAttribute).Trademark;
                }
                if (attr is AssemblyCultureAttribute) {
                    result.Culture = (attr as AssemblyCultureAttribute).Culture;
                }
            }
            // The compiler keeps the assembly version in the assembly's name, not as an attribute.
            result.Version = assembly.GetName().Version.ToString();
            return result;
        }

        /// <summary>
        /// Scans the assembly that contains this reader, not the assembly of the code that calls
        /// it.
        /// </summary>
        public AssemblyInfoReaderResult GetExecutingAssemblyInfo()
        {
            return GetAssemblyInfo(Assembly.GetExecutingAssembly());
            
        }

        /// <summary>
        /// Assembly.GetCallingAssembly here yields the assembly of the method that called
        /// GetCallingAssemblyInfo.
        /// </summary>
        public AssemblyInfoReaderResult GetCallingAssemblyInfo()
        {
            return GetAssemblyInfo(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// GetEntryAssembly returns null when the process has no managed entry point, and
        /// GetAssemblyInfo then fails on its first call on the assembly.
        /// </summary>
        public AssemblyInfoReaderResult GetEntryAssemblyInfo()
        {
            return GetAssemblyInfo(Assembly.GetEntryAssembly());
        }



    }
}
