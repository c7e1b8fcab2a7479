/*
 * Places one report label per band using a fixed font of size 11; it has no Resize, so report text
 * keeps its size whatever the graph width.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityTextsReports : ShapeCollection<SeverityTextReports>
  {
    internal SeverityTextsReports(ISeverityBands severityBands, Color color, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      Font font = new Font("Microsoft Sans Serif", 11);
      for (int i = 0; i < severityBands.Count; i++)
        Add(new SeverityTextReports(severityBands[i], color, StringAlignment.Near, font));
      UpdateShapes();
    }

  }
}
