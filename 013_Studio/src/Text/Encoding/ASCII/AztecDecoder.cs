/*
 * Reads Aztec barcodes from an image through the SwiftDecoder engine. The image is first brought
 * to 8-bit format. Its pixel buffer is then locked and handed to an engine handle together with a
 * result callback, and the engine runs with Aztec reading enabled. Each time the engine reports a
 * result, the static callback appends its bytes to a shared list. Decode wraps that list in a
 * SwiftDecoderResult after destroying the handle and checking the engine's last error.
 */
using Studio.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace Studio.Text.Encoding.ASCII
{
    /// <summary>
    /// Dekoder kodu Aztec. Pozwala odczytać zawartość pliku obrazu zawierającego kod Aztec.
    /// </summary>
    public class AztecDecoder
    {
        public enum DecoderType
        {
            SwiftDecoder
        }
        /// <summary>
        /// Always reports SwiftDecoder, the only value the enum offers.
        /// </summary>
        public DecoderType Decoder {
            get {
                return DecoderType.SwiftDecoder;
            }
        }
        public SwiftDecoderResult Decode(string fileImagePath)
        {
            if (!File.Exists(fileImagePath))
                throw new FileNotFoundException();
            using (Bitmap img = new Bitmap(fileImagePath))
                return Decode(img);
        }
        public SwiftDecoderResult Decode(Bitmap image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            // 8-bit indexed images are used as they are, and 24-bit RGB ones are replaced by a
            // gray 8-bit copy. As a result, the caller's 24-bit bitmap is not disposed at the end,
            // while an 8-bit one is.
            if (image.PixelFormat == PixelFormat.Format8bppIndexed) {
            } else if (image.PixelFormat == PixelFormat.Format24bppRgb) { // jeżeli plik jest 24 bitowy to należy przekonwertować go na 8 bitowy
                BitmapConverter converter = new BitmapConverter();
                image = converter.ConvertToGrayScale8bppFormat(image);
            } else {
                throw new ApplicationException("Obsługiwane są tylko obrazki w formacie 8 bit i 24 bit.");
            }
            int handle = SwiftDecoder.Create();
            if (handle != 1)
                throw new ApplicationException("Nie można utworzyć obiektu biblioteki do dekodowania.");
            // The result list is static, so it is reset here on each call. Calls to Decode must
            // not overlap, or the callbacks of one would land in the other's result.
            __decodeResult = new List<byte[]>();
            // ustalenie parametrów obrazu
            Rectangle imgBounds = new Rectangle(0, 0, image.Width, image.Height);
            BitmapData imgData = image.LockBits(imgBounds, ImageLockMode.ReadOnly, image.PixelFormat);
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_IMAGE_POINTER, imgData.Scan0);
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_IMAGE_WIDTH, imgData.Width);
            // Stride is passed as the line delta because GDI+ pads each row to a multiple of four
            // bytes; a 101-pixel-wide 8-bit image has 104 bytes per row.
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_IMAGE_LINE_DELTA, imgData.Stride);
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_IMAGE_HEIGHT, imgData.Height);
            // ustawienie callback odbioru wyniku
            SwiftDecoder.Callback cbpFunc = new SwiftDecoder.Callback(__DecodeResultCallback);
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_CALLBACK_RESULT, cbpFunc);
            // włączenie odczytu kodu Aztec
            SwiftDecoder.Set(handle, SwiftDecoder.PROP_AZ_ENABLED, SwiftDecoder.CONST_ENABLED);
            // wykonanie dekodowania
            SwiftDecoder.Decode(handle);
            // The engine holds only the delegate's function pointer, so the delegate is kept alive
            // until decoding is over.
            GC.KeepAlive(cbpFunc);
            SwiftDecoder.Destroy(handle);
            image.UnlockBits(imgData);
            image.Dispose();
            // The engine's error is read only after the handle is destroyed and the bitmap
            // released, so a reported error still leaves both freed before the throw.
            SwiftDecoderError error = this.__GetLastSDError();
            if (error != null)
                throw new ApplicationException(error.GetSD_ErrorString());
            return new SwiftDecoderResult(__decodeResult);
        }
        private SwiftDecoderError __GetLastSDError()
        {
            int errID = SwiftDecoder.GetLastError();
            if (errID > 0) {
                SwiftDecoderError.ErrorList errItem = (SwiftDecoderError.ErrorList)Enum.Parse(typeof(SwiftDecoderError.ErrorList), errID.ToString());
                if ((int)errItem > 0)
                    return new SwiftDecoderError(errItem);
            }
            return null;
        }
        static List<Byte[]> __decodeResult;
        private static void __DecodeResultCallback(int handle)
        {
            int buffLen = 0; // odczyt długości odczytanego ciągu
            SwiftDecoder.Get(handle, SwiftDecoder.PROP_RESULT_LENGTH, out buffLen);
            Byte[] buff = new Byte[buffLen];
            SwiftDecoder.Get(handle, SwiftDecoder.PROP_RESULT_STRING, buff);  // pobranie odczytanego ciągu
            // pobieramy kod znakow z tablicy kodu
            __decodeResult.Add(buff);
        }
    }
}
