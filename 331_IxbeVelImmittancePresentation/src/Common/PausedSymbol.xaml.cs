/*
 * Code-behind for a Viewbox that only loads its XAML-defined content when it is constructed.
 */
using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation.Common
{
  public partial class PausedSymbol : Viewbox
  {
    public PausedSymbol()
    {
      InitializeComponent();
    }
  }
}
