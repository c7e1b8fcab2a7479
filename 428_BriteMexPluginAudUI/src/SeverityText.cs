/*
 * A text label that shows a band's SymbolDefinition at the band's frequency and level, vertically
 * centred on that point, with the given horizontal alignment, font and colour.
 */
using System.Drawing;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityText : TextShape
  {
    internal SeverityText(ISeverityBand severityBand, Color color, StringAlignment alignment, Font font)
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
