/*
 * Filled polygon through a curve's points, with the first point repeated at the end to close it;
 * an empty curve gives no points.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SpeechBananaFill : FillPolygonShape
  {
    internal SpeechBananaFill(IToneAudiogramCurve curve, Color color, ShapeCollection shapeLayer): base(color,shapeLayer)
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
