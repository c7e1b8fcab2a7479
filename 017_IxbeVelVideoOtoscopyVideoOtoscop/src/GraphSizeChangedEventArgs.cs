/*
 * Event arguments that carry a graph's new width and height, both set once in the constructor.
 */
using System;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface
{
    public class GraphSizeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Takes width before height, the reverse of the property order below.
        /// </summary>
        public GraphSizeChangedEventArgs(double graphWidth, double graphHeight)
        {
            GraphWidth = graphWidth;
            GraphHeight = graphHeight;
        }

        public double GraphHeight { get; private set; }
        public double GraphWidth { get; private set; }
    }
}
