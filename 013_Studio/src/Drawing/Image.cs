/*
 * Loads an image file, shrinks it to fit inside a width and height box while keeping its aspect
 * ratio, and saves it as JPEG at the given quality.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Studio.Drawing
{
    public class Image
    {
        /// <summary>
        /// Zmiana wymiarów obrazka oraz zapisanie go w formacie JPEG
        /// </summary>
        /// <param name="oldFile">Plik źródłowy</param>
        /// <param name="newFile">Plik docelowy</param>
        /// <param name="width">Szerokość</param>
        /// <param name="height">Wysokość</param>
        /// <param name="quality">Jakość pliku wynikowego</param>
        public static void ResizeAndSaveAsJPEG(string oldFile, string newFile, uint width, uint height, bool resizeToFit, byte quality)
        {
            System.Drawing.Image imgOriginal = System.Drawing.Image.FromFile(oldFile);

            imgOriginal.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // The two half turns cancel out, so the picture keeps its orientation.
            imgOriginal.RotateFlip(RotateFlipType.Rotate180FlipNone);

            int newWidth = (int)width;

            // With resizeToFit false, images narrower than width keep their own width and are not
            // enlarged. With true, the target width is used even if that enlarges the image.
            if (!resizeToFit && imgOriginal.Width < width) {
                newWidth = imgOriginal.Width;
            }

            // Integer math truncates. Example: 1600×1200 into an 800×500 box gives height
            // 1200*800/1600 = 600. That is over 500, so the width becomes 1600*500/1200 = 666 and
            // the height 500.
            int newHeight = imgOriginal.Height * newWidth / imgOriginal.Width;

            if (newHeight > height) {
                newWidth = imgOriginal.Width * (int)height / imgOriginal.Height;
                newHeight = (int)height;
            }

            System.Drawing.Image imgThumbnail = imgOriginal.GetThumbnailImage(newWidth, newHeight, null, System.IntPtr.Zero);

            // Image.FromFile keeps the source file locked until disposal. Disposing it before the
            // save also lets newFile be the same path.
            imgOriginal.Dispose();

            // The JPEG encoder reads Quality on a 0–100 scale.
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            EncoderParameters encoderParam = new EncoderParameters(1);
            encoderParam.Param[0] = qualityParam;
            ImageCodecInfo imgCodecInfo = GetEncoderInfo("image/jpeg");

            if (imgCodecInfo == null)
                throw new System.Exception("Nie odnaleziono kodeka JPEG");

            imgThumbnail.Save(newFile, imgCodecInfo, encoderParam);
            imgThumbnail.Dispose();
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null when there
        /// is none.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < codecs.Length; i++)
            {
                if (codecs[i].MimeType == mimeType)
                {
                    return codecs[i];
                }
            }
            return null;
        }
    }
}
