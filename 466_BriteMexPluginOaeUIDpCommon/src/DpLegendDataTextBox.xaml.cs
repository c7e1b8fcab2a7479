/*
 * Code-behind for a legend data text box that derives from MeasureControl; the constructor only
 * loads the XAML-defined layout through InitializeComponent, and the class adds no behavior of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Oae.UI.UiCommon;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for DpLegendDataTextBox.xaml
    /// </summary>
    public partial class DpLegendDataTextBox : BriteMex.MeasureControl.MeasureControl
    {

        public DpLegendDataTextBox()
        {
            InitializeComponent();
        }

    }
}
