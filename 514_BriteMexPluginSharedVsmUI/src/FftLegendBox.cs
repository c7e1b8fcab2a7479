/*
 * Declares handler delegate types for FFT legend text changes and recorded-curve selection
 * changes.
 */
using System.Windows.Forms;
using BriteMex.Utility;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
  public delegate void FftLegendTextChangedEventHandler(object sender, FftLegendTextChangedEventArgs e);
  public delegate void RecordedCurveSelectedEventHandler(object sender, RecordedCurveSelectedEventArgs e);
}
