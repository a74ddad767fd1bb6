/*
 * Holds nine descriptive strings of an assembly, filled either through the setters or all at once
 * through the full constructor.
 */
namespace Studio.Reflection
{
    /// <summary>
    /// The descriptive attributes of an assembly, as AssemblyInfoReader collects them.
    /// </summary>
    public class AssemblyInfoReaderResult
    {
        /// <summary>
        /// All properties stay null until they are set.
        /// </summary>
        public AssemblyInfoReaderResult() { }

        /// <summary>
        /// All nine parameters are strings in the same order as the properties, so arguments passed
        /// in the wrong order still compile and land in the wrong property.
        /// </summary>
        public AssemblyInfoReaderResult(string product, string version, string fileVersion, string copyright, string company, string trademark, string title, string description, string culture)
        {
            Product = product;
            Version = version;
            FileVersion = fileVersion;
            Copyright = copyright;
            Company = company;
            Trademark = trademark;
            Title = title;
            Description = description;
            Culture = culture;
        }

        public string Product { get; set; }
        public string Version { get; set; }
        public string FileVersion { get; set; }
        public string Copyright { get; set; }
        public string Company { get; set; }
        public string Trademark { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Culture { get; set; }
    }
}
