/*
 * Read-only view of a tympanogram norm overlay: polygon points, median points and a title.
 */
using System.Collections.Generic;
using System.Windows;

namespace IxbeVel.Immittance.Interface.Tymp
{
  public interface ITympNormDataOverlay
  {
    IEnumerable<Point> NormPolygonPoints { get; }
    IEnumerable<Point> MedianPoints { get; }
    string Title { get; }
  }
}
