using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    /// <summary>
    /// Wraps one serial port for a scanner. At most one port is held at a time, and it is opened
    /// only through DecodeAsynchronously.
    /// </summary>
    public class RegistrationCardScannerDecoder
    {

        public event RegistrationCardReciveCompletedEventHandler RegistrationCardReciveCompleted;
        public event RegistrationCardErrorSerialRecivedEventHandler RegistrationCardErrorSerialRecived;
        public event RegistrationCardErrorDataRecivedEventHandler RegistrationCardErrorDataRecived;

        public delegate void RegistrationCardReciveCompletedEventHandler(object sender, RegistrationCardScannerDecoderReciveCompletedEventArgs e);
        public delegate void RegistrationCardErrorSerialRecivedEventHandler(object sender, RegistrationCardScannerDecoderErrorSerialRecivedEventArgs e);
        public delegate void RegistrationCardErrorDataRecivedEventHandler(object sender, RegistrationCardErrorDataRecivedEventArgs e);


        /// <summary>
        /// <para>
        /// Asynchronous method for recive data from registration card scanner.
        /// Opens the saved port and waits for data from the scanner
        /// </para>
        /// </summary>
        public void DecodeAsynchronously()
        {
            string portName = GetSavedPort();
            // The port stays open here because DecodeAsynchronously needs it, so it is passed
            // false. If no port is saved, the empty name makes the SerialPort constructor throw
            // before any handler is attached.
            __port = ValidatePort(portName, false);

            // Handlers are attached only after the port is open. A second call replaces __port
            // without closing the earlier port.
            __port.ErrorReceived += new SerialErrorReceivedEventHandler(__port_ErrorReceived);
            __port.DataReceived += new SerialDataReceivedEventHandler(__portObj_DataReceived);
        }


        /// <summary>
        /// <para>
        /// Close the port to give free access to the other applications
        /// to the scanner
        /// </para>
        /// </summary>
        public void Cancel()
        {
            // Safe to call repeatedly, because __CloseSerialPort does nothing once __port is null.
            __CloseSerialPort();
        }


        /// <summary>
        /// <para>
        /// Translate the reciv error code to a
        /// human readable string
        /// </para>
        /// </summary>
        public static string TranslateSerialRecivedError(RegistrationCardScannerDecoderErrorSerialRecivedEventArgs errorData)
        {
            string rtn = string.Empty;

            System.IO.Ports.SerialErrorReceivedEventArgs e = errorData.Error;

            // For any other error type the result is the empty string set above.
            switch (e.EventType)
            {
                case SerialError.Frame:
                    rtn = "The hardware detected a framing error.";
                    break;
                case SerialError.Overrun:
                    rtn = "A character-buffer overrun has occurred. The next character is lost.";
                    break;
                case SerialError.RXOver:
                    rtn = "An input buffer overflow has occurred. There is either no room in the input buffer.";
                    break;
                case SerialError.RXParity:
                    rtn = "The hardware detected a parity error.";
                    break;
                case SerialError.TXFull:
                    rtn = "The application tried to transmit a character, but the output buffer was full.";
                    break;
            }

            return rtn;
        }


        /// <summary>
        /// <para>
        /// Get available port list
        /// </para>
        /// </summary>
        public static List<string> GetAvailablePortList()
        {
            string[] portList = System.IO.Ports.SerialPort.GetPortNames();

            return (new List<string>(portList));
        }


        /// <summary>
        /// <para>
        /// Is Port from parameter available on the current machine
        /// </para>
        /// </summary>
        public static bool IsPortAvailable(string portName)
        {
            List<string> availablePort = GetAvailablePortList();

            // The match is exact and case-sensitive, so "com1" does not match "COM1".
            foreach (string pn in availablePort)
                if (pn == portName)
                    return true;

            return false;
        }


        /// <summary>
        /// <para>
        /// Gets port name from Scanner configuration. Return empty string if port name
        /// is unknown. (for instance: the configuration file doesn't exist)
        /// </para>
        /// </summary>
        public static string GetSavedPort()
        {
            RegistrationCardScannerDecoderConfig.ScannerRow sr = null;
            try
            {
                sr = RegistrationCardScannerDecoderConfig.ScannerRow.ReadConfig();
            }
            catch (Exception)
            {
                // Any read failure, such as a missing configuration, yields an empty name instead
                // of an exception.
                return string.Empty;
            }

            // The saved name can still be null if the stored row has no port.
            return sr.port_name;
        }


        /// <summary>
        /// <para>
        /// Saves the port. Uses the RegistrationCardScannerConfig object to save
        /// the configuration
        /// </para>
        /// </summary>
        public static void SavePort(string portName)
        {
            RegistrationCardScannerDecoderConfig.ScannerRow.WriteConfig(portName);
        }


        /// <summary>
        /// <para>
        /// Test method with Exception test for registration card scanner.
        /// Instantiate SerialPort object with parameter "portName", opens the port and
        /// returns the SerialPort object instance as result of the function
        /// (if the operations will success).
        /// Throws ApplicatioException exception if the operation didn't success
        /// </para>
        /// </summary>
        public static SerialPort ValidatePort(string portName)
        {
            // The port is closed before it is returned, so the caller only learns that the name
            // can be opened.
            return RegistrationCardScannerDecoder.ValidatePort(portName, true);
        }


        /// <summary>
        /// <para>
        /// Test method with Exception test for registration card scanner.
        /// Instantiate SerialPort object with parameter "portName", opens the port and
        /// closed the port after if the function is invoke with closePort parameter is true and
        /// returns the SerialPort object instance as result of the function
        /// (if the operations will success).
        /// Throws ApplicatioException exception if the operation didn't success
        /// </para>
        /// </summary>
        public static SerialPort ValidatePort(string portName, bool closePort)
        {
            SerialPort testPort = new SerialPort(portName);
            // Open throws on a bad or busy port, so the ApplicationException branch is reached
            // only when Open returns without opening the port.
            testPort.Open();
            if (testPort.IsOpen)
            {
                if (closePort)
                    testPort.Close();
                return testPort;
            }
            else
                throw new ApplicationException("Nie można otworzyć wskazanego portu!");
        }


        /// <summary>
        /// <para>
        /// Event handler from SerialPort object when some data is recived from port.
        /// It invokes the RegistrationCardReciveCompleted if the reciving operation finished with success.
        /// Callers of the DecodeAsynchronously() method should setting up the event handler method
        /// </para>
        /// </summary>
        private void __portObj_DataReceived(
            object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            RegistrationCardScannerDecoderReciveCompletedEventArgs dt = null;
            bool closePort = false;

            // An Eof event, or one for bytes an earlier event has read, carries no data to decode,
            // but it still reaches the port check below.
            if (e.EventType != SerialData.Eof && __port.BytesToRead > 0)
            {
                // The data is read on the serial port's worker thread, so subscribers are also
                // called on that thread, not the UI thread.
                string data = __port.ReadExisting();
                // A card's text arrives in several chunks: read on until the port stays quiet.
                System.Threading.Thread.Sleep(100);
                while (__port.BytesToRead > 0)
                {
                    data += __port.ReadExisting();
                    System.Threading.Thread.Sleep(100);
                }

                RegistrationCardTextDecoder decoder = new RegistrationCardTextDecoder();
                MivoTia.RegistrationCard card = null;
                try
                {
                    card = decoder.Decode(data);
                }
                catch (Exception exEx)
                {
                    // With no error subscriber the exception is swallowed and card stays null, so
                    // no event is raised at all.
                    if (RegistrationCardErrorDataRecived != null)
                    {
                        RegistrationCardErrorDataRecivedEventArgs ex = new RegistrationCardErrorDataRecivedEventArgs(exEx.Message);
                        RegistrationCardErrorDataRecived(this, ex);
                        // The subscriber chooses whether the port closes, through the args'
                        // ClosePort flag.
                        closePort = ex.ClosePort;
                        card = null;
                    }
                }


                // The completed event fires only when decoding succeeded and someone subscribed.
                if (card != null && RegistrationCardReciveCompleted != null)
                {
                    Studio.Projects.ALBEVO.Cacadu.Common.Decoding.DecodeResultInfo drInfo = RegistrationCardTextDecoder.GetFromZetoRegistrationCard(card);
                    dt = new RegistrationCardScannerDecoderReciveCompletedEventArgs(drInfo);

                    RegistrationCardReciveCompleted(this, dt);
                    closePort = dt.ClosePort;
                }
            }


            // The port is closed only if the saved port name is still present on the machine.
            // Otherwise it stays open, even when a subscriber asked for it to be closed.
            string portName = GetSavedPort();
            if (IsPortAvailable(portName))
            {
                if (closePort)
                    __CloseSerialPort();
            }
        }


        /// <summary>
        /// <para>
        /// Event Handler for internal error event.
        /// Its invokes the RegistrationCardErrorSerialRecived with RegistrationCardScannerDecoderErrorSerialRecivedEventArgs as event parameter
        /// </para>
        /// </summary>
        private void __port_ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
        {
            // With no subscriber, serial errors are ignored and the port stays open.
            if (RegistrationCardErrorSerialRecived != null)
            {
                RegistrationCardScannerDecoderErrorSerialRecivedEventArgs dt = new RegistrationCardScannerDecoderErrorSerialRecivedEventArgs(e);
                RegistrationCardErrorSerialRecived(this, dt);

                if (dt.ClosePort)
                    __CloseSerialPort();
            }
        }


        /// <summary>
        /// <para>
        /// Helper method to dispose the serial port object if that exist (not null)
        /// by close the connection and removing event handlers
        /// </para>
        /// </summary>
        private void __CloseSerialPort()
        {
            try
            {
                if (__port != null)
                {
                    if (__port.IsOpen)
                        __port.Close();
                    // Removing the handlers goes through new delegate instances. This still works
                    // because delegate removal compares the target and method.
                    __port.ErrorReceived -= new SerialErrorReceivedEventHandler(__port_ErrorReceived);
                    __port.DataReceived -= new SerialDataReceivedEventHandler(__portObj_DataReceived);
                    __port.Dispose();
                    __port = null;
                }
            }
            catch (Exception) { }
        }

        private SerialPort __port;
    }

}
