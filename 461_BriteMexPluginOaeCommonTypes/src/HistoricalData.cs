/*
 * Nests the state of a history view. HistoricalData groups per-ear entries for one OaeDataType,
 * and each HistoricalDataOneEar holds the selected curve and a list of HistoricalAction entries.
 * Each action holds a summary, an expanded flag and its HistoricalCurve list. These classes only
 * hold properties and carry no serialization attributes.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.Common.Types {
  // OaeDataType: second copy (older names None/Soae/Teoae/Dpoae/IoOae); the one built is in PluginCommonTypes.cs

  public class HistoricalData {
    public HistoricalData() {
    }

    /// <summary>
    /// Keeps the caller's list reference without copying it, so later changes to that list show up
    /// here. A null argument replaces the empty default list.
    /// </summary>
    public HistoricalData(OaeDataType oaeDataType, List<HistoricalDataOneEar> historicalDataOneEar) {
      this.oaeDataType = oaeDataType;
      this.historicalDataOneEar = historicalDataOneEar;
    }
    private List<HistoricalDataOneEar> historicalDataOneEar = new List<HistoricalDataOneEar>();
    private OaeDataType oaeDataType;

    public List<HistoricalDataOneEar> HistoricalDataOneEar {
      get { return historicalDataOneEar; }
      set { historicalDataOneEar = value; }
    }

    public OaeDataType OaeDataType {
      get { return oaeDataType; }
      set { oaeDataType = value; }
    }
  }

  public class HistoricalDataOneEar {
    public HistoricalDataOneEar() {
    }

    /// <summary>
    /// Unlike HistoricalData, the parameterless constructor leaves historicalActions null.
    /// HistoricalActions must therefore be assigned before items are added to it.
    /// </summary>
    public HistoricalDataOneEar(Ear ear, HistoricalCurveId selectedCurve, List<HistoricalAction> actions) {
      selectedEar = ear;
      this.selectedCurve = selectedCurve;
      historicalActions = actions;
    }
    Ear selectedEar;
    HistoricalCurveId selectedCurve;
    List<HistoricalAction> historicalActions;


    public Ear SelectedEar {
      get { return selectedEar; }
      set { selectedEar = value; }
    }

    public HistoricalCurveId SelectedCurve {
      get { return selectedCurve; }
      set { selectedCurve = value; }
    }

    public List<HistoricalAction> HistoricalActions {
      get { return historicalActions; }
      set { historicalActions = value; }
    }
  }

  public class HistoricalAction {
    public HistoricalAction() {
    }

    public HistoricalAction(DataEntitySummary dataEntitySummary, List<HistoricalCurve> historicalCurves, bool isExpanded) {
      this.summary = dataEntitySummary;
      this.historicalCurves = historicalCurves;
      this.isExpanded = isExpanded;
    }

    private DataEntitySummary summary;
    private bool isExpanded;
    /// <summary>
    /// This list starts null unless it is passed to the constructor or set through
    /// HistoricalCurves.
    /// </summary>
    private List<HistoricalCurve> historicalCurves;

    public DataEntitySummary Summary {
      get { return summary; }
      set { summary = value; }
    }

    public bool IsExpanded {
      get { return isExpanded; }
      set { isExpanded = value; }
    }

    public List<HistoricalCurve> HistoricalCurves {
      get { return historicalCurves; }
      set { historicalCurves = value; }
    }
  }
}
