/*
 * Command-line mode "tfsdm" decodes a text file and writes the result as XML without any UI. Run
 * takes two extra arguments, an input path and an output path, and checks both before reading
 * anything. It then passes the file text through RegistrationCardTextDecoder.Decode and
 * GetFromZetoRegistrationCard, and finally calls DecodeResultInfo.WriteXml. Exceptions from
 * validation or decoding are not caught here and propagate out of Run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Executer;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardTextDecoderExecuterModeTFSDM : ExecuterModeBase
    {
        public const String MODE_SILENT_NAME = "tfsdm";

        /// <summary>
        /// Null until Run starts. Afterwards it holds a usage template first, then the actual
        /// command line.
        /// </summary>
        private String __ExecutionModeParameters;


        public override uint MinimalAdditionalArgsCount
        {
            get
            {
                return 2;
            }
        }

        public override string Description
        {
            get
            {
                return "Tryb cichego wywołania dekodowania tekstu";
            }
        }

        public override string ModeParameters
        {
            get
            {
                return __ExecutionModeParameters;
            }
        }

        public override string ModeParametersExample
        {
            get
            {
                return " C:\\Program Files\\Cacadu\\DR_tekst_zakodowany.txt C:\\Program Files\\Cacadu\\DR_tekst_rozkodowany.xml";
            }
        }

        public override void Run(string[] args)
        {
            // Set before the arguments are checked, so ModeParameters reports this usage template
            // until both paths have been read. After that it is replaced by the real command line.
            __ExecutionModeParameters = MODE_SILENT_NAME + @" {LOKALIZACJA PLIKU Z ZAKODOWANYM TEKSTEM} " +
                                                           @"{LOKALIZACJA DO PLIKU GDZIE ZOSTANIE ZAPISANY WYNIK DEKODOWANIA PLIKU ŹRÓDŁOWEGO}";

            ValidateMinimalAdditionalArgsCount(args, @"Pierwszy parametr powinien stanowić ścieżkę do zakodowanego pliku. Natomiast drugi ścieżke " + 
                                                                                            @"zapisu wyniku dekodowania!");
            String fileLoad = args[0];
            String fileSave = args[1];

            __ExecutionModeParameters = MODE_SILENT_NAME + @" " + fileLoad + @" " + fileSave;

            // Both paths are checked before the file is read, so a missing output folder fails
            // without doing the decode work.
            __ValidateLoadFilePath(fileLoad);
            __ValidateSaveFilePath(fileSave);

            RegistrationCardTextDecoder drDecoder = new RegistrationCardTextDecoder();
            String textToDecode = System.IO.File.ReadAllText(fileLoad);

            MivoTia.RegistrationCard oDR = drDecoder.Decode(textToDecode);
            Common.Decoding.DecodeResultInfo decodeResult = RegistrationCardTextDecoder.GetFromZetoRegistrationCard(oDR);
            decodeResult.WriteXml(fileSave);
        }     

        private void __ValidateLoadFilePath(String filePath)
        {
            FileInfo fileLoad = new FileInfo(filePath);
            if (!fileLoad.Exists)
            {
                throw new FileNotFoundException("Plik: " + fileLoad.FullName + " nie istnieje!");
            }
        }

        private void __ValidateSaveFilePath(String filePath)
        {
            // A bare file name stands for the working folder.
            String directoryPath = Path.GetDirectoryName(Path.GetFullPath(filePath));
            DirectoryInfo directorySave = new DirectoryInfo(directoryPath);
            if (!directorySave.Exists)
            {
                throw new DirectoryNotFoundException("Katalog: " + directoryPath + " nie istnieje!");
            }
            else
            {
                //Czy da się zapisać plik
                FileInfo fileSave = new FileInfo(filePath);
                // If the target file does not exist, creating and then deleting it shows that the
                // folder accepts a new file. Close is required because Create returns an open
                // stream that would block Delete. An existing file is left untouched and is not
                // tested.
                if (!fileSave.Exists)
                {
                    fileSave.Create().Close();
                    fileSave.Delete();
                }
            }
        }
    }
}
