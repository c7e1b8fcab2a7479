/*
 * Keeps at most one overlay per frequency key. Update replaces any existing entry, and the
 * SortedDictionary makes GetOverlays return overlays ordered by ascending frequency.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.Interface.Tymp
{
  public sealed class TympNormDto
  {
    private readonly SortedDictionary<int, TympNormDataOverlay> _overlays = new SortedDictionary<int, TympNormDataOverlay>();
    /// <summary>
    /// Builds a new dictionary but shares the overlay objects themselves, and a null argument
    /// throws.
    /// </summary>
    public TympNormDto(TympNormDto other)
    {
      foreach (int otherKey in other._overlays.Keys)
      {
        Update(otherKey, other._overlays[otherKey]);
      }
    }

    public TympNormDto()
    {

    }

    public void Update(int frequency, TympNormDataOverlay overlay)
    {
      _overlays[frequency] = overlay;
    }

    public TympNormDataOverlay[] GetOverlays()
    {
      return _overlays.Values.ToArray();
    }
  }

}
