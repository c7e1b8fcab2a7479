/*
 * A WPF panel whose only behavior is loading its XAML-declared layout on construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// DragonflySignalSelectionPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class DragonflySignalSelectionPanel : MeasureControl.MeasureControl
    {
        public DragonflySignalSelectionPanel()
        {
            // Builds the controls declared in the XAML; skipping it leaves the panel empty.
            InitializeComponent();
        }
    }
}
