using System.Windows;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Either a click point or axis size info is filled; the other member holds its default value.
    /// </summary>
    public sealed class TympGraphEventArgs : System.EventArgs
    {
        /// <summary>
        /// The event ID
        /// </summary>
        public readonly TympGraphEvent TheEvent;
        /// <summary>
        /// The coordinates of the clicked point.
        /// </summary>
        public readonly Point ClickPoint;
        /// <summary>
        /// Spatial info about the axis
        /// </summary>
        public readonly TympGraphSizeInfo SizeInfo;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="theEvent">the event ID</param>
        /// <param name="clickPoint">the point that initiate then event</param>
        public TympGraphEventArgs(TympGraphEvent theEvent, Point clickPoint)
        {
            TheEvent = theEvent;
            ClickPoint = clickPoint;
            // Click events carry a zeroed size info, so readers must check TheEvent before using
            // SizeInfo.
            SizeInfo = new TympGraphSizeInfo();
        }

        /// <summary>
        /// constructor for sizeinfo
        /// </summary>
        /// <param name="theEvent">the event ID</param>
        /// <param name="sizeInfo">the axis size info</param>
        public TympGraphEventArgs(TympGraphEvent theEvent, TympGraphSizeInfo sizeInfo)
        {
            TheEvent = theEvent;
            // Size-info events carry the origin as the click point.
            ClickPoint = new Point();
            SizeInfo = sizeInfo;
        }
    }
}
