/*
 * Window code-behind whose constructor only loads the markup-defined content through
 * InitializeComponent, adding no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Screendump
{
    /// <summary>
    /// Interaction logic for ScreendumpWindow.xaml
    /// </summary>
    public partial class ScreendumpWindow : MeasureWindow
    {
        public ScreendumpWindow()
        {
            InitializeComponent();
        }
    }
}
