using System.Windows.Media;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// The bar beside a tympanogram that shows the ear canal volume (ECV) of one ear on the
    /// graph's admittance scale, in the ear's colour.
    /// </summary>
    public class ECVBarGraphVM : XYGraphVMBase
    {
        public ECVBarGraphVM() : base("ECVBarGraphVM")
        {
        }

        /// <summary>
        /// A copy with the same range, ticks, value, colour and visibility, for a graph of its own.
        /// </summary>
        public ECVBarGraphVM(ECVBarGraphVM other) : this()
        {
            XMin = other.XMin;
            XMax = other.XMax;
            YMin = other.YMin;
            YMax = other.YMax;
            YAxisTicks = other.YAxisTicks;
            ECVValue = other.ECVValue;
            BarBrush = other.BarBrush;
            IsVisible = other.IsVisible;
        }

        /// <summary> The ear canal volume the bar shows. </summary>
        public double ECVValue { get { return GetValue<double>("ECVValue"); } set { SetValue("ECVValue", value); } }

        /// <summary> The bar's colour, the ear's colour. </summary>
        public Brush BarBrush { get { return GetValue<Brush>("BarBrush"); } set { SetValue("BarBrush", value); } }

        public bool IsVisible { get { return GetValue<bool>("IsVisible"); } set { SetValue("IsVisible", value); } }

        /// <summary> YAxisTicks </summary>
        public DoubleCollection YAxisTicks { get { return GetValue<DoubleCollection>("YAxisTicks"); } set { SetValue("YAxisTicks", value); } }
    }
}
