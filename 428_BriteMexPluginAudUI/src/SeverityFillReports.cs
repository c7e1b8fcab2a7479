/*
 * A small rectangle from a tone point's frequency to the given frequency, spanning two units
 * either side of the point's level with each edge rounded up: level 40.5 gives 39 to 43.
 */
using System;
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityFillReports : FillPolygonShape
  {
    internal SeverityFillReports(IVsmTonePoint tonePoint, int frequency)
    {
      float level1 = (float)Math.Ceiling(tonePoint.Level - 2d);
      float level2 = (float)Math.Ceiling(tonePoint.Level + 2d);

      Points.Add(new PointF(tonePoint.Frequency, level1));
      Points.Add(new PointF(frequency, level1));
      Points.Add(new PointF(frequency, level2));
      Points.Add(new PointF(tonePoint.Frequency, level2));
    }
  }
}
