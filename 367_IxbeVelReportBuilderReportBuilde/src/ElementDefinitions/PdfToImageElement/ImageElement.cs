/*
 * Wraps one page image as a bitmap; Clear drops the reference to that bitmap while the wrapper
 * object itself stays in use.
 */
using System.Windows.Media.Imaging;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement
{
    public class ImageElement
    {
        #region [Properties]
        public BitmapImage Source { get; private set; }

        #endregion [Properties]

        public ImageElement(BitmapImage source)
        {
            Source = source;
        }

        public void Clear()
        {
            this.Source = null;
        }
    }
}
