/*
 * Wraps the serial port's own error event data for handlers, with a ClosePort flag they may
 * change.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardScannerDecoderErrorSerialRecivedEventArgs
    {
        // ---- Properties -------------------------------------------------------
        public System.IO.Ports.SerialErrorReceivedEventArgs Error { get; set; }
        public bool ClosePort { get; set; }

        // ---- Constructor ------------------------------------------------------
        public RegistrationCardScannerDecoderErrorSerialRecivedEventArgs(System.IO.Ports.SerialErrorReceivedEventArgs error)
        {
            this.Error = error;
            // Unlike the message-based error args, this one defaults to true, so the port is
            // closed unless a handler clears the flag.
            this.ClosePort = true;
        }
    }
}
