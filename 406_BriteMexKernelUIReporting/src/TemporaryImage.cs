using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BriteMex.Kernel.UI.Reporting
{
    /// <summary>
    /// A graph image written to a temporary PNG file for the report page to show; disposing it
    /// deletes the file.
    /// </summary>
    internal sealed class TemporaryImage : IDisposable
    {
        private TemporaryImage(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public static TemporaryImage CreateFrom(Image image)
        {
            var fileName = Path.Combine(Path.GetTempPath(), "OtoReport" + Guid.NewGuid().ToString("N") + ".png");
            using (image)
                image.Save(fileName, ImageFormat.Png);
            return new TemporaryImage(fileName);
        }

        public void Dispose()
        {
            try
            {
                File.Delete(FileName);
            }
            catch (IOException)
            {
                // Still shown by the browser; the temp folder is cleaned later.
            }
        }
    }
}
