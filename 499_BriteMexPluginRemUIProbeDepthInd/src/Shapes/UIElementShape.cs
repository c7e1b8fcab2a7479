/*
 * View model that centres a square element on a data point. ValuePoint passes through the X and Y
 * converters, and the result is offset by half the element's screen size to give ScreenPoint. The
 * screen size comes from ElementSize through the Y converter only, and that one value is used for
 * both width and height. Changes to ValuePoint, ElementSize or the converters recompute these,
 * always sizing first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes
{
    public class UIElementShape : ViewModelBase, IGraphShape
    {
        public UIElementShape(string debugString = "No debug string")
        {
            DebugString = debugString;
            // The identity converters must be assigned before the ElementSize setter runs, because
            // that setter reads YConverter.
            XConverter = new NoConverter();
            YConverter = new NoConverter();
            ElementSize = 0.01;
            ValuePoint = new Point(0, 0);
            FillBrush = Brushes.Black;

            // ValuePoint changes reach ResetPoint through this handler, since the ValuePoint
            // setter does not call it directly.
            PropertyChanged += UIElementShape_PropertyChanged;
        }

        private void UIElementShape_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValuePoint")
                ResetPoint();
        }

        public Point ValuePoint
        {
            get { return GetValue<Point>(); }
            set { SetValue(value); }
        }

        public Point ScreenPoint
        {
            get { return GetValue<Point>(); }
            private set { SetValue(value); }
        }

        public double ElementSize
        {
            get { return GetValue<double>(); }
            set
            {
                SetValue(value);
                // Size is computed before position, because ResetPoint offsets by
                // ScreenElementWidth and ScreenElementHeight.
                CalcElementScreenSize();
                ResetPoint();
            }
        }

        public double ScreenElementWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double ScreenElementHeight
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public Brush FillBrush
        {
            get { return GetValue<Brush>(); }
            set { SetValue(value); }
        }

        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            XConverter = xConverter;
            YConverter = yConverter;
            // The same size-before-position order applies here with the new converters.
            CalcElementScreenSize();
            ResetPoint();
        }

        protected IGraphViewConverter XConverter { get; set; }
        protected IGraphViewConverter YConverter { get; set; }

        public bool IsVisibleShape => true;

        protected virtual void ResetPoint()
        {
            Point newScreenPoint = new Point(XConverter.ConvertToView(ValuePoint.X), YConverter.ConvertToView(ValuePoint.Y));
            // The offset turns the centre into a top-left corner; for example, a converted point
            // (100, 40) with size 10 gives (95, 35).
            newScreenPoint.Offset(-ScreenElementWidth / 2, -ScreenElementHeight / 2);
            ScreenPoint = newScreenPoint;
        }

        protected virtual void CalcElementScreenSize()
        {
            // Abs keeps the size positive on a mirrored axis; with a linear scale of 2, an
            // ElementSize of 0.01 gives 0.02.
            double width = Math.Abs(YConverter.ConvertToView(ElementSize) - YConverter.ConvertToView(0));
            ScreenElementWidth = ScreenElementHeight = width;
        }

        public string DebugString { get; private set; }
    }
}
