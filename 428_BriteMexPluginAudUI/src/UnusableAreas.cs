/*
 * Holds two unusable areas, both spanning freqMin to freqMax: one between the HTL curve and the
 * htlMin edge, and one between the UCL curve and the uclMax edge.
 */
using System.Drawing;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;
  class UnusableAreas : ShapeCollection<UnusableArea>
  {
    internal UnusableAreas(IToneAudiogram htlAudiogram, float htlMin, IToneAudiogram uclAudiogram, float uclMax, float freqMin, float freqMax, Color color, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      Add(new UnusableArea(htlAudiogram, color, htlMin, freqMin, freqMax));
      Add(new UnusableArea(uclAudiogram, color, uclMax, freqMin, freqMax));
      show = false;
  }
  }
}
