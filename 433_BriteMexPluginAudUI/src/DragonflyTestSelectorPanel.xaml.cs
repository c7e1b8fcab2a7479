/*
 * Test selector measure control whose constructor only loads its markup-defined layout.
 */
using System.Windows;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class DragonflyTestSelectorPanel : MeasureControl.MeasureControl
    {
        public DragonflyTestSelectorPanel()
        {
            InitializeComponent();
        }
    }
}
