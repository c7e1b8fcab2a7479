/*
 * Holds one ear's selected historical curves and the single highlighted curve, with no logic of
 * its own.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {

 public class HistoricalSelectionOneEar {

  public Ear Ear {
   get;
   set;
  }

  public IEnumerable<HistoricalCurveId> SelectedCurves {
   get;
   set;
  }

  public HistoricalCurveId HighlightedCurve {
   get;
   set;
  }
 }
}
