/*
 * Builds a print-ready copy of a DpIo graph for one ear from a set of measurement actions and the
 * current view options. A host sets Data, calls SetAttributes for the binaural flag and graph
 * location, may supply view options through the IViewOptions and IViewOptionEx properties, and
 * then calls InitializeControl with the page size. PrintView returns null until InitializeControl
 * has run. SetupGraph chooses the ear, pulls that ear's curve map, and copies colours, visibility,
 * overlay and axis settings onto a new inner graph. It then adds a norm area and lays the graph
 * out at the requested size. The norm area comes from static helpers that turn the selected norm
 * data into an outline at the one test frequency shared by the visible curves. Curve visibility
 * and norm data are held in static fields, so every instance sees the values written by the most
 * recent SetupGraph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.UI.DpIo;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.UI.DpCommon;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class DpIoGraph : System.Windows.Controls.Control, IGraphWpf, IGraphBase, IViewOptions, IViewOptionEx, IDisposable
    {

        private IEnumerable<IAction> data;
        /// <summary>
        /// Curve map of the chosen ear, keyed by curve index. It is null when no matching action or
        /// data exists; the graph is then drawn without curves and GetNormArea returns null.
        /// </summary>
        private Dictionary<int, DpCurve> dpIoData;
        private  BriteMex.Plugin.Oae.Common.Types.Ear graphLocation;
        private bool binaural;
        /// <summary>
        /// Inner graph that every SetupGraph call builds anew and that PrintView hands out; it is
        /// null until InitializeControl runs.
        /// </summary>
        private BriteMex.Plugin.Oae.UI.DpIo.DpIoGraph graph;
        private Size graphSize;
        /// <summary>
        /// Number of colour entries copied from OaeViewOptions.CurveColors, at indexes 0 to 5, so
        /// that list needs at least six entries.
        /// </summary>
        const int numberOfCurves = 6;
        private IConfigurationBase serverConnection;
        /// <summary>
        /// Static and so shared by all instances. SetupGraph overwrites it with the chosen ear's
        /// visibility array, and GetFrequencyTheCurveIsMeasuredWith reads it by curve key, so every
        /// key in the curve map must be a valid index into it.
        /// </summary>
        private static bool[] curveVisibility;
        /// <summary>
        /// Shared across instances. SetupGraph replaces it with the selected norm set and
        /// passes it to GetNormArea.
        /// </summary>
        private static BriteMex.Plugin.Oae.Common.Types.NormativeData normData = new Common.Types.NormativeData();
        /// <summary>
        /// Its single entry matches the single-element array returned by IViewOptionEx.ViewOptions.
        /// </summary>
        private string[] optionTypes = new string[1] { "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter" };

        public static bool[] CurveVisibility
        {
            get => curveVisibility;
            set => curveVisibility = value;
        }

        /// <summary>
        /// Returns the curve map of the first action with the measured data type that matches the
        /// ear: DPIOOAE_L for left and DPIOOAE_R for right. It returns null when no such
        /// action exists or when that action holds no data.
        /// </summary>
        private Dictionary<int, DpCurve> GetMeasurementData(BriteMex.Plugin.Oae.Common.Types.Ear ear)
        {
            foreach (IAction measurementData in Data)
            {
                var id = measurementData.ActionData.ActionId;
                switch (id.DataType)
                {
                    case NorsaVel.NoahDataTypeCodes.DataType.DPIOOAE_L:
                        if (ear == Ear.Left)
                        {
                            // A PluginMeasurementData is unwrapped to its Cloneable payload, and
                            // any other measurement data is used as it is. The cast below throws
                            // if the payload is not a CurveContainer<DpCurve>.
                            ICloneable data = (measurementData.MeasurementData as PluginMeasurementData)?.Cloneable ?? measurementData.MeasurementData;
                            if (data != null)
                            {
                                return ((BriteMex.Plugin.Oae.Common.Types.CurveContainer<DpCurve>)data).AllData;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        // An action for the other ear is skipped and the scan goes on to the next
                        // action.
                        break;
                    case NorsaVel.NoahDataTypeCodes.DataType.DPIOOAE_R:
                        if (ear == Ear.Right)
                        {
                            ICloneable data = (measurementData.MeasurementData as PluginMeasurementData)?.Cloneable ?? measurementData.MeasurementData;
                            if (data != null)
                                return ((BriteMex.Plugin.Oae.Common.Types.CurveContainer<DpCurve>)data).AllData;
                            else
                                return null;
                        }
                        break;
                }
            }
            return null;
        }

        private void SetupGraph()
        {
            // Maps the slot given by SetAttributes to the ear that is actually drawn.
            Ear finalEarPlacement;

            // For a binaural print with the RightLeft layout the slots swap: the left slot shows
            // the right ear and the right slot shows the left ear. A monaural print always shows
            // graphLocation.
            if (graphLocation == Ear.Left && binaural)
            {
                if (OaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                    finalEarPlacement = Ear.Right;
                else
                    finalEarPlacement = Ear.Left;
            }
            else if (graphLocation == Ear.Right && binaural)
            {
                if (OaeViewOptions.DualGraphView == DualGraphView.RightLeft)
                    finalEarPlacement = Ear.Left;
                else
                    finalEarPlacement = Ear.Right;
            }
            else
                finalEarPlacement = graphLocation;
            dpIoData = GetMeasurementData(finalEarPlacement);
            Dictionary<int, BriteMex.Utility.SerializableColor> curveColors = new Dictionary<int, SerializableColor>();
            for (int i = 0; i < numberOfCurves; i++)
            {
                curveColors.Add(i, OaeViewOptions.CurveColors[i]);
            }
            // A new inner graph replaces any earlier one, so a second InitializeControl call
            // rebuilds it with the current data and options.
            graph = new BriteMex.Plugin.Oae.UI.DpIo.DpIoGraph();
            graph.Initialize(finalEarPlacement, curveColors);
            graph.PrepareForPrinting();
            graph.PresentedDp = OaeViewOptions.PresentedDPs;
            graph.SymbolPresentation = OaeViewOptions.DpSymbolPresentation;
            graph.SymbolSize = 7;
            // Without data the graph still gets its scales and overlays, but no curves are loaded.
            if (dpIoData != null)
            {
                graph.UpdateGraph(dpIoData);
            }
            // Visibility is taken per ear from DpIoViewOptions and stored in the static field
            // before GetNormArea runs, because the frequency search reads that field.
            if (finalEarPlacement == Ear.Left)
            {
                curveVisibility = DpIoViewOptions.CurveVisibilityLeft;
            }
            else
            {
                curveVisibility = DpIoViewOptions.CurveVisibilityRight;
            }

            graph.SetCurveVisibility(curveVisibility);
            graph.NormativeDataOverlayVisible = DpIoViewOptions.DpIoOverlaySelection.NormativeData;
            graph.NoiseFloorOverlayVisible = DpIoViewOptions.DpIoOverlaySelection.NoiseFloor;
            graph.InternalNoiseOverlayVisible = DpIoViewOptions.DpIoOverlaySelection.InternalNoiseLevel;
            graph.OneStandardDeviationOverlayVisible = DpIoViewOptions.DpIoOverlaySelection.OneStandardDeviation;
            graph.TwoStandardDeviationOverlayVisible = DpIoViewOptions.DpIoOverlaySelection.TwoStandardDeviation;
            graph.XMax = DpIoViewOptions.InputScaleMaximum;
            graph.XMin = DpIoViewOptions.InputScaleMinimum;
            graph.YMax = DpIoViewOptions.DpOutputScaleMaximum;
            graph.YMin = DpIoViewOptions.DpOutputScaleMinimum;
            // When the options hold no configuration, one KernelConfigurationClient is created per
            // instance, reused on later calls and disposed in Dispose. This happens before
            // AvailableNormaData is read.
            if (DpIoViewOptions.GetConfiguration() == null)
            {
                if (serverConnection == null)
                {
                    serverConnection = new KernelConfigurationClient(this.GetType());
                }
                DpIoViewOptions.SetConfiguration(serverConnection);
            }
            // With no norm sets available, normData keeps its earlier value and no norm area is
            // sent to the graph.
            if(DpIoViewOptions.AvailableNormaData.Count > 0)
            {
                // If no entry matches the selected norm name, Find returns null and normData
                // becomes null, so no norm area is drawn.
                normData = DpIoViewOptions.AvailableNormaData.Find(a => a.Item1 == DpIoViewOptions.NormData)?.Item2;
                var normArea = GetNormArea(finalEarPlacement, dpIoData, curveVisibility, normData);
                graph.UpdateNormArea(normArea);
            }
            // The inner graph has no parent layout here, so Measure and Arrange at graphSize give
            // it its size before RefreshForPrinting renders it.
            graph.Measure(graphSize);
            graph.Arrange(new Rect(graphSize));
            graph.RefreshForPrinting();
        }

        public static BriteMex.Plugin.Oae.Common.Types.NormativeData NormData
        {
            get => normData;
            set => normData = value;
        }

        /// <summary>
        /// Returns the one test frequency shared by all visible curves that have points, or -1 if
        /// they disagree. With freq = -1, each qualifying curve proposes its own test frequency;
        /// with a given freq, that value must match every such curve. Visible curves at 2000 and
        /// 2000 give 2000. Curves at 2000 and 4000 give -1, and the result stays -1 for later
        /// curves because the mismatching frequency remains in the list. If no curve qualifies,
        /// freq is returned unchanged.
        /// </summary>
        private static int GetFrequencyTheCurveIsMeasuredWith(Ear ear,
                                                              Dictionary<int, DpCurve> dpGrams, int freq)
        {
            int frequency = freq;
            List<int> frequenciesTestedWith = new List<int>();
            foreach (var keyAndValue in dpGrams)
            {
                if (keyAndValue.Value != null && keyAndValue.Value.DpPoints.Count > 0)
                {
                    // Visibility is read from the static field, not from the array passed to
                    // GetNormArea.
                    if (curveVisibility[keyAndValue.Key])
                    {
                        frequenciesTestedWith.Add((int)((DpIoMeasurementSetup)dpGrams[keyAndValue.Key].MeasurementSetup).TestFrequency);
                        frequency = freq ==  -1 ? (int)((DpIoMeasurementSetup)dpGrams[keyAndValue.Key].MeasurementSetup).TestFrequency : freq;
                        foreach (int f in frequenciesTestedWith)
                        {
                            if (f != frequency)
                            {
                                frequency = -1;
                                break;
                            }
                        }
                    }
                }
            }
            return frequency;
        }

        /// <summary>
        /// Groups norm points by frequency into ioNormArea. Only areas whose Level1 equals Level2
        /// are used, and each of their points adds a (Level1, point level) pair to the entry for
        /// its frequency, creating the entry the first time that frequency appears. Pairs keep the
        /// order in which the areas are listed. For example, two areas at level 50 with points
        /// (2000, 10) and (2000, 4) give one 2000 entry holding (50, 10) then (50, 4).
        /// </summary>
        private static void ConvertNormAreaToIoNormArea(List<IoNormAreaCache> ioNormArea,
                                                        List<NormArea> normArea)
        {
            foreach (var normAreaPt in normArea)
            {
                if (normAreaPt.Level1 == normAreaPt.Level2)
                {
                    foreach (var pts in normAreaPt.Points)
                    {
                        if (!ioNormArea.Exists(a => a.Freq.Equals(pts.Freq)))
                        {
                            ioNormArea.Add(new IoNormAreaCache(pts.Freq, new LevelPoint[] { new LevelPoint(normAreaPt.Level1, pts.Level) }));
                        }
                        else
                        {
                            // Points is an array, so it is copied into a list, the new pair is
                            // appended, and a new array is stored on the same entry.
                            var oldLevelPoints = ioNormArea.Find(a => a.Freq.Equals(pts.Freq)).Points;
                            List<LevelPoint> newLevelPoints = new List<LevelPoint>();
                            foreach (var oldPt in oldLevelPoints)
                            {
                                newLevelPoints.Add(new LevelPoint(oldPt.Level, oldPt.OutValue));
                            }
                            newLevelPoints.Add(new LevelPoint(normAreaPt.Level1, pts.Level));
                            ioNormArea.Find(a => a.Freq.Equals(pts.Freq)).Points = newLevelPoints.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the entry for freq and deals its pairs out alternately: even positions go to
        /// maxValues and odd positions to minValues. The norm data must therefore list the upper
        /// value before the lower one for each level. Returns false, leaving both lists empty, when
        /// the cache is empty or no entry matches.
        /// </summary>
        private static bool SplitTheUpperAndLowerValuesForEachLevel(List<IoNormAreaCache> ioNormArea, int freq, List<LevelPoint> minValues, List<LevelPoint> maxValues)
        {
            if (ioNormArea.Count > 0)
            {
                var tmpIONormArea = ioNormArea.Find(data => data.Freq.Equals(freq));
                if (tmpIONormArea != null)
                {
                    var levelPoints = tmpIONormArea.Points;
                    for (int i = 0; i < levelPoints.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            maxValues.Add(new LevelPoint(levelPoints[i].Level, levelPoints[i].OutValue));
                        }
                        else
                        {
                            minValues.Add(new LevelPoint(levelPoints[i].Level, levelPoints[i].OutValue));
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a closed outline from the upper values in reverse order followed by the lower
        /// values in forward order, with X as the input level and Y as the output value. With pairs
        /// u40, l40, u50, l50, maxValues holds u40, u50 and minValues holds l40, l50, giving the
        /// points u50, u40, l40, l50.
        /// </summary>
        private static Point[] ConvertIoNormAreaPointsToWindowsPoints(List<IoNormAreaCache> ioNormArea, int freq, 
                                                                      List<LevelPoint> minValues, 
                                                                      List<LevelPoint> maxValues)
        {
            Point[] pts = new Point[ioNormArea.Find(a => a.Freq.Equals(freq)).Points.Length];
            for (int i = maxValues.Count - 1; i >= 0; i--)
            {
                pts[maxValues.Count - 1 - i].X = maxValues[i].Level;
                pts[maxValues.Count - 1 - i].Y = maxValues[i].OutValue;
            }
            for (int i = 0; i < minValues.Count; i++)
            {
                pts[minValues.Count + i].X = minValues[i].Level;
                pts[minValues.Count + i].Y = minValues[i].OutValue;
            }
            return pts;
        }

        /// <summary>
        /// Turns normData into the norm-area outline at the frequency shared by the visible curves.
        /// Returns null when dpGrams, normData or its NormAreas is null, when no area has equal
        /// levels, when the visible curves disagree on frequency, or when no norm entry exists for
        /// that frequency. When L1 is given, its integer part is the frequency the curves must
        /// match, instead of one taken from the curves.
        /// </summary>
        public static Point[]  GetNormArea(Ear ear, 
                                           Dictionary<int, DpCurve> dpGrams, 
                                           bool[] curveVisibility, NormativeData normData, double L1 = double.NaN, double L2 = double.NaN)
        {
            if(dpGrams == null)
            {
                return null;
            }

            List<IoNormAreaCache> ioNormArea = new List<IoNormAreaCache>();

            // Get normAreaLimits
            List<NormArea> normArea = new List<NormArea>();

            normArea = normData?.NormAreas;
            if (normArea == null)
            {
                return null;
            }
            // Convert the normAreaLimits into IoNormAreaCache
            ConvertNormAreaToIoNormArea(ioNormArea, normArea);

            if (ioNormArea.Count == 0)
            {
                return null;
            }

            int frequency = GetFrequencyTheCurveIsMeasuredWith(ear, dpGrams, double.IsNaN(L1) ? -1 : (int)L1);
            if (frequency != -1)
            {
                // Get the upper and lower values from ioNormArea
                List<LevelPoint> minValues = new List<LevelPoint>();
                List<LevelPoint> maxValues = new List<LevelPoint>();
                if (SplitTheUpperAndLowerValuesForEachLevel(ioNormArea, frequency, minValues, maxValues))
                {
                    return ConvertIoNormAreaPointsToWindowsPoints(ioNormArea, frequency, minValues, maxValues);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Reads rows whose column 0 holds a name and column 1 a value. A Binaural value that is
        /// not a boolean leaves binaural false, because TryParse writes false on failure.
        /// GraphLocation converts the row's value to an Ear, and other names are ignored.
        /// </summary>
        private void SetValue(string[,] attributes)
        {
            string value = string.Empty;
            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                value = attributes[i, 1];
                switch (attributes[i, 0])
                {
                    case "Binaural":
                        Boolean.TryParse(KeyValueProviderUtility.GetAttribute("Binaural", attributes), out binaural);
                        break;
                    case "GraphLocation":
                        KeyValueProviderUtility.GetAttribute("GraphLocation", attributes);
                        graphLocation = KeyValueProviderUtility.GetEnum<BriteMex.Plugin.Oae.Common.Types.Ear>(value);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IGraphWpf.Data
        /// </summary>
        public IEnumerable<IAction> Data
        {
            get { return data; }

            set
            {
                if (data != value)
                {
                    data = value;
                }
            }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IGraphWpf.InitializeControl
        /// </summary>
        public void InitializeControl(double width, double height)
        {
            // The size must be set before SetupGraph, which measures and arranges the inner graph
            // at it.
            graphSize = new Size(width, height);
            SetupGraph();
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IGraphWpf.OptionsType
        /// </summary>
        public string OptionsType
        {
            get { return "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpIo"; }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IGraphWpf.PrintView
        /// </summary>
        System.Windows.Controls.Control IGraphWpf.PrintView
        {
            get { return graph; }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IGraphWpf.SetAttributes
        /// </summary>
        public void SetAttributes(string[,] attributes)
        {
            SetValue(attributes);
        }


        private DpIoViewOptions dpIoViewOptions;
        /// <summary>
        /// Created on first read, so SetupGraph gets default options when none were supplied.
        /// </summary>
        public DpIoViewOptions DpIoViewOptions
        {
            get
            {
                if (dpIoViewOptions == null)
                {
                    dpIoViewOptions = new DpIoViewOptions();
                }
                return dpIoViewOptions;
            }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IViewOptions.ViewOptions
        /// </summary>
        object IViewOptions.ViewOptions
        {
            get
            {
                if (dpIoViewOptions == null)
                {
                    dpIoViewOptions = new DpIoViewOptions();
                }
                return dpIoViewOptions;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                // A cloneable value is stored as a copy, so later changes the caller makes to its
                // own object do not reach this print. A value that is not a DpIoViewOptions fails
                // the cast.
                if (value is ICloneable)
                {
                    dpIoViewOptions = (DpIoViewOptions)((ICloneable)value).Clone();
                }
                else
                {
                    dpIoViewOptions = (DpIoViewOptions)value;
                }
            }
        }

        private OaeViewOptions oaeViewOptions;
        /// <summary>
        /// Created on first read, like DpIoViewOptions. SetupGraph reads the colours, dual-graph
        /// layout, presented DPs and symbol style from it.
        /// </summary>
        private OaeViewOptions OaeViewOptions
        {
            get
            {
                if (oaeViewOptions == null)
                {
                    oaeViewOptions = new OaeViewOptions();
                }
                return oaeViewOptions;
            }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IViewOptionEx.OptionTypes
        /// </summary>
        string[] IViewOptionEx.OptionTypes
        {
            get { return optionTypes; }
        }

        /// <summary>
        /// see BriteMex.Plugin.Oae.UI.PrintObjects.IViewOptionEx.ViewOptions
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            // Returns the field rather than the lazy property, so the element is null until the
            // options have been read or set.
            get { return new object[1] { oaeViewOptions }; }
            // value must have at least one element. A null first element resets to default
            // options.
            set
            {
                if (value[0] == null)
                {
                    oaeViewOptions = new OaeViewOptions();
                }
                else
                {
                    oaeViewOptions = (OaeViewOptions)value[0];
                }
            }
        }

        /// <summary>
        /// Releases only the configuration client this instance created in SetupGraph. Clearing the
        /// field makes a second call do nothing and lets a later SetupGraph create a new client.
        /// </summary>
        public void Dispose()
        {
            if (serverConnection != null)
            {
                serverConnection.Dispose();
            }
            serverConnection = null;
        }
    }
}
