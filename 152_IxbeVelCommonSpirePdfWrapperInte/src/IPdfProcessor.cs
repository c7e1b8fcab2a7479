/*
 * Declares a service that turns a PDF, given as a file name or raw bytes, into a list of bitmap
 * images, and an abstract class whose overloads all return null.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;


namespace IxbeVel.Common.SpirePdfWrapper.Interface
{
    public interface IPdfProcessor : ISingletonInScopeDependency
    {
        IList<BitmapImage> ConvertToImages(string pdfFileName, int dpiX, int dpiY);
        IList<BitmapImage> ConvertToImages(byte[] bytes, int dpiX, int dpiY);
        /// <summary>
        /// Takes no dpiX or dpiY, so the resolution is left to the implementation.
        /// </summary>
        IList<BitmapImage> ConvertToImages(byte[] bytes);
    }


    /// <summary>
    /// Every overload here returns null instead of a list.
    /// </summary>
    internal abstract class IPdfProcessorContract : IPdfProcessor
    {
        public IList<BitmapImage> ConvertToImages(string pdfFileName, int dpiX, int dpiY)
        {
            return null;
        }

        public IList<BitmapImage> ConvertToImages(byte[] bytes, int dpiX, int dpiY)
        {
            return null;
        }

        public IList<BitmapImage> ConvertToImages(byte[] bytes)
        {
            return null;
        }
    }
}
