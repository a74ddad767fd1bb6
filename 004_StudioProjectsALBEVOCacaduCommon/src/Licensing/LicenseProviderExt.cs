using System.ComponentModel;

namespace Studio.Projects.ALBEVO.Cacadu.Common.Licensing
{
    /// <summary>
    /// Dostawca licencji programów Cacadu: licencja jest udzielana wyłącznie na podstawie ważnego
    /// pliku licencji programu; bez niego LicenseManager.Validate zgłasza LicenseException.
    /// </summary>
    public class LicenseProviderExt : LicFileLicenseProvider
    {
    }
}
