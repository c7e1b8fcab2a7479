/*
 * Holds what one drawn response symbol needs: its brush, its response type and a border thickness
 * derived from the masked flag. TemplateSelector uses the response type to choose the template.
 * Values are copied once from PediatricResponseSymbolData in the constructor.
 */
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    [RegisterResourceAttribute(@"Symbols\Resources.xaml")]
    public class PediatricSymbolViewModel : ViewModelBase
    {
        public SolidColorBrush SymbolBrush
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public PediatricResponseType SymbolType
        {
            get { return GetValue<PediatricResponseType>(); }
            set { SetValue(value); }
        }

        public double MaskedBorderThickness
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public PediatricSymbolViewModel(PediatricResponseSymbolData pediatricResponseSymbolData)
        {
            SymbolBrush = pediatricResponseSymbolData.SymbolBrush;
            // Masked symbols get a thickness of 0.8, all others 0.
            MaskedBorderThickness = pediatricResponseSymbolData.IsMasked ? 0.8 : 0.0;
            SymbolType = pediatricResponseSymbolData.SymbolType;
        }
    }
}
