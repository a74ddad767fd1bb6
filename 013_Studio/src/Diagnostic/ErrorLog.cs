/*
 * Writes a report of an exception to an appended text file, to the Windows event log, or to both.
 * WriteBothLog runs the file writer first and then the event-log writer. The file writer builds
 * one entry from a header line, the exception itself, its direct inner exception and its innermost
 * base exception, each rendered by the shared __WriteError helper. Failures inside the file writer
 * are swallowed, while the event-log writer has no handler, so its failures reach the caller.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Web;

using Studio.Text;

namespace Studio.Diagnostic
{
    public class ErrorLog
    {
        public static void WriteBothLog(string logPath, Exception exception, string applicationName, string Url)
        {
            // Runs first, so the file entry is already appended and closed even when the event-log
            // call that follows throws back to the caller.
            WriteFileLog(logPath, exception, applicationName, Url);
            WriteSystemLog(exception, applicationName, Url);
        }

        public static void WriteFileLog(string logPath, Exception exception, string applicationName, string Url)
        {
            TextWriter errorLog = null;
            try
            {
                // The true argument opens in append mode and creates a missing file. A missing
                // directory or a locked file throws here and lands in the empty catch, so nothing
                // is written and the caller sees no error.
                errorLog = new StreamWriter(logPath, true);
                errorLog.WriteLine();
                errorLog.WriteLine("-- data: " + DateTime.Now.ToString() + " -- aplikacja: " + applicationName + " -- typ: " + exception.GetType().ToString() + " -- url: " + Url + " --");
                errorLog.WriteLine();
                __WriteError(exception, errorLog);
                // Only one inner level is written here: for a chain A wrapping B wrapping C
                // wrapping D, B appears in this block and D in the base block below, while C is
                // not written.
                if (StringManipulation.IsSet(exception.InnerException))
                {
                    errorLog.WriteLine();
                    errorLog.WriteLine("+++ InnerException +++");
                    __WriteError(exception.InnerException, errorLog);
                    errorLog.WriteLine();
                    errorLog.WriteLine("++++++");
                }
                // GetBaseException returns the innermost exception; with no inner exception it
                // returns the exception itself, so its details are written a second time.
                Exception baseException = exception.GetBaseException();
                if (StringManipulation.IsSet(baseException))
                {
                    errorLog.WriteLine();
                    errorLog.WriteLine("+++ BaseException +++");
                    __WriteError(baseException, errorLog);
                    errorLog.WriteLine();
                    errorLog.WriteLine("++++++");
                }
                errorLog.WriteLine();
                errorLog.WriteLine("---------------------------------------------------------------------------------------------------------------------------------------");
                errorLog.WriteLine();
            }
            catch
            {
            }
            finally
            {
                // Closed here whether the entry was written whole or failed part way, so the file is
                // not left open and locked.
                try { if (errorLog != null) errorLog.Close(); }
                catch { }
            }
        }

        /// <summary>
        /// Obsługa logowanie błędów załogowanych na Global.asax - zdażenie: Application_Error
        /// </summary>
        /// <param name="exception">złapany w zdarzenie Error aktualnej strony błąd</param>
        /// <param name="applicationName">nazwa aplikacji</param>
        /// <param name="Url">strona na ktorej wystąpił błąd</param>
        public static void WriteSystemLog(Exception exception, string applicationName, string Url)
        {
            // No handler surrounds this, so an exception from any ToString call or from WriteEntry
            // propagates to the caller; applicationName is used as the event source name.
            string message = "Błąd przechwycony w zdażeniu Application_Error "
                + "\nBłąd w: " + Url
                + "\nTreść błędu: " + exception.Message.ToString()
                + "\nZrzut stosu: " + exception.StackTrace.ToString()
                + "\nStrona Docelowa: " + exception.TargetSite.ToString();
            EventLog.WriteEntry(applicationName, message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes one exception's block into the open writer without closing it. Anything it throws
        /// ends up in WriteFileLog's catch, which stops the entry at that point but still closes
        /// the file.
        /// </summary>
        private static void __WriteError(Exception exception, TextWriter errorLog)
        {
            errorLog.Write("Treść błędu: " + exception.Message);
            errorLog.WriteLine();
            errorLog.Write("Źródło błędu: " + exception.Source);
            errorLog.WriteLine();
            // Written only while an HTTP request with a non-empty user agent is current, so
            // logging outside a request omits this line; every block repeats the same agent
            // because it comes from the request.
            if (StringManipulation.IsSet(HttpContext.Current) && StringManipulation.IsSet(HttpContext.Current.Request) && !String.IsNullOrEmpty(HttpContext.Current.Request.UserAgent))
            {
                errorLog.Write("Pzzeglądarka: " + HttpContext.Current.Request.UserAgent);
                errorLog.WriteLine();
            }
            errorLog.WriteLine("### Zrzut stosu ###");
            errorLog.Write(exception.StackTrace);
            errorLog.WriteLine();
            errorLog.WriteLine("######");
            errorLog.WriteLine();
            errorLog.Write("Metoda wywołujaca błąd: " + exception.TargetSite.ToString());
            if (StringManipulation.IsSet(exception.Data) && exception.Data.Count > 0)
            {
                errorLog.WriteLine();
                errorLog.WriteLine("### Dodatkowe atrybuty");
                foreach (DictionaryEntry d in exception.Data)
                {
                    // Each pair is guarded on its own, so a key or value whose ToString throws,
                    // such as a null value, yields one INNER ERROR line and the loop goes on to
                    // the next pair.
                    try
                    {
                        errorLog.WriteLine(d.Key.ToString() + ": " + d.Value.ToString());
                    }
                    catch (Exception e)
                    {
                        errorLog.WriteLine("INNER ERROR: " + e.Message);
                    }
                }
                errorLog.WriteLine();
                errorLog.WriteLine("### Zrzut stosu ###");
            }
        }
    }
}
