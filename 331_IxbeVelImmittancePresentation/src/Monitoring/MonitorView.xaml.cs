/*
 * Code-behind for the monitoring view; as a MeasureControl it only builds its XAML-defined
 * controls and adds no behaviour of its own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Monitoring
{
    ///<summary>
    ///  Interaction logic for MonitorView.xaml
    ///</summary>
    [ExcludeFromCodeCoverage]
    public partial class MonitorView : MeasureControl
    {
        #region Constructor

        public MonitorView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
