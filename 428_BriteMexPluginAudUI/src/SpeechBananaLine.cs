/*
 * Outline through a curve's points, closed by repeating the first point at the end; an empty curve
 * leaves the line without points.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SpeechBananaLine : PolyLineShape
  {
    internal SpeechBananaLine(IToneAudiogramCurve curve, Color color, ShapeCollection shapeLayer) : base(color,shapeLayer)
    {
      if (curve.Count > 0)
      {
        for (int i = 0; i < curve.Count; i++)
          Points.Add(new PointF(curve[i].Frequency, curve[i].Level));
        Points.Add(new PointF(curve[0].Frequency, curve[0].Level));
      }
      UpdateShapes();
    }
  }
}
