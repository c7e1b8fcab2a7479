/*
 * A draggable vertical line marker, built on a flat LineShape, that holds a single data value on
 * the X axis. Setting Value calls ResetPoints to place the screen endpoints, and derived classes
 * override this to choose the endpoints. A horizontal drag converts the shifted screen X back into
 * Value, which repositions the line. When the drag completes, MarkerMovedEvent reports the final
 * Value together with Tag, so a listener can tell which marker moved.
 */
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Converters;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;



namespace IxbeVel.Immittance.UIElements
{
    public abstract class VerticalMarkerShape : LineShape
    {
        /// <summary>
        /// Converters are assigned before Value because the Value setter calls ResetPoints, which
        /// in VerticalDeflectionMarkerShape reads both converters.
        /// </summary>
        public VerticalMarkerShape() : base(CurveTypes.Flat)
        {
            XConverter = new NoConverter();
            YConverter = new NoConverter();
            Value = 0;
            ScreenLineDragDeltaCommand = new DelegateCommand<DragDeltaEventArgs>(ScreenLineDragDelta);
            ScreenLineDragCompletedCommand = new DelegateCommand<DragCompletedEventArgs>(ScreenLineDragCompleted);
        }

        /// <summary>
        /// Raised only when a drag completes, not when Value is set directly.
        /// </summary>
        public event EventHandler<MarkerMoveEventArgs> MarkerMovedEvent;


        public double Value
        {
            get { return GetValue<double>("Value"); }
            set { SetValue("Value", value); ResetPoints(); }
        }

        public Point ScreenP1
        {
            get { return GetValue<Point>("ScreenP1"); }
            protected set { SetValue("ScreenP1", value); }
        }

        public Point ScreenP2
        {
            get { return GetValue<Point>("ScreenP2"); }
            protected set { SetValue("ScreenP2", value); }
        }

        public ICommand ScreenLineDragDeltaCommand
        {
            get { return GetValue<ICommand>("ScreenLineDragDeltaCommand"); }
            private set { SetValue("ScreenLineDragDeltaCommand", value); }
        }

        /// <summary>
        /// Reads and writes the key ScreenLineMouseUpCommand, so both accessors must use that same
        /// key.
        /// </summary>
        public ICommand ScreenLineDragCompletedCommand
        {
            get { return GetValue<ICommand>("ScreenLineMouseUpCommand"); }
            private set { SetValue("ScreenLineMouseUpCommand", value); }
        }

        /// <summary>
        /// Passed unchanged into MarkerMoveEventArgs when a drag completes.
        /// </summary>
        public object Tag
        {
            get { return GetValue<object>("Tag"); }
            set { SetValue("Tag", value); }
        }
      

      /// <summary>
      /// Only the horizontal change counts. For example, a ScreenP1.X of 100 with a change of 5
      /// gives 105, which is converted back into Value; the setter then moves the line.
      /// </summary>
      private void ScreenLineDragDelta(DragDeltaEventArgs e)
        {
            double screenX = ScreenP1.X + e.HorizontalChange;
            double valX = XConverter.ConvertFromView(screenX);
            Value = valX;
        }
        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        private void ScreenLineDragCompleted(DragCompletedEventArgs e)
        {
            if (MarkerMovedEvent != null)
                MarkerMovedEvent(this, new MarkerMoveEventArgs(Value, Tag));
        }
    }


    public class MarkerMoveEventArgs : EventArgs
    {
        public double MarkerValue { get; private set; }
        public object Tag { get; private set; }

        /// <summary>
        /// The tag is optional and defaults to null.
        /// </summary>
        public MarkerMoveEventArgs(double markerValue, object tag = null)
        {
            MarkerValue = markerValue;
            Tag = tag;
        }
    }
}
