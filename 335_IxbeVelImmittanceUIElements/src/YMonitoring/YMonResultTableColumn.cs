/*
 * Code-behind for a result column control; the constructor only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements.YMonitoring
{
   [ExcludeFromCodeCoverage]
   public partial class YMonResultTableColumn : MeasureControl
   {
      public YMonResultTableColumn()
      {
         InitializeComponent();
      }
   }
}
