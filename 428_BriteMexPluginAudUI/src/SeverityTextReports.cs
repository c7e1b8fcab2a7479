/*
 * Report label built the same way as the severity label: the band's SymbolDefinition at its
 * frequency and level, vertically centred, with the given alignment, font and colour.
 */
using System.Drawing;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityTextReports : TextShape
  {
    internal SeverityTextReports(ISeverityBand severityBand, Color color, StringAlignment alignment, Font font)
    {
      this.Alignment = alignment;
      this.LineAlignment = StringAlignment.Center;
      this.Point = new Point( severityBand.Frequency, severityBand.Level);
      this.Text = severityBand.SymbolDefinition;
      this.Font = font;
      this.ForeColor = color;
    }
  }
}
