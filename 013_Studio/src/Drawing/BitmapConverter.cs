using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Runtime.InteropServices;

namespace Studio.Drawing
{
    /// <summary>
    /// Converts 24-bit RGB bitmaps to 8-bit indexed grayscale.
    /// </summary>
    public class BitmapConverter
    {
        Hashtable m_knownColors = new Hashtable((int)	Math.Pow(2,20),1);

        #region Public methods
        /// <summary>
        /// Zmiana formatu obrazka na 8bpp.
        /// </summary>
        /// <param name="bmpSource">Obrazek orginalny (24bpp)</param>
        /// <returns>Bitmap</returns>
        public Bitmap ConvertToGrayScale8bppFormat(Bitmap bmpSource)
        {
            int imageWidth = bmpSource.Width;
            int imageHeight = bmpSource.Height;

            Bitmap bmpDest = null;
            BitmapData bmpDataDest = null;
            BitmapData bmpDataSource = null;

            try{
                bmpDest = new Bitmap(imageWidth, imageHeight, PixelFormat.Format8bppIndexed);

                // Przypisanie palety kolorów - nie mogą być dodawane kolory.
                ColorPalette greyscalePallete = bmpDest.Palette;
                // An 8bpp indexed palette has 256 entries. Entry i is gray level i, so each output
                // byte is the gray value itself.
                for (int i = 0; i < greyscalePallete.Entries.Length; ++i)
                    greyscalePallete.Entries[i] = Color.FromArgb(0, i, i, i);

                // Palette returns a copy, so the edited entries only take effect once it is
                // assigned back.
                bmpDest.Palette = greyscalePallete;

                //Konwersja obrazka
                bmpDataDest = bmpDest.LockBits(new Rectangle(0, 0, imageWidth, imageHeight), ImageLockMode.ReadWrite, bmpDest.PixelFormat);
                bmpDataSource = bmpSource.LockBits(new Rectangle(0, 0, imageWidth, imageHeight), ImageLockMode.ReadOnly, bmpSource.PixelFormat);
                int pixelSize = GetPixelInfoSize(bmpDataSource.PixelFormat); // Wielkość informacji o pikselu - bajty

                // Buffers are packed with no row padding: width * height * 3 bytes in, width *
                // height bytes out.
                byte[] buffer = new byte[imageWidth * imageHeight * pixelSize];
                byte[] destBuffer = new byte[imageWidth * imageHeight];
                
                //Wczytanie danych do bufora 
                ReadBmpData(bmpDataSource, buffer, pixelSize, imageWidth, imageHeight);
                
                //Przypisanie kolorów
                MatchColors(buffer, destBuffer, pixelSize, bmpDest.Palette);
                
                //Zapisanie danych
                WriteBmpData(bmpDataDest, destBuffer, imageWidth, imageHeight);

                return bmpDest;
            }
            finally
            {
                // Both bitmaps are unlocked even when the conversion throws.
                if (bmpDest != null && bmpDataDest != null)
                    bmpDest.UnlockBits(bmpDataDest);

                if (bmpSource != null && bmpDataSource != null)
                    bmpSource.UnlockBits(bmpDataSource);
            }
        }


        /// <summary>
        /// Konwersja kolorów na 8bpp
        /// </summary>
        /// <param name="buffer">Bufor z informacjami o kolorze -rgb</param>
        /// <param name="destBuffer">Wynikowy bufor do zapisu</param>
        /// <param name="pixelSize">Rozmiar danych o pikselu</param>
        /// <param name="pallete">Paleta kolorów</param>
        private void MatchColors(byte[] buffer, byte[] destBuffer, int pixelSize, ColorPalette pallete)
        {
            int imageSize = destBuffer.Length;
            byte[] colorPixel = new byte[pixelSize];

            for (int offset = 0; offset < imageSize; ++offset)
            {
                Array.Copy(buffer, offset * pixelSize, colorPixel, 0, pixelSize);

                // 24bpp pixels are stored in blue, green, red order, hence weights 0.11, 0.59 and
                // 0.3 on indexes 0, 1 and 2. The weights add up to 1.0, so the result stays within
                // 0..255. Pure red gives 76.
                int color = (int)(colorPixel[0] * 0.11 + colorPixel[1] * 0.59 + colorPixel[2] * 0.3);

                destBuffer[offset] = (byte)color;
            }
        }

        /// <summary>
        /// Wielkość danych o pikselu.
        /// </summary>
        /// <param name="format">Format obrazka</param>
        /// <returns>Wielkość dana o pikselu</returns>
        private int GetPixelInfoSize(PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format24bppRgb:
                    return 3;

                default:
                    throw new ApplicationException("Aplikacja wspiera tylko kolory 24 bitowe!!!");
            }
        }

        /// <summary>
        /// Odczyt danych o przetwarzanym obrazku
        /// </summary>
        /// <param name="bmpDataSource">Dane</param>
        /// <param name="buffer">Bufor danych do którego zapisane są dane</param>
        /// <param name="pixelSize">Rozmiar danych o pikselu</param>
        /// <param name="width">Szerokość obrazka (pixele)</param>
        /// <param name="height">Wysokość obrazka (pixele)</param>
        private void ReadBmpData(BitmapData bmpDataSource, byte[] buffer, int pixelSize, int width, int height)
        {
            long startOfDataPointer = bmpDataSource.Scan0.ToInt64();

            for (int i = 0; i < height; i++)
            {
                // Rows are copied one at a time because Stride may include padding. A 5-pixel
                // 24bpp row holds 15 bytes but takes a 16-byte stride.
                IntPtr dataFrom = new IntPtr(startOfDataPointer + i * bmpDataSource.Stride);
                Marshal.Copy(dataFrom, buffer, i * width * pixelSize, width * pixelSize);
            }
        }

        /// <summary>
        /// Zapisuje informację o przetrzynaym obrazku
        /// </summary>
        /// <param name="bmpDataDest">Informacje o przetwarzanym obrazku</param>
        /// <param name="destBuffer">Informacje do zapisu</param>
        /// <param name="imageWidth">Szerkość obrazka (pikselu)</param>
        /// <param name="imageHeight">Wysokość obrazka (pixelu)</param>
        private void WriteBmpData(BitmapData bmpDataDest, byte[] destBuffer, int imageWidth, int imageHeight) {
            long startOfDataPointer = bmpDataDest.Scan0.ToInt64();

            for (int i = 0; i < imageHeight; i++) {
                // The same stride rule applies on output: a 5-pixel 8bpp row is padded to 8 bytes.
                IntPtr dataTo = new IntPtr(startOfDataPointer + i * bmpDataDest.Stride);
                Marshal.Copy(destBuffer, i * imageWidth, dataTo, imageWidth);
            }
        }
        #endregion

    }
}
