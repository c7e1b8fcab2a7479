/*
 * Code-behind for a measure control whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class StimStripes : BriteMex.MeasureControl.MeasureControl
    {
        public StimStripes()
        {
            InitializeComponent();
        }
    }
}
