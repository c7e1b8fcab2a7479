/*
 * View model for a drawn symbol that holds its type, line thickness and fill brush in
 * ViewModelBase's GetValue/SetValue property store. The constructor sets all three, and the public
 * setters let them change afterwards; SymbolTemplateSelector reads SymbolType to pick a template.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using System.Windows.Media;

namespace IxbeVel.Audiometry.TinnitusPresentation.TinnitusSymbols
{
    public class XamlSymbolViewModel:ViewModelBase
    {
        public double Thickness
        {
            get { return GetValue<double>(nameof(Thickness)); }
            set { SetValue(nameof(Thickness), value); }
        }

        public SolidColorBrush FillColor
        {
            get { return GetValue<SolidColorBrush>(nameof(FillColor)); }
            set { SetValue(nameof(FillColor), value); }
        }

        public TinnitusSymbolType SymbolType
        {
            get { return GetValue<TinnitusSymbolType>(nameof(SymbolType)); }
            set { SetValue(nameof(SymbolType), value); }
        }


        public XamlSymbolViewModel(TinnitusSymbolType symbolType, double thickness, SolidColorBrush colorBrush)
        {
            SymbolType = symbolType;
            Thickness = thickness;
            FillColor = colorBrush;
        }
    }
}
