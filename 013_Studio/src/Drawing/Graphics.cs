/*
 * Measures how large a string would be drawn in a given font family and size. It takes a Graphics
 * from a throwaway 1×1 bitmap, then disposes the graphics, the bitmap and the font before
 * returning the size.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Studio.Text;

namespace Studio.Drawing
{
    public class Graphics
    {
        public static SizeF MeasureString(string text, string fontFamily, float fontEmSize) {
            Font f = new Font(fontFamily, fontEmSize);
            // The bitmap only provides a Graphics object. Its 1×1 size does not limit the size
            // that is measured.
            Bitmap b = new Bitmap(1, 1);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);

            SizeF bounds = g.MeasureString(text, f);

            if (StringManipulation.IsSet(g))
                g.Dispose();

            if (StringManipulation.IsSet(b))
                b.Dispose();

            if (StringManipulation.IsSet(f))
                f.Dispose();

            return bounds;
        }
    }
}
