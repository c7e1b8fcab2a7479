/*
 * Keeps a two-point marker in two coordinate systems: ValueP1 and ValueP2 hold data values, and
 * ScreenP1 and ScreenP2 are derived from them through XConverter and YConverter whenever a value
 * or a converter changes. Each drag delta moves only the Y of one point. It does this by
 * converting the shifted screen Y back to a value, and setting that value refreshes the screen
 * points. Drag start snapshots both values, and drag completion raises MarkerMovedEvent with the
 * snapshots and the current values. ElementSize is turned into clamped screen sizes.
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
   public class TwoPointMarkerShape : ViewModelBase, ITwoPointMarkerShape,  IGraphLayer, ITwoValuePoint
   {
      public object cScreenP2DragDeltaCommand;

      /// <summary>
      /// Converters map data values to view coordinates and back. They start as NoConverter and are
      /// replaced together through UpdateConverters.
      /// </summary>
      protected IGraphViewConverter XConverter { get; set; }
      protected IGraphViewConverter YConverter { get; set; }

      /// <summary>
      /// Converters are assigned first because the ElementSize, ValueP1 and ValueP2 setters call
      /// CalcElementScreenSize and ResetPoints, which read both converters.
      /// </summary>
      public TwoPointMarkerShape()
      {
         XConverter = new NoConverter();
         YConverter = new NoConverter();
         ElementSize = .01;
         ValueP1 = new Point();
         ValueP2 = new Point();
         TextP1 =                "";
         TextP2 =                "";
         ScreenP1DragDeltaCommand = new DelegateCommand<DragDeltaEventArgs>(ScreenP1DragDelta);
         ScreenP2DragDeltaCommand = new DelegateCommand<DragDeltaEventArgs>(ScreenP2DragDelta);
         ScreenDragStartedCommand =     new DelegateCommand<DragStartedEventArgs>(ScreenDragStarted);
         ScreenDragCompletedCommand =   new DelegateCommand<DragCompletedEventArgs>(ScreenDragCompleted);
      }

      /// <summary>
      /// Raised once per completed drag, not for each delta, and not when ValueP1 or ValueP2 is set
      /// directly.
      /// </summary>
      public  event EventHandler<TwoPointMarkerMoveEventArgs>  MarkerMovedEvent;


      public Point ValueP1
      {
         get { return GetValue<Point>("ValueP1"); }
         // A change to either value recomputes both screen points.
         set  {   SetValue(      "ValueP1", value); ResetPoints(); }
      }

      public Point ValueP2
      {
         get { return GetValue<Point>("ValueP2"); }
         set { SetValue("ValueP2", value); ResetPoints(); }
      }

      /// <summary>
      /// Only ResetPoints writes the screen points, so they follow the values and the current
      /// converters.
      /// </summary>
      public Point ScreenP1
      {
         get { return GetValue<Point>("ScreenP1"); }
         private set { SetValue("ScreenP1", value); }
      }

      public Point ScreenP2
      {
         get { return GetValue<Point>("ScreenP2"); }
         private set { SetValue("ScreenP2", value); }
      }

      public string TextP1
      {
         get { return GetValue<string>("TextP1"); }
         set { SetValue("TextP1", value); }
      }

      public string TextP2
      {
         get { return GetValue<string>("TextP2"); }
         set { SetValue("TextP2", value); }
      }
    
      public ICommand ScreenP1DragDeltaCommand
      {
         get { return GetValue<ICommand>("ScreenP1DragDeltaCommand");   }
         private set { SetValue("ScreenP1DragDeltaCommand", value);       }
      }

      public ICommand ScreenP2DragDeltaCommand
      {
        get { return GetValue<ICommand>("ScreenP2DragDeltaCommand"); }
        private set { SetValue("ScreenP2DragDeltaCommand", value); }
      }

      public ICommand ScreenDragStartedCommand
      {
          get { return GetValue<ICommand>("ScreenDragStartedCommand"); }
          private set { SetValue("ScreenDragStartedCommand", value); }
      }

      public ICommand ScreenDragCompletedCommand
      {
          get { return GetValue<ICommand>("ScreenDragCompletedCommand"); }
          private set { SetValue("ScreenDragCompletedCommand", value); }
      }

      public double ElementSize
      {
         get { return GetValue<double>("ElementSize"); }
         // ElementSize is in Y data units, and changing it recomputes the three screen sizes
         // below.
         set { SetValue("ElementSize", value); CalcElementScreenSize(); }
      }
      
      public double ScreenEleSize
      {
         get { return GetValue<double>("ScreenEleSize"); }
         private set { SetValue("ScreenEleSize", value);  }
      }
      
      public double NeagtiveHalfScreenEleSize
      {
         get { return GetValue<double>("NeagtiveHalfScreenEleSize"); }
         private set { SetValue("NeagtiveHalfScreenEleSize", value); }
      }
      
      public double ScreenBackgroundEleSize
      {
         get { return GetValue<double>("ScreenBackgroundEleSize"); }
         private set { SetValue("ScreenBackgroundEleSize", value); }
      }
 
      /// <summary>
      /// Both converters are replaced before anything is recomputed, so sizes and points are
      /// derived from the new pair.
      /// </summary>
      public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
       {
          XConverter = xConverter;
          YConverter = yConverter;
          CalcElementScreenSize();
          ResetPoints();
       }

      public bool IsVisibleShape  { get { return true; } }

      public bool XAxisUsePercentageConverter { get; set; }
      public bool YAxisUsePercentageConverter { get; set; }

      protected virtual void ResetPoints()
       {
          ScreenP1 = new Point(XConverter.ConvertToView(ValueP1.X), YConverter.ConvertToView(ValueP1.Y));
          ScreenP2 = new Point(XConverter.ConvertToView(ValueP2.X), YConverter.ConvertToView(ValueP2.Y));
       }

      /// <summary>
      /// Measures ElementSize as a span on the Y axis (the absolute difference between its
      /// converted value and converted 0). It caps that span at the X view range, then raises it to
      /// at least 10. Because the minimum is applied last, a view range below 10 still yields 10.
      /// For example, a span of 4 becomes 10, giving a negative half of -5 and a background size of
      /// 17.
      /// </summary>
      protected virtual void CalcElementScreenSize()
       {
          ScreenEleSize = Math.Abs(YConverter.ConvertToView(ElementSize)  -YConverter.ConvertToView(0));
          if(ScreenEleSize > XConverter.ViewRange)     ScreenEleSize = XConverter.ViewRange;
          if(ScreenEleSize < 10) ScreenEleSize = 10;
          NeagtiveHalfScreenEleSize = -ScreenEleSize / 2;
          ScreenBackgroundEleSize = ScreenEleSize * 1.7;
       }

      /// <summary>
      /// Only the vertical change is used, so P1 keeps its X. The change is added to the current
      /// ScreenP1, which ResetPoints has already moved for the previous delta. For example, a
      /// screen Y of 120 with a change of -6 gives 114, which is converted back into the new value
      /// Y.
      /// </summary>
      private void ScreenP1DragDelta(DragDeltaEventArgs e)
       {
          double screenYP1 = ScreenP1.Y + e.VerticalChange;
          double valYP1 = YConverter.ConvertFromView(screenYP1);
          ValueP1 = new Point(ValueP1.X, valYP1);
       }

      private void ScreenP2DragDelta(DragDeltaEventArgs e)
       {
          double screenYP2 = ScreenP2.Y + e.VerticalChange;
          double valYP2 = YConverter.ConvertFromView(screenYP2);
          ValueP2 = new Point(ValueP2.X, valYP2);
       }

      /// <summary>
      /// Captured at drag start; before any drag has started they hold default points at the
      /// origin.
      /// </summary>
      Point _valueP1BeforeDrag ;
      Point _valueP2BeforeDrag ;  
      private void ScreenDragStarted(DragStartedEventArgs e)
       {
         _valueP1BeforeDrag = ValueP1;
         _valueP2BeforeDrag = ValueP2;
       }

      private void ScreenDragCompleted(DragCompletedEventArgs e)
       {
          // Nothing is raised when no handler is attached.
          if (MarkerMovedEvent != null)
             MarkerMovedEvent(this, new TwoPointMarkerMoveEventArgs(_valueP1BeforeDrag, _valueP2BeforeDrag, ValueP1, ValueP2));
       }


    }


   /// <summary>
   /// Holds both points as they were at drag start and as they were at drag completion.
   /// </summary>
   public class TwoPointMarkerMoveEventArgs : EventArgs
   {
      public Point P1Original { get; private set; }
      public Point P2Original  { get; private set; }
      public Point P1New   { get; private set; }
      public Point P2New   { get; private set; }
      public TwoPointMarkerMoveEventArgs(Point p1Original, Point p2Original,Point p1New, Point p2New)
       {
          P1Original = p1Original;
          P2Original = p2Original;
          P1New =  p1New;
          P2New =  p2New;
       }
   }
}
