/*
 * Code-behind for the RTF text element view, whose constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{
    /// <summary>
    /// Interaction logic for RtfTextElementView.xaml
    /// </summary>
    public partial class RtfTextElementView : UserControl
    {
        public RtfTextElementView()
        {
            InitializeComponent();
        }
    }
}
