/*
 * Bindable values for a target symbol: fill and text brushes, an identifier and two sizes, each
 * stored through ViewModelBase GetValue/SetValue. The constructor sets all five values and derives
 * TextSize as half of SymbolSize, so a symbol size of 12 gives text size 6. Setting SymbolSize
 * later does not recompute TextSize.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph
{
    using System.Windows.Media;
    using NorsaVel.WpfMvvm;

    public class TargetSymbolViewModel : ViewModelBase
    {
        public Brush FillColor
        {
            get { return this.GetValue<Brush>(); }
            set { this.SetValue(value); }
        }

        public string SymbolId
        {
            get { return this.GetValue<string>(); }
            set { this.SetValue(value); }
        }

        public Brush TextColor
        {
            get { return this.GetValue<Brush>(); }
            set { this.SetValue(value); }
        }

        public double SymbolSize
        {
            get { return this.GetValue<double>(); }
            set { this.SetValue(value); }
        }

        public double TextSize
        {
            get { return this.GetValue<double>(); }
            set { this.SetValue(value); }
        }

        public TargetSymbolViewModel(string symbolId, Brush fillColor, Brush textColor, double symbolSize)
        {
            this.SymbolId = symbolId;
            this.FillColor = fillColor;
            this.TextColor = textColor;
            this.SymbolSize = symbolSize;
            this.TextSize = symbolSize / 2;
        }       
    }
}
