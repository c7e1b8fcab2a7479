/*
 * Code-behind for a MeasureControl-derived control; its constructor only calls InitializeComponent
 * to load the markup-defined content and adds no logic.
 */
using System.Windows.Markup;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    public partial class ManualEntryTestOptionsStandardTestControl : BriteMex.MeasureControl.MeasureControl
    {
        public ManualEntryTestOptionsStandardTestControl()
        {
            InitializeComponent();
        }
    }
}
