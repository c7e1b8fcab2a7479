/*
 * Event data that carries a graph's new width and height as doubles.
 */
using System;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.Interface
{
    public class GraphSizeChangedEventArgs : EventArgs
    {
        public GraphSizeChangedEventArgs(double graphWidth, double graphHeight)
        {
            GraphWidth = graphWidth;
            GraphHeight = graphHeight;
        }

        /// <summary>
        /// The setters are private, so only the constructor sets these values.
        /// </summary>
        public double GraphWidth { get; private set; }
        public double GraphHeight { get; private set; }
    }
}
