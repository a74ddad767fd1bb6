// Stand-in for MySql.Web (no registry serves it): the messages its profile provider reports.
namespace MySql.Web.Properties
{
    public class Resources
    {
        public static string ErrorInitProfileProvider { get { return "Nie można zainicjować dostawcy profili."; } }
        public static string UnableToRetrieveProfileData { get { return "Nie można odczytać danych profilu."; } }
        public static string ProfileUpdateFailed { get { return "Nie udało się zapisać profilu."; } }
        public static string UnableToCreateUser { get { return "Nie można utworzyć użytkownika."; } }
    }
}
