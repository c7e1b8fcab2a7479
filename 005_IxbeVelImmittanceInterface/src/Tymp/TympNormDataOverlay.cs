/*
 * Serializable tympanogram norm overlay whose settable lists back the read-only
 * ITympNormDataOverlay view. Two factory methods build fixed norms from point literals.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace IxbeVel.Immittance.Interface.Tymp
{
  [Serializable]
  public class TympNormDataOverlay : ITympNormDataOverlay
  {
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor, and the lists and title stay null
    /// until they are set.
    /// </summary>
    public TympNormDataOverlay()
    {
    }

    public TympNormDataOverlay(
      List<Point> normPolygon,
      List<Point> median,
      string title)
    {
      NormPolygon = normPolygon;
      Median = median;
      Title = title;
    }

    public List<Point> NormPolygon { get; set; }
    public List<Point> Median { get; set; }
    public string Title { get; set; }
    
    /// <summary>
    /// XmlIgnore keeps these views out of XML, so only the List properties are serialized. The
    /// views return those same list objects.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public IEnumerable<Point> NormPolygonPoints => NormPolygon;
    [System.Xml.Serialization.XmlIgnore]
    public IEnumerable<Point> MedianPoints => Median;

    /// <summary>
    /// Builds a rectangle spanning X from -100 to 50 and Y from 0.28 to 1.49. Median and title are
    /// null, so MedianPoints yields null for this overlay.
    /// </summary>
    public static TympNormDataOverlay GetJergerData()
    {
      // Jerger YTM norm
      var normPolygon = new List<Point>
      {
        new Point(-100, 0.28),
        new Point(-100, 1.49),
        new Point(50, 1.49),
        new Point(50, 0.28),
      };

      return new TympNormDataOverlay(normPolygon, null, null);
    }

    /// <summary>
    /// The norm outline is closed, because its first and last points are both (-400, 0). The median
    /// is an open three-point line, and the title is null.
    /// </summary>
    public static TympNormDataOverlay GetMargolisData()
    {
      // A: 450–650 Hz (Paradise et al. 1987; Margolis et al. 1987; Wiley et al. 1987; Gunderson et al. 1988; Wiley 1990)
      var aTymp = new List<Point>
      {
        // the norm
        new Point(-400, 0.0),
        new Point(0, 4.3),
        new Point(200, 0.8),
        new Point(200, 0.5),
        new Point(0, 0.6),
        new Point(-400, 0.0),
      };

      var aTympMedian = new List<Point>
      {
        //the mean
        new Point(-400,0),
        new Point(0,1.7),
        new Point(200, 0.6)
      };
      return new TympNormDataOverlay(aTymp, aTympMedian, null);
    }
  }
}
