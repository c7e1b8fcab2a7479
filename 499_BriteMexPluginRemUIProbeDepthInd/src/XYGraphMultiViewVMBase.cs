/*
 * Holds the shared state of an XY graph view model: four axis bounds and an observable shape
 * collection created once in the constructor. UpdateAxisConverters turns a pixel size and the
 * bounds into new X and Y converters through caller-supplied factory delegates. It hands them back
 * by reference only when they differ from the current pair, so the true result tells callers that
 * shapes need refreshing.
 */
using System;
using System.Collections.ObjectModel;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using System.Windows;
using NorsaVel.MeasureControls;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    public class XYGraphMultiViewVMBase : ViewModelBase
    {
        public XYGraphMultiViewVMBase()
        {
            Shapes = new ObservableCollection<IGraphShape>();
        }

        public double XMin
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double XMax
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double YMin
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double YMax
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public ObservableCollection<IGraphShape> Shapes
        {
            get { return GetValue<ObservableCollection<IGraphShape>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Allows XConverter and YConverter to be changed via function delegates,
        /// returns true if converter is updated
        /// </summary>
        public bool UpdateAxisConverters(Size graphSize,
            Func<double, double, double, IGraphViewConverter> CreateXConv,
            Func<double, double, double, IGraphViewConverter> CreateYConv,
            ref IGraphViewConverter XConverter,
            ref IGraphViewConverter YConverter)
        {
            // A collapsed or not yet laid out view, with zero width or height, yields no
            // converters and leaves both refs untouched.
            if(graphSize.Width <= 0 || graphSize.Height <= 0)
            {
                return false;
            }
            // Equal bounds pass; only inverted ranges such as XMin 30 with XMax 0 are rejected.
            if (XMin > XMax || YMin > YMax)
            {
                return false;
            }
            IGraphViewConverter localxConverter = CreateXConv(graphSize.Width, XMin, XMax);
            IGraphViewConverter localyConverter = CreateYConv(graphSize.Height, YMin, YMax);
            // Example: a width of 300 with XMin 0 and XMax 30 builds a new X converter; if both
            // new converters nearly equal the old ones, nothing is assigned and false is returned.
            if (!XConverter.NearlyEquals(localxConverter) ||
                !YConverter.NearlyEquals(localyConverter))
            {
                //update
                XConverter = localxConverter;
                YConverter = localyConverter;
                return true;
            }
            return false;
        }
    }
}
