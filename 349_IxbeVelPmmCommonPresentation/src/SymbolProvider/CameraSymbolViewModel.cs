/*
 * Holds the fill brush for a camera symbol's view: the brush comes from the constructor and is
 * kept in the base class's value storage through GetValue and SetValue.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Pmm.CommonPresentation.SymbolProvider
{
    [RegisterResource("SymbolProvider" + @"\CameraSymbolView.xaml")]
    [ExcludeFromCodeCoverage]
    public class CameraSymbolViewModel : ViewModelBase
    {
        public SolidColorBrush FillColor
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public CameraSymbolViewModel(SolidColorBrush color)
        {
            FillColor = color;
        }
    }
}
