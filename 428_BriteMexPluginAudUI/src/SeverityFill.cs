/*
 * Fills one severity band as a polygon that runs along the band's lower boundary and back along
 * its upper boundary.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityFill : FillPolygonShape
  {
    internal SeverityFill(ISeverityBand severityBand) : base(severityBand.Color, null)
    {
      for (int i = 0; i < severityBand.LowerBoundaryCurve.Count; i++)
        Points.Add(new PointF(severityBand.LowerBoundaryCurve[i].Frequency, severityBand.LowerBoundaryCurve[i].Level));

      // The upper boundary is walked in reverse so the outline doesn't cross itself: L0,L1,L2 and
      // U0,U1,U2 give L0,L1,L2,U2,U1,U0.
      for (int i = severityBand.UpperBoundaryCurve.Count-1; i >= 0; i--)
        Points.Add(new PointF(severityBand.UpperBoundaryCurve[i].Frequency, severityBand.UpperBoundaryCurve[i].Level));
    }
  }
}
