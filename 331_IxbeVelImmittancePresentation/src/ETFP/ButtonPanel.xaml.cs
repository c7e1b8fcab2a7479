/*
 * Code-behind for a WPF control whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.MeasureControls;


namespace IxbeVel.Immittance.Presentation.ETFP
{
    [ExcludeFromCodeCoverage]
    public partial class ButtonPanel
    {
        public ButtonPanel()
        {
            InitializeComponent();
        }
    }
}
