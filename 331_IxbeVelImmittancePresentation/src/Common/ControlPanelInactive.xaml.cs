/*
 * Code-behind for a MeasureControl whose constructor only loads its XAML-defined content by
 * calling InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.MeasureControls;


namespace IxbeVel.Immittance.Presentation.Common
{
  [ExcludeFromCodeCoverage]//System.Windows, class never instantiated in this assembly
  public partial class ControlPanelInactive : MeasureControl
  {
    public ControlPanelInactive()
    {
      InitializeComponent();
    }
  }
}
