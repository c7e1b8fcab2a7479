using System.Windows;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// Size info about the graph xAxis.
    public struct TympGraphSizeInfo
    {
        /// Thickness of the axis.
        private readonly Thickness _axisThickness;

        /// Width of the graph.
        private readonly double _graphWidth;

        /// Coordinates of the first tick of the axis, from the left of the graph.
        private readonly double _firstTickCoordinate;

        /// The full length of the the axis
        private readonly double _xAxisSpan;

        /// Length of the span between two ticks.
        private readonly double _xTickSpan;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="axisThickness">thickness of axis</param>
        /// <param name="graphWidth">with of graph</param>
        /// <param name="firstTickCoordinate">coordinate of the first tick</param>
        /// <param name="xTickSpan">difference between tick values</param>
        /// <param name="xAxisSpan">max xAxis value - min xAxis value</param>
        ///
        public TympGraphSizeInfo(Thickness axisThickness, double graphWidth, double firstTickCoordinate, double xTickSpan, double xAxisSpan)
        {
            _axisThickness = axisThickness;
            _graphWidth = graphWidth;
            _firstTickCoordinate = firstTickCoordinate;
            _xAxisSpan = xAxisSpan;
            _xTickSpan = xTickSpan;
        }

        /// Width of graph and axis
        public double GetTympGraphWidth()
        {
            return _axisThickness.Left + _axisThickness.Right + _graphWidth;
        }

        /// Offset of Slider from margin of 0Daps
        /// <param name="sliderThumbWidth">Theb width of the slider</param>
        public double GetSliderOffset(double sliderThumbWidth)
        {
            // The slider thumb is centred on the first tick. Example: left axis 40, tick at 10,
            // thumb 20 gives 40 + 10 - 10 = 40.
            return _axisThickness.Left + _firstTickCoordinate - sliderThumbWidth / 2;
        }

        /// Width of Slider
        /// <param name="sliderThumbWidth">Theb width of the slider</param>
        public double GetSliderWidth(double sliderThumbWidth)
        {
            // This is the pixel length of one tick span plus a full thumb width. Example: width
            // 600, tick 200, span 1000, thumb 20 gives 600 * 200 / 1000 + 20 = 140.
            return _graphWidth * _xTickSpan / _xAxisSpan + sliderThumbWidth;
        }
    }
}
