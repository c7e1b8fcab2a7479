/*
 * Code-behind for the left probe depth graph view, a MeasureControl whose constructor only calls
 * InitializeComponent to build the elements declared in its XAML markup.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;
using System.Windows.Controls;
using System.Windows;
using NorsaVel.MeasureControls;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    /// <summary>
    /// Interaction logic for ProbeDepthGraphLeft.xaml
    /// </summary>
    public partial class ProbeDepthGraphLeft : MeasureControl
    {
        public ProbeDepthGraphLeft()
        {
            InitializeComponent();
        }
    }
}
