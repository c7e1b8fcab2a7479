/*
 * Ear panel measure control whose only behaviour is loading its markup-defined layout in the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    [ExcludeFromCodeCoverage]
    public partial class DragonflyEarPanel : MeasureControl.MeasureControl
    {
        public DragonflyEarPanel()
        {
            InitializeComponent();
        }
    }
}
