/*
 * Carries a decoded card result to completion handlers and returns their close-port choice to the
 * decoder.
 */
using Studio.Projects.ALBEVO.Cacadu.Common.Decoding;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardScannerDecoderReciveCompletedEventArgs
    {
        public RegistrationCardScannerDecoderReciveCompletedEventArgs(DecodeResultInfo data)
        {
            this.Data = data;
            // The port stays open unless a handler sets this; the decoder checks it after raising
            // the event.
            this.ClosePort = false;
        }

        public DecodeResultInfo Data
        {
            get;
            set;
        }

        public bool ClosePort
        {
            get;
            set;
        }
    }
}
