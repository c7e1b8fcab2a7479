using System;
using System.Windows.Media.Imaging;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Converters;
using NorsaVel.WpfMvvm;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.Series
{
    /// <summary>
    /// A serie describes the serie in the graph window (what type for shapes etc.)
    /// This type of graph uses the same shape as all the other shapes in the graph
    /// to plot the markers.
    /// </summary>
    public class CamImageSerieLayer : ViewModelBase, IGraphLayer
    {
        #region Members

        /// <summary>
        /// One converter per layer; it keeps no state between calls, so it is reused for every
        /// image set through SetFormatting.
        /// </summary>
        ImageConverter _imageConverter = new ImageConverter();

        /// <summary>
        /// Xviewconvert that either points to the 'NoConverter' if no conversion shall be used or to 
        /// the graph view xconverter. The xconvert is used to calculate the x-value for the view.
        /// X-Conversion is not normally not used for the CamImages since the values are similar to what must 
        /// be shown. However, there are cases when it is needed and then the xconverter can be used.
        /// </summary>
        IGraphViewConverter _xConverter = new NoConverter();

        /// <summary>
        /// YviewConvert that either points to the 'NoConverter' if no conversion shall be used or to 
        /// the graph view yconverter. The yconvert is used to calculate the y-value for the view.
        /// </summary>
        IGraphViewConverter _yConverter = new NoConverter();

        #endregion
        #region Properties

        /// <summary>
        /// The symbol size for the marker, - same for all.
        /// </summary>
        public double SymbolSize { get; set; }

        /// <summary>
        /// A flag telling the GraphView to use the percentage converter for x-axis, if ydata is defined and y axis is normal.
        /// </summary>
        public bool XAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// A flag telling the GraphView to use the percentage converter for y-axis, if ydata is defined and x axis is normal.
        /// </summary>
        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// The image that is plotted somewhere in the chart
        /// </summary>
        public BitmapImage CamImage
        {
            get { return GetValue<BitmapImage>("CamImage"); }
            private set { SetValue<BitmapImage>("CamImage", value); }
        }

        /// <summary>
        /// Input property that holds x-value of the marker in the 'view'. 
        /// The 'view' might be in mm or in pixels whatever.
        /// </summary>
        public double ViewX
        {
            get { return GetValue<double>("ViewX"); }
            private set { SetValue<double>("ViewX", value); }
        }

        /// <summary>
        /// Input property that holds y-value of the series in the 'view'. 
        /// </summary>
        public double ViewY
        {
            get { return GetValue<double>("ViewY"); }
            private set { SetValue<double>("ViewY", value); }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Construct an instance of the camimageserie layer
        /// </summary>
        public CamImageSerieLayer()
        {
            // Start at the origin; UpdateConverters later runs these values through the graph view
            // converters.
            ViewX = 0;
            ViewY = 0;

            // Shapes are shown by default; clear IsVisibleShape to hide them.
            IsVisibleShape = true;
        }

        /// <summary>
        /// Updates converters used by serie for the x-value. This should always be a no-conversion.
        /// </summary>
        /// <param name="xConverter">xconverter from graph view</param>
        /// <param name="yConverter">yconverter from graph view</param>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            _xConverter = xConverter;
            _yConverter = yConverter;
            // The current ViewX and ViewY are converted at once, so values set earlier end up in
            // view units. Calling this twice converts them twice.
            ViewX = _xConverter.ConvertToView(ViewX);
            ViewY = _yConverter.ConvertToView(ViewY);
        }

        /// <summary>
        /// Stores the symbol size shared by every marker of this layer (20 unless given) and
        /// decodes the encoded image bytes into CamImage. Returns the width of the decoded image in
        /// pixels.
        /// </summary>
        public double SetFormatting(byte[] camImageData, double symbolSize = 20)
        {
            SymbolSize = symbolSize;
            
            CamImage = _imageConverter.Convert(camImageData, null, null, null);
            return CamImage.PixelWidth;
        }

        public bool IsVisibleShape
        {
            get { return GetValue<bool>("IsVisibleShape"); }
            set { SetValue<bool>("IsVisibleShape", value); }
        }

        #endregion
    }

    public class ImageConverter
    {
        /// <summary>
        /// Shaped like an IValueConverter Convert, but only value is used. It must be a byte array
        /// holding an encoded image, otherwise the cast throws; null gives null.
        /// </summary>
        public BitmapImage Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            using (var stream = new System.IO.MemoryStream((byte[])value))
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                // OnLoad makes the bitmap read all its pixels during EndInit, so the stream can be
                // disposed when the using block ends. Without it the image would be read lazily
                // from a closed stream.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = stream;
                bmp.EndInit();
                return bmp;
            }
        }
    }
}
