/*
 * Turns every lower-boundary point of every band into a black bar. Even-indexed points run from
 * their own frequency to 230 and odd-indexed points to 7000, so successive points alternate sides.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityFillsReports : ShapeCollection<SeverityFillReports>
  {
    internal SeverityFillsReports(ISeverityBands severityBands, ShapeCollection shapeLayer)
      : base(shapeLayer)
    {
      for (int i = 0; i < severityBands.Count; i++)
      {
        for (int j = 0; j < severityBands[i].LowerBoundaryCurve.Count; j++)
        {
          SeverityFillReports sf;
          if (j % 2 == 0)
            sf = new SeverityFillReports(severityBands[i].LowerBoundaryCurve[j], 230);
          else
            sf = new SeverityFillReports(severityBands[i].LowerBoundaryCurve[j], 7000);

          sf.Color = Color.Black;
          Add(sf);
        }
      }

      UpdateShapes();
    }
  }
}
