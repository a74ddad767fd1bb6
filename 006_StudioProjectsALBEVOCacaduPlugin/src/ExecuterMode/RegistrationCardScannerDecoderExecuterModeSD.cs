/*
 * Runs a silent scanner mode that takes the result file path from the first argument, checks that
 * a file can be written there, then starts an asynchronous decode and blocks until the decoder
 * reports a result or an error. The completion handler writes the decoded data as XML to that
 * path. The two error handlers store an exception, and the waiting loop rethrows it on the calling
 * thread. The flag and error field are shared between the decoder's handlers and the loop, so both
 * are reset before each decode starts.
 */
using Studio.Projects.ALBEVO.Cacadu.Plugin.Executer;
using System;
using System.IO.Ports;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;
using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library.ExecuterMode
{
    /// <summary>
    /// Wykonuje obsługę plugin-u dla trybu cichego który pobiera dane z skanera
    /// </summary>
    public class RegistrationCardScannerDecoderExecuterModeSD : ExecuterModeBase
    {
        #region Field Members

        /// <summary>
        /// Mode keyword that Run puts at the start of the usage text it stores in ModeParameters.
        /// </summary>
        public const string MODE_SILENT_NAME = "ssdm";
        /// <summary>
        /// Starts true and is cleared by the completion handler or either error handler; the
        /// polling loop exits only when it becomes false.
        /// </summary>
        private bool __SilentModeResultScanResultNotRecived = true;
        /// <summary>
        /// A scanner error kept by the decoder's handlers; the waiting loop throws it on the caller's thread.
        /// </summary>
        private Exception __SilentModeError;
        private string __ExecutionMethodParameters;
        private string __SilentModeResultSaveFilePath;

        #endregion

        #region Public Propperties

        /// <summary>
        /// Run reads args[0], so at least one extra argument must be present.
        /// </summary>
        public override uint MinimalAdditionalArgsCount { get { return 1; } }
        public override string Description { get { return "Tryb cichego dekodowania ze skanera"; } }
        public override string ModeParameters { get { return __ExecutionMethodParameters; } }
        public override string ModeParametersExample { get { return " C:\\Program Files\\Cacadu\\DR_tekst_rozkodowany.xml"; } }

        #endregion

        #region Public Functionality Methods

        public override void Run(string[] args)
        {
            // Assigned before validation so that ModeParameters already returns the usage text if
            // the argument check throws; before Run it returns null.
            __ExecutionMethodParameters = MODE_SILENT_NAME + " {LOKALIZACJA DO PLIKU GDZIE ZOSTANIE ZAPISANY WYNIK DEKODOWANIA ZE SKANERA}";
            base.ValidateMinimalAdditionalArgsCount(args, "Należy Określić ścieżke zapisu wyniku dekodowania!");
            __SilentModeResultSaveFilePath = args[0];
            // With deleteFile true, a missing file is created and removed again, which proves the
            // directory accepts new files without leaving an empty file behind.
            __ValidateFilePath(args[0], true);//zeby sprawdzic czy mozna zapisac
            
            __StartScanningProcess();//wykonanie cichego dekodowania dowodu rejstracyjnego
        }

        #endregion

        #region Private Functionality Methods

        /// <summary>
        /// Throws DirectoryNotFoundException when the containing directory is missing. An existing
        /// file is left untouched. A missing file is created empty, with its handle closed, and is
        /// deleted again only when deleteFile is true. Run passes true; the completion handler
        /// passes false, so the file already exists when WriteXml runs.
        /// </summary>
        private void __ValidateFilePath(string resultSaveFilePath, bool deleteFile)
        {
            string directoryPath = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(resultSaveFilePath));
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(directoryPath);
            if (!di.Exists)
            {
                throw new System.IO.DirectoryNotFoundException("Katalog: " + directoryPath + " nie istnieje!");
            }
            System.IO.FileInfo fi = new System.IO.FileInfo(resultSaveFilePath);
            if (!fi.Exists)
            {
                fi.Create().Close();
                if (deleteFile)
                {
                    fi.Delete();
                }
            }
        }
        private void __StartScanningProcess()
        {
            //Start od pobrania danych ze skanera i wywoałania odpowiedniej zapisu danych
            __SilentModeResultScanResultNotRecived = true;
            __SilentModeError = null;
            RegistrationCardScannerDecoder scannerDecoder = new RegistrationCardScannerDecoder();
            scannerDecoder.RegistrationCardErrorSerialRecived += __ScannerDecoder_RegistrationCardErrorRecived;
            scannerDecoder.RegistrationCardErrorDataRecived += __ScannerDecoder_RegistrationCardErrorDataRecived;
            scannerDecoder.RegistrationCardReciveCompleted += __Scanner_RegistrationCardReciveCompleted;
            scannerDecoder.DecodeAsynchronously();
            // Blocks the calling thread until a result has been written or the scanner reported an
            // error, which is then thrown here.
            while (__SilentModeResultScanResultNotRecived)
            {
                // Polls every 100 ms with no timeout, so the caller waits indefinitely if the
                // decoder raises none of the three events.
                System.Threading.Thread.Sleep(100);
                if (!__SilentModeResultScanResultNotRecived)
                {
                    // Writes one blank line once the flag has cleared; any exception from the
                    // console write is swallowed.
                    try { Console.WriteLine(); }
                    catch (Exception) { }
                }
            }
            if (__SilentModeError != null)
            {
                // Rethrown here so that Run fails on the caller's thread with the scanner's
                // message rather than on the decoder's thread.
                throw __SilentModeError;
            }
        }
        private void __Scanner_RegistrationCardReciveCompleted(object sender, RegistrationCardScannerDecoderReciveCompletedEventArgs e)
        {
            if (e != null)
            {
                __ValidateFilePath(__SilentModeResultSaveFilePath, false);
                // The flag is cleared only after this write, so the loop cannot return before the
                // XML file is complete.
                e.Data.WriteXml(__SilentModeResultSaveFilePath);
                __SilentModeResultScanResultNotRecived = false;//wskazuje na sukces finalny sukces skanowania
            }
            else
            {
                throw new Exception("Skaner zwrócił pusty wynik skanowania!");
            }
        }
        private void __ScannerDecoder_RegistrationCardErrorRecived(object sender, RegistrationCardScannerDecoderErrorSerialRecivedEventArgs e)
        {
            string errMsg = RegistrationCardScannerDecoder.TranslateSerialRecivedError(e);
            __SilentModeError = new Exception(errMsg);
            __SilentModeResultScanResultNotRecived = false;
        }
        private void __ScannerDecoder_RegistrationCardErrorDataRecived(object sender, RegistrationCardErrorDataRecivedEventArgs e)
        {
            // Sets ClosePort on the event args before recording the error and releasing the
            // waiting loop.
            e.ClosePort = true;
            __SilentModeError = new Exception(e.ErrorMessage);
            __SilentModeResultScanResultNotRecived = false;
        }

        #endregion
    }
}
