/*
 * Two-way converter between raw image bytes and a System.Drawing.Image; any other input yields
 * null.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;
using System.Windows.Data;

namespace FendeVel.Utilities.WPF.Converters
{
    public class BytesToImg : IValueConverter
    {
        public Object Convert(Object value, Type type, Object parameter, CultureInfo culture)
        {
            // The stream stays open because a GDI+ image read with FromStream needs it for the
            // image's lifetime.
            if (value is Byte[] arr)
                return System.Drawing.Image.FromStream(new MemoryStream(arr));
            return null;
        }

        public Object ConvertBack(Object value, Type type, Object parameter, CultureInfo culture)
        {
            if (value is System.Drawing.Image img)
                using (var stream = new MemoryStream ())
                {
                    // Bytes come back as BMP whatever format was first loaded.
                    img.Save(stream, ImageFormat.Bmp);
                    return stream.ToArray();
                }
            return null;
        }
    }
}
