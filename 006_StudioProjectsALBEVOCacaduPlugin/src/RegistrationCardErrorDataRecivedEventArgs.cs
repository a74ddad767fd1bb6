/*
 * Carries an error message to the handler and a ClosePort flag the handler may set. The flag
 * starts false, so the port is kept open unless a handler changes it.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardErrorDataRecivedEventArgs
    {
        // ---- Properties -------------------------------------------------------
        public string ErrorMessage { get; private set; }
        public bool ClosePort { get; set; }

        //  ---- Constructor -----------------------------------------------------
        public RegistrationCardErrorDataRecivedEventArgs(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
            this.ClosePort = false;
        }
    }
}
