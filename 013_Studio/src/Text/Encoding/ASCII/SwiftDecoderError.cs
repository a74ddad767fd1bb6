/*
 * Holds an error code from the SD.dll library and turns it into a Polish message for display.
 */
namespace Studio.Text.Encoding.ASCII
{
    public class SwiftDecoderError
    {
        public SwiftDecoderError(ErrorList innerError)
        {
            this.Error = innerError;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public ErrorList Error { get; private set; }


        /// <summary>
        /// 0 means success and -1 unknown. 1001–1005 belong to the SWIFTComponent group, 1006–1009
        /// to the BaseComponent group, and 1010–1012 are shared by all.
        /// </summary>
        public enum ErrorList : int
        {
            ERR_SUCCESS = 0,
            ERR_UNKNOWN = -1,

            // Rodzaje bledow: SWIFTComponent (licencja dla SD.dll)
            ERR_INVALID_HANDLE = 1001,
            ERR_READ_ONLY = 1002,
            ERR_UNKNOWN_PROPERTY = 1003,
            ERR_TOO_MANY_OBJECTS = 1004,
            ERR_PROPERTY_LIFETIME = 1005,

            // Rodzaje bledow: BaseComponent (licencja dla plikow komponentow)
            ERR_COMPONENT_ABSENT = 1006,
            ERR_COMPONENT_UNAUTHORIZED = 1007,
            ERR_PROPERTY_VALUE = 1008,
            ERR_IMAGE_PROPERTY_VALUE = 1009,

            // Rodzaje bledow: Wspolne dla wszystkich
            ERR_INSUFFICIENT_MEMORY = 1010,
            ERR_AGC_COMPONENT_UNREACHABLE = 1011,
            ERR_ILLEGAL_FUNCTION = 1012
        };

        public string GetSD_ErrorString()
        {

            string errString = string.Empty;
            // This prefix starts every message except the invalid-handle one and the default one.
            string errCode = "Biblioteka: SD.dll - ";

            switch (Error)
            {
                case ErrorList.ERR_INVALID_HANDLE:
                    // This message names the library itself, so it has no prefix.
                    errString = "Nieprawidłowy uchwyt do biblioteki: SD.dll";
                    break;
                case ErrorList.ERR_READ_ONLY:
                    errString = errCode + "Właściwość jest tylko do odczytu";
                    break;
                case ErrorList.ERR_UNKNOWN_PROPERTY:
                    errString = errCode + "Właściwość jest nie prawidłowa";
                    break;
                case ErrorList.ERR_TOO_MANY_OBJECTS:
                    errString = errCode + "Zbyta mało zasobów dla wiekszej liczby obiektów";
                    break;
                case ErrorList.ERR_PROPERTY_LIFETIME:
                    errString = errCode + "Właściwość jest w tej chwili nie obsługiwana";
                    break;

                case ErrorList.ERR_COMPONENT_ABSENT:
                    errString = errCode + "Brak właściwych komnponentów";
                    break;
                case ErrorList.ERR_COMPONENT_UNAUTHORIZED:
                    errString = errCode + "Komponent nie został prawidłowo uwierzytelniony";
                    break;
                case ErrorList.ERR_PROPERTY_VALUE:
                    errString = errCode + "Nieprawidłowa wartość właściwości";
                    break;
                case ErrorList.ERR_IMAGE_PROPERTY_VALUE:
                    errString = errCode + "Nie wszystkie właściwości zostały ustawione prawidłowo dla wczytywanego obrazka";
                    break;

                case ErrorList.ERR_INSUFFICIENT_MEMORY:
                    errString = errCode + "Za mało pamięci operacyjnej aby wykonywać bieżącą operację";
                    break;
                case ErrorList.ERR_ILLEGAL_FUNCTION:
                    errString = errCode + "Została wywołana nie właściwa funkcja";
                    break;
                case ErrorList.ERR_AGC_COMPONENT_UNREACHABLE:
                    errString = errCode + "Brak komponentu AGC";
                    break;

                // Covers ERR_SUCCESS, ERR_UNKNOWN and any number cast to the enum that is not
                // listed. So even a success code gives the unspecified-error text.
                default:
                    errString = "Wystąpił nie określony błąd w bibliotece: SD.dll";
                    break;

            }

            return errString;
        }
    }
}
