using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// ViewModel for Text for XAML based symbols
    /// </summary>
    public class XamlSymbolViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        public object Data
        {
            // Values are held in the ViewModelBase store, so any set goes through SetValue, which
            // is how a bound view can be told of the change.
            get { return GetValue<object>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets the TextColor
        /// </summary>
        public Brush TextColor
        {
            get { return GetValue<Brush>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets the Size
        /// </summary>
        public double Size
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlSymbolViewModel"/> class.
        /// </summary>
        public XamlSymbolViewModel(object data, Brush color, double size)
        {
            // The constructor writes through the property setters, so the initial values use the
            // same store as later changes.
            Data = data;
            TextColor = color;
            Size = size;
        }
    }
}
