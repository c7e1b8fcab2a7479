/*
 * Maintains the ordered list of graph layers for a speech-mapping chart: audiogram and reference
 * curves, filled areas, text, pictures, live measurement curves and numbered recorded curves, plus
 * a crosshair and a cursor label that follow the mouse. Each Add method finds its layer by key in
 * a lookup dictionary, creates it and appends it to Layers on the first call, and on every call
 * replaces the layer's data with fresh symbols. Remove methods take the layer out of both Layers
 * and the lookup, so the next Add builds it again. Recorded curves live in per-number dictionaries
 * with visibility flags, and the shared CommonGraphMembers.MeasurementType decides whether the
 * peak set or the average set is shown and acted on. UpdateShapesOrder rebuilds Layers in a fixed
 * order with the crosshair and label last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Shared.Vsm.Types;
using Jalvetro.Tools.CustomTool.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.Shapes;
using BriteMex.Utility;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    /// <summary>
    /// These attributes list the same twelve keys as the nested Lang class, with an English text
    /// for each.
    /// </summary>
    [GenerateLangText("strNotConnected", "Not connected")]
    [GenerateLangText("strDeleteCurve", "Delete Curve")]
    [GenerateLangText("strDeletePoint", "Delete Point")]
    [GenerateLangText("strHtl", "HTL")]
    [GenerateLangText("strUcl", "UCL")]
    [GenerateLangText("strPredictedUcl", "Predicted UCL")]
    [GenerateLangText("strLeft", "Left")]
    [GenerateLangText("strRight", "Right")]
    [GenerateLangText("strBoth", "Both")]
    [GenerateLangText("strDemo", "Demo")]
    [GenerateLangText("strDaysLeft", "times left")]
    [GenerateLangText("strShortTimeAverage", "Short term average")]
    public class SpeechMappingGraphViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared singleton whose MeasurementType picks the active recorded-curve set and whose
        /// SnapCursorToGrid is passed to the cursor label.
        /// </summary>
        private readonly CommonGraphMembers commonGraphMembers;
        /// <summary>
        /// The list the graph's layers are read from; its order is the order layers are added, and
        /// UpdateShapesOrder and ReArrangeSelectedCurve reorder it.
        /// </summary>
        public RangeObservableCollection<IGraphLayer> Layers { get; set; }
        /// <summary>
        /// Crosshair and cursor label are single instances reused for the life of the view model,
        /// never rebuilt.
        /// </summary>
        private readonly CrossLinesShape _crossLinesShape = new CrossLinesShape();
        private readonly LabelTextShape _labelTextShape = new LabelTextShape();
        /// <summary>
        /// Holds at most one layer per LayerType; every keyed Add/Remove pair depends on this entry
        /// and the Layers entry being added and removed together.
        /// </summary>
        private readonly Dictionary<LayerType, IGraphLayer> _graphLayersLookup = new Dictionary<LayerType, IGraphLayer>();
        /// <summary>
        /// Severity layers keyed by band number, so each band keeps its own layer and color.
        /// </summary>
        private readonly Dictionary<int, IGraphLayer> _severityLayersLookup = new Dictionary<int, IGraphLayer>();
        /// <summary>
        /// Recorded peak curves keyed by the caller's record number; a layer may sit here without
        /// being in Layers when it was hidden or the wrong measurement type was active at creation.
        /// </summary>
        private readonly Dictionary<int, LineShape> _recordedPeakCurvesLookup = new Dictionary<int, LineShape>();
        /// <summary>
        /// Visibility per record number; ClearRecordedCurves leaves these entries in place, so a
        /// later curve with the same number reuses the old flag.
        /// </summary>
        private readonly Dictionary<int, bool> _recordedPeakCurvesVisibilityLookup = new Dictionary<int, bool>();
        private readonly Dictionary<int, LineShape> _recordedAverageCurvesLookup = new Dictionary<int, LineShape>();
        private readonly Dictionary<int, bool> _recordedAverageCurvesVisibilityLookup = new Dictionary<int, bool>();
        /// <summary>
        /// The last highlighted curve in each set, kept separately so selecting in one set leaves
        /// the other set's highlight alone.
        /// </summary>
        private LineShape previousSelectedPeakCurve;
        private LineShape previousSelectedAvgCurve;
        /// <summary>
        /// Line thicknesses for highlighted and normal recorded curves; the crosshair is also drawn
        /// with DeSelectionThickness.
        /// </summary>
        private int SelectionThickness = 2;
        private int DeSelectionThickness = 1;
        /// <summary>
        /// Two tables with the same eleven keys, 125 to 8000; every low entry is below its key and
        /// every high entry above it, and both are handed to the cursor label.
        /// </summary>
        readonly Hashtable xHysteresisLowTable = new Hashtable();
        readonly Hashtable xHysteresisHighTable = new Hashtable();


        /// <summary>
        /// Layers starts empty; callers add shapes through the Add and Set methods.
        /// </summary>
        public SpeechMappingGraphViewModel()
        {
            Layers = new RangeObservableCollection<IGraphLayer>();
            commonGraphMembers = CommonGraphMembers.Instance;
            // The tables are filled here so they already exist when SetLabelTextShape passes them
            // on.
            CreateHysteresisTables();
        }

        private void CreateHysteresisTables()
        {
            // Each key is added once; Hashtable.Add throws on a duplicate key, so a second call to
            // this method would throw.
            xHysteresisLowTable.Add(125, 100);
            xHysteresisLowTable.Add(250, 160);
            xHysteresisLowTable.Add(500, 320);
            xHysteresisLowTable.Add(750, 590);
            xHysteresisLowTable.Add(1000, 840);
            xHysteresisLowTable.Add(1500, 1200);
            xHysteresisLowTable.Add(2000, 1700);
            xHysteresisLowTable.Add(3000, 2300);
            xHysteresisLowTable.Add(4000, 3300);
            xHysteresisLowTable.Add(6000, 4500);
            xHysteresisLowTable.Add(8000, 6600);
            xHysteresisHighTable.Add(125, 190);
            xHysteresisHighTable.Add(250, 390);
            xHysteresisHighTable.Add(500, 650);
            xHysteresisHighTable.Add(750, 880);
            xHysteresisHighTable.Add(1000, 1300);
            xHysteresisHighTable.Add(1500, 1800);
            xHysteresisHighTable.Add(2000, 2500);
            xHysteresisHighTable.Add(3000, 3600);
            xHysteresisHighTable.Add(4000, 5000);
            xHysteresisHighTable.Add(6000, 7300);
            xHysteresisHighTable.Add(8000, 9000);
        }

        /// <summary>
        /// Appends the crosshair without removing it first, so each call adds it once more.
        /// </summary>
        public void SetCrossLineShape()
        {
            Layers.Add(_crossLinesShape);
        }

        /// <summary>
        /// Removing before re-adding keeps a single label entry and moves it to the end of Layers
        /// after its settings are refreshed.
        /// </summary>
        public void SetLabelTextShape(DoubleCollection xAxisMinorTicks, DoubleCollection yAxisMajorTicks, int xAxisMin, int yAxisVal)
        {
            Layers.Remove(_labelTextShape);
            _labelTextShape.SetTickMarks(xAxisMinorTicks, yAxisMajorTicks);
            _labelTextShape.SetHysteresisTables(xHysteresisLowTable, xHysteresisHighTable);
            // The label's x position sits 15 units right of the axis minimum, in black at size 11.
            _labelTextShape.SetFormatting(Brushes.Black, 11, xAxisMin + 15, yAxisVal);
            Layers.Add(_labelTextShape);
        }

        /// <summary>
        /// Only the crosshair receives the bounds; the label gets its placement from
        /// SetLabelTextShape.
        /// </summary>
        public void SetGraphBounds(double xAxisMin, double xAxisMax, double yAxisMin, double yAxisMax)
        {
            _crossLinesShape.SetGraphBounds(xAxisMin, xAxisMax, yAxisMin, yAxisMax);
        }

        /// <summary>
        /// Hides the crosshair and clears the label text when the pointer leaves the graph.
        /// </summary>
        public void OnMouseLeave()
        {
            _crossLinesShape.OnMouseLeave();
            _labelTextShape.Reset();
        }

        /// <summary>
        /// Moves both mouse-following shapes; the label also gets the current snap-to-grid setting.
        /// </summary>
        public void SetPosition(Point position)
        {
            _crossLinesShape.SetPosition(position);
            _labelTextShape.SetLabel(position, commonGraphMembers.SnapCursorToGrid);
        }

        /// <summary>
        /// Formatting is applied only when the layer is first created, so later calls update the
        /// points but keep black, thickness 1 and symbol size 10.
        /// </summary>
        public void AddZeroAudiogramCurve(IToneAudiogramCurve curve)
        {
            var symbols = CreateZeroAudiogramSymbols(curve);

            if (!_graphLayersLookup.TryGetValue(LayerType.ZeroAudiogramCurve, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(Brushes.Black, 1, 10);
                _graphLayersLookup.Add(LayerType.ZeroAudiogramCurve, layer);
                Layers.Add(layer);
            }

            ((LineShape)layer).SetLine(symbols);
        }

        /// <summary>
        /// Keeps points at or below 8000 that are visible, and remembers the index of the first
        /// point above 8000. If the curve has no exact 8000 point, a level at 8000 is
        /// interpolated between that point and the one before it, so the stairs end exactly
        /// at the 8000 edge. That step is skipped when no point lies above 8000.
        /// </summary>
        private IList<ISymbol> CreateZeroAudiogramSymbols(IToneAudiogramCurve curve)
        {
            // startFreq holds the index of the first point above 8000, not a frequency; first
            // turns false once that index is recorded.
            var startFreq = 0;
            bool first = true;
            var found8K = FindFrequency(curve, 8000);
            var symbols = new List<ISymbol>();
            for (var i = 0; i < curve.Count; i++)
            {
                // Hidden points at or below 8000 are dropped; points above 8000 are never drawn
                // but mark where the interpolation neighbor lies.
                if (curve[i].Frequency <= 8000 && curve[i].Visible)
                {
                    symbols.Add(new SpeechMappingSymbol(curve[i].Frequency, curve[i].Level / 10, null));
                }
                else if (curve[i].Frequency > 8000)
                {
                    if (first)
                    {
                        startFreq = i;
                        first = false;
                    }
                }
            }

            // The synthetic 8000 point is appended after the kept points, which keeps the list in
            // frequency order.
            if (!found8K && !first)
            {
                // The 8000 level comes from ToneAudiogramCurve.InterpolateLevel given the last
                // point before the cutoff and the first one after it, and is scaled by a tenth
                // like the other points.
                var eightKLevel = ToneAudiogramCurve.InterpolateLevel(8000, curve[startFreq - 1], curve[startFreq]);
                symbols.Add(new SpeechMappingSymbol(8000, eightKLevel / 10, null));
            }

            return symbols;
        }

        /// <summary>
        /// Drops the zero curve; a later AddZeroAudiogramCurve builds a fresh layer.
        /// </summary>
        public void RemoveZeroAudiogramCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.ZeroAudiogramCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.ZeroAudiogramCurve);
            }
        }

        /// <summary>
        /// The color is used only when the layer is first created; later calls with another color
        /// change only the points.
        /// </summary>
        public void AddNormalAudiogramCurve(IToneAudiogramCurve curve, Color color)
        {
            var symbols = CreateNormalAudiogramSymbols(curve);

            if (!_graphLayersLookup.TryGetValue(LayerType.NormalAudiogram, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(new SolidColorBrush(color), 1, 10);
                Layers.Add(layer);
                _graphLayersLookup.Add(LayerType.NormalAudiogram, layer);
            }

            ((LineShape)layer).SetLine(symbols);
        }

        /// <summary>
        /// Same cut at 8000 as the zero curve, but every point at or below 8000 is kept whatever
        /// its Visible flag.
        /// </summary>
        private IList<ISymbol> CreateNormalAudiogramSymbols(IToneAudiogramCurve curve)
        {
            var startFreq = 0;
            bool first = true;
            var found8K = FindFrequency(curve, 8000);
            var symbols = new List<ISymbol>();
            for (var i = 0; i < curve.Count; i++)
            {
                // Points above 8000 are skipped; only the index of the first one is noted for
                // interpolation.
                if (curve[i].Frequency <= 8000)
                {
                    symbols.Add(new SpeechMappingSymbol(curve[i].Frequency, curve[i].Level / 10, null));
                }
                else
                {
                    if (first)
                    {
                        startFreq = i;
                        first = false;
                    }
                }
            }

            // Runs only when no point equals 8000 and some point lies above it.
            if (!found8K && !first)
            {
                var eightKLevel = ToneAudiogramCurve.InterpolateLevel(8000, curve[startFreq - 1], curve[startFreq]);
                // Inserting at startFreq puts the 8000 point right after the points that come
                // before the first point above 8000; for 6000, 7000, 9000, 10000 startFreq is 2,
                // giving 6000, 7000, 8000.
                symbols.Insert(startFreq, new SpeechMappingSymbol(8000, eightKLevel / 10, null));
            }

            return symbols;
        }

        public void RemoveNormalAudiogramCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.NormalAudiogram, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.NormalAudiogram);
            }
        }

        /// <summary>
        /// Takes ready-made symbols, so the caller owns the scaling; formatting is set only when
        /// the layer is created.
        /// </summary>
        public void AddCartesianLine(IList<ISymbol> symbols)
        {
            if (!_graphLayersLookup.TryGetValue(LayerType.CartesianLine, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(Brushes.Black, 1, 10);
                _graphLayersLookup.Add(LayerType.CartesianLine, layer);
                Layers.Add(layer);
            }

            ((LineShape)layer).SetLine(symbols);
        }

        /// <summary>
        /// Left and Right curves share the HTL area layer and every other type uses the UCL one, so
        /// a Left and a Right area replace each other's points.
        /// </summary>
        public void AddUnusableArea(IToneAudiogramCurve curve, Color color, AudiogramCurveType type)
        {
            var symbols = CreateUnusableAreaSymbols(curve, type);
            // The same mapping is repeated in RemoveUnusableArea and must stay in step with it.
            var layerType = type == AudiogramCurveType.Left || type == AudiogramCurveType.Right ? LayerType.UnusableAreaHTL : LayerType.UnusableAreaUCL;

            if (!_graphLayersLookup.TryGetValue(layerType, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(new SolidColorBrush(color), 1, 10, new SolidColorBrush(color));
                Layers.Add(layer);
                _graphLayersLookup.Add(layerType, layer);
            }

            ((LineShape)layer).SetLine(symbols);
        }

        /// <summary>
        /// Builds a closed outline: the curve up to 8000, then two points at a fixed baseline
        /// running back to the first frequency.
        /// </summary>
        private IList<ISymbol> CreateUnusableAreaSymbols(IToneAudiogramCurve curve, AudiogramCurveType type)
        {
            var startFreq = 0;
            bool first = true;
            // Left and Right close against -150, other types against 1450; after the division
            // below these become -15 and 145.
            double yLevel = type == AudiogramCurveType.Left || type == AudiogramCurveType.Right ? -150 : 1450;
            // The array is sized for the points at or below 8000, one more for a synthetic 8000
            // point when none exists, and two baseline points.
            var totalPoints = NumberOfPointsUpToFrequency(curve, 8000);
            var exactFrequencyFound = FindFrequency(curve, 8000);
            if (!exactFrequencyFound)
            {
                totalPoints++;
            }
            var symbols = new List<ISymbol>();
            // With eleven points from 125 to 8000 including 8000, the array has 13 slots: indexes
            // 0 to 10 hold the curve, 11 holds (8000, base) and 12 holds (125, base).
            var points = new Point[totalPoints + 2]; //Add two points to make area

            for (var i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency <= 8000)
                {
                    // Writing at the curve index relies on every point at or below 8000 coming
                    // before the points above it.
                    points[i] = new Point(curve[i].Frequency, curve[i].Level);
                }
                else
                {
                    if (first)
                    {
                        startFreq = i;
                        first = false;
                    }
                }
            }
            if (!exactFrequencyFound)
            {
                var eightKLevel = ToneAudiogramCurve. InterpolateLevel(8000, curve[startFreq - 1], curve[startFreq]);
                // The interpolated 8000 point takes the slot of the first point above 8000,
                // directly after the kept points.
                points[startFreq] = new Point(8000, eightKLevel);
            }

            // GetUpperBound(0) is the last index, so the baseline pair fills the final two slots
            // whatever the point count.
            points[points.GetUpperBound(0) - 1] = new Point(8000, yLevel);
            points[points.GetUpperBound(0)] = new Point(curve[0].Frequency, yLevel);


            foreach (var point in points)
            {
                // Levels are divided by 10.0 here, so the area points keep fractional values.
                symbols.Add(new SpeechMappingSymbol(point.X, point.Y / 10.0, null));
            }

            return symbols;
        }

        /// <summary>
        /// Removes the HTL area for Left or Right and the UCL area for any other type, matching
        /// AddUnusableArea.
        /// </summary>
        public void RemoveUnusableArea(AudiogramCurveType type)
        {
            var layerType = type == AudiogramCurveType.Left || type == AudiogramCurveType.Right ? LayerType.UnusableAreaHTL : LayerType.UnusableAreaUCL;

            if (_graphLayersLookup.TryGetValue(layerType, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(layerType);
            }
        }

        /// <summary>
        /// The outline color and fill color are both set only when the layer is first created.
        /// </summary>
        public void AddSpeechBanana(IToneAudiogramCurve curve, Color color, Color fillColor)
        {
            var symbols = CreateSpeechBananaSymbols(curve);

            if (!_graphLayersLookup.TryGetValue(LayerType.SpeechBanana, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(new SolidColorBrush(color), 1, 10, new SolidColorBrush(fillColor));
                Layers.Add(layer);
                _graphLayersLookup.Add(LayerType.SpeechBanana, layer);
            }

            ((LineShape)layer).SetLine(symbols);
        }

        /// <summary>
        /// Repeats the first point at the end so the outline closes; the curve needs at least one
        /// point because curve[0] is read.
        /// </summary>
        private static IList<ISymbol> CreateSpeechBananaSymbols(IToneAudiogramCurve curve)
        {
            var symbols = new List<ISymbol>();

            var i = 0;
            for (; i < curve.Count; i++)
            {
                symbols.Add(new SpeechMappingSymbol(curve[i].Frequency, curve[i].Level / 10, null));
            }

            // After the loop i equals curve.Count, so this insert is an append.
            symbols.Insert(i, new SpeechMappingSymbol(curve[0].Frequency, curve[0].Level / 10, null));
            return symbols;
        }

        public void RemoveSpeechBanana()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.SpeechBanana, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.SpeechBanana);
            }
        }

        /// <summary>
        /// Font size scales with the graph width: 0.0285714... of 700 gives about 20.
        /// </summary>
        public void AddSpeechLetters(ISymbolPoints speechLettersDefinition, Color color, double graphWidth)
        {
            var fontSize = graphWidth * .02857142873108387;
            var symbols = CreateSpeechLettersSymbols(speechLettersDefinition);
            ResizableTextShape textShape;
            // Unlike the line layers, formatting is reapplied on every call, so new colors and
            // widths take effect on an existing layer.
            if (_graphLayersLookup.TryGetValue(LayerType.SpeechLetters, out var layer))
            {
                textShape = (ResizableTextShape)layer;
            }
            else
            {
                textShape = new ResizableTextShape
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Layers.Add(textShape);
                _graphLayersLookup.Add(LayerType.SpeechLetters, textShape);
            }
            textShape.SetFormatting(new SolidColorBrush(color), fontSize, TextDirections.BestFitAlongX, false);
            textShape.IsScalable = true;
            textShape.SetSymbols(symbols);
        }

        /// <summary>
        /// Keeps each point's symbol definition with its scaled position; the text shape decides
        /// how to draw it.
        /// </summary>
        private IList<ISymbol> CreateSpeechLettersSymbols(ISymbolPoints speechLettersDefinition)
        {
            var symbols = new List<ISymbol>();

            for (var i = 0; i < speechLettersDefinition.Count; i++)
            {
                symbols.Add(new SpeechMappingSymbol(speechLettersDefinition[i].Frequency, speechLettersDefinition[i].Level / 10, speechLettersDefinition[i].SymbolDefinition));
            }

            return symbols;
        }

        /// <summary>
        /// Removes the letters layer; AddSpeechLetters then recreates it with centered alignment.
        /// </summary>
        public void RemoveSpeechLetters()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.SpeechLetters, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.SpeechLetters);
            }
        }

        /// <summary>
        /// Each band gets its own layer the first time it is seen; the 0 passed where other line
        /// layers pass 1 sets the line thickness to zero, and the color is used only at creation.
        /// </summary>
        public void AddSeverity(IList<ISymbol> severitySymbols, Color color, int severityBand)
        {
            if (!_severityLayersLookup.TryGetValue(severityBand, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(new SolidColorBrush(color), 0, 10, new SolidColorBrush(color));
                Layers.Add(layer);
                _severityLayersLookup.Add(severityBand, layer);
            }

            ((LineShape)layer).SetLine(severitySymbols);
        }

        /// <summary>
        /// Removes every band at once; no method removes a single band.
        /// </summary>
        public void RemoveSeverity()
        {
            Layers.RemoveRange(_severityLayersLookup.Values);
            _severityLayersLookup.Clear();
        }

        /// <summary>
        /// No formatting is set here, so the text shape keeps its defaults apart from alignment and
        /// scaling.
        /// </summary>
        public void AddSeverityHeadline(IList<ISymbol> severityHeadlineSymbols)
        {
            ResizableTextShape textShape;
            if (_graphLayersLookup.TryGetValue(LayerType.SeverityHeadline, out var layer))
            {
                textShape = (ResizableTextShape)layer;
            }
            else
            {
                textShape = new ResizableTextShape
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Layers.Add(textShape);
                _graphLayersLookup.Add(LayerType.SeverityHeadline, textShape);
            }
            textShape.IsScalable = true;
            textShape.SetSymbols(severityHeadlineSymbols);
        }

        /// <summary>
        /// Removes the headline layer if present; nothing happens otherwise.
        /// </summary>
        public void RemoveSeverityHeadline()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.SeverityHeadline, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.SeverityHeadline);
            }
        }

        /// <summary>
        /// Each image file path is resolved against the directory part of
        /// InstalledInfo.BaseDirectory, and all images are loaded before any layer changes.
        /// </summary>
        public void ShowAxisPictures(ISymbolPoints picturesDefinition)
        {
            try
            {
                var symbols = new List<ISymbol>();

                for (var i = 0; i < picturesDefinition.Count; i++)
                {
                    // Uri needs an absolute path, so a relative result or a missing file makes
                    // this loop throw.
                    var path = Path.Combine(Path.GetDirectoryName(InstalledInfo.BaseDirectory), picturesDefinition[i].SymbolDefinition);
                    var image = new System.Windows.Controls.Image
                    {
                        Source = new BitmapImage(new Uri(path))
                    };

                    symbols.Add(new SpeechMappingSymbol(picturesDefinition[i].Frequency, picturesDefinition[i].Level / 10, image));
                }

                // Reached only when every image loaded, so a failure leaves the previous pictures
                // layer as it was.
                SetAxisPictures(symbols);
            }
            catch (Exception)
            {
                // Rethrows the original exception unchanged.
                throw;
            }
        }

        /// <summary>
        /// Symbol size and scaling are set on every call, on a new or an existing pictures layer.
        /// </summary>
        private void SetAxisPictures(IList<ISymbol> pictures)
        {
            ScatterShape shape;
            if (_graphLayersLookup.TryGetValue(LayerType.Pictures, out var layer))
            {
                shape = (ScatterShape)layer;
            }
            else
            {
                shape = new ScatterShape();
                Layers.Add(shape);
                _graphLayersLookup.Add(LayerType.Pictures, shape);
            }
            shape.SymbolSize = 25;
            shape.IsScalable = true;
            shape.SetSymbols(pictures);
        }

        /// <summary>
        /// Removes the pictures layer; the images are loaded again on the next ShowAxisPictures.
        /// </summary>
        public void RemoveAxisPictures()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.Pictures, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.Pictures);
            }
        }

        /// <summary>
        /// Font, color and alignment are reapplied on each call; no Remove counterpart exists for
        /// the date label.
        /// </summary>
        public void AddDateLabel(IList<ISymbol> symbols)
        {
            TextShape shape;
            if (_graphLayersLookup.TryGetValue(LayerType.DateLabel, out var layer))
            {
                shape = (TextShape)layer;
            }
            else
            {
                shape = new TextShape
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Layers.Add(shape);
                _graphLayersLookup.Add(LayerType.DateLabel, shape);
            }
            shape.SetFormatting(Brushes.Black, 12, TextDirections.BestFitAlongX, false);
            shape.SetSymbols(symbols);
        }

        /// <summary>
        /// The layer key comes from the caller, but only the HTL and UCL keys are removed by
        /// RemoveHtluclAudiogramCurve and placed by UpdateShapesOrder.
        /// </summary>
        public void AddHtluclAudiogramCurve(IList<ISymbol> audiogramSymbols, LayerType type, Color pen)
        {
            if (!_graphLayersLookup.TryGetValue(type, out var layer))
            {
                layer = new LineShape(CurveTypes.Stairs);
                ((LineShape)layer).SetFormatting(new SolidColorBrush(pen), 1, 16);
                Layers.Add(layer);
                _graphLayersLookup.Add(type, layer);
            }

            ((LineShape)layer).SetLine(audiogramSymbols);
        }

        /// <summary>
        /// Removes both HTL and UCL curves; either may be absent.
        /// </summary>
        public void RemoveHtluclAudiogramCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.AudiogramCurveHtl, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.AudiogramCurveHtl);
            }

            if (_graphLayersLookup.TryGetValue(LayerType.AudiogramCurveUcl, out var uclLayer))
            {
                Layers.Remove(uclLayer);
                _graphLayersLookup.Remove(LayerType.AudiogramCurveUcl);
            }
        }

        /// <summary>
        /// With toRecord false the symbols go to the shared live layer, and also to a second
        /// LivePeakCurve layer when that type is asked for; with toRecord true they go to the
        /// recorded curve numbered recordCurveCount.
        /// </summary>
        public void AddLiveStairCurve(IList<ISymbol> symbols, Color curveColor, int recordCurveCount, bool toRecord = false, LayerType layerType = LayerType.LiveStairCurve)
        {
            if (!toRecord)
            {
                // The LiveFallingPeakCurve key is shared with AddLiveSawtoothCurve, so whichever
                // method creates it first sets its curve type and color.
                if (!_graphLayersLookup.TryGetValue(LayerType.LiveFallingPeakCurve, out var layer))
                {
                    layer = new LineShape(CurveTypes.StairsReverse);
                    ((LineShape)layer).SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                    Layers.Add(layer);
                    _graphLayersLookup.Add(LayerType.LiveFallingPeakCurve, layer);
                }
                ((LineShape)layer).SetLine(symbols);

                // Both live layers receive the same symbol list.
                if (layerType == LayerType.LivePeakCurve)
                {
                    if (!_graphLayersLookup.TryGetValue(LayerType.LivePeakCurve, out var liveCurvelayer))
                    {
                        liveCurvelayer = new LineShape(CurveTypes.StairsReverse);
                        ((LineShape)liveCurvelayer).SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        Layers.Add(liveCurvelayer);
                        _graphLayersLookup.Add(LayerType.LivePeakCurve, liveCurvelayer);
                    }
                    ((LineShape)liveCurvelayer).SetLine(symbols);
                }
            }
            else
            {
                if (layerType == LayerType.LivePeakCurve)
                {
                    // The record number is the key, so repeated calls with one number update one
                    // curve while new numbers add curves.
                    if (!_recordedPeakCurvesLookup.TryGetValue(recordCurveCount, out var layer))
                    {
                        layer = new LineShape(CurveTypes.StairsReverse);
                        layer.SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        _recordedPeakCurvesLookup.Add(recordCurveCount, layer);

                        // An existing flag is honored: the new layer enters Layers only if that
                        // flag is true and peak-hold measurement is active.
                        if (_recordedPeakCurvesVisibilityLookup.ContainsKey(recordCurveCount))
                        {
                            if (_recordedPeakCurvesVisibilityLookup[recordCurveCount] && commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
                            {
                                Layers.Add(layer);
                            }
                        }
                        else
                        {
                            // A first-seen number defaults to visible; in averaging mode the layer
                            // is kept in the lookup but not added to Layers.
                            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
                            {
                                Layers.Add(layer);
                            }
                            _recordedPeakCurvesVisibilityLookup.Add(recordCurveCount, true);
                        }
                    }
                    ((LineShape)layer).SetLine(symbols);
                }
                else if (layerType == LayerType.LiveAverageCurve)
                {
                    // Average recording mirrors the peak branch, with ShortTermAveraging as the
                    // mode that lets the layer into Layers.
                    if (!_recordedAverageCurvesLookup.TryGetValue(recordCurveCount, out var layer))
                    {
                        layer = new LineShape(CurveTypes.StairsReverse);
                        layer.SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        _recordedAverageCurvesLookup.Add(recordCurveCount, layer);

                        if (_recordedAverageCurvesVisibilityLookup.ContainsKey(recordCurveCount))
                        {
                            if (_recordedAverageCurvesVisibilityLookup[recordCurveCount] && commonGraphMembers.MeasurementType == MeasurementSubType.ShortTermAveraging)
                            {
                                Layers.Add(layer);
                            }
                        }
                        else
                        {
                            if (commonGraphMembers.MeasurementType == MeasurementSubType.ShortTermAveraging)
                            {
                                Layers.Add(layer);
                            }
                            _recordedAverageCurvesVisibilityLookup.Add(recordCurveCount, true);
                        }
                    }
                    ((LineShape)layer).SetLine(symbols);
                }
            }
        }

        /// <summary>
        /// Removes only the shared falling-peak layer; the LivePeakCurve layer has its own remover.
        /// </summary>
        public void RemoveLiveStairCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.LiveFallingPeakCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.LiveFallingPeakCurve);
            }
        }

        /// <summary>
        /// Same routing as AddLiveStairCurve, but the layers it creates use Stairs, except the
        /// LivePeakCurve layer, which uses StairsReverse as there.
        /// </summary>
        public void AddLiveSawtoothCurve(IList<ISymbol> symbols, Color curveColor, int recordCurveCount, bool toRecord = false, LayerType layerType = LayerType.LiveSawtoothCurve)
        {
            if (!toRecord)
            {
                // Shared key with the stair method: if that method built this layer first, it
                // stays StairsReverse.
                if (!_graphLayersLookup.TryGetValue(LayerType.LiveFallingPeakCurve, out var layer))
                {
                    layer = new LineShape(CurveTypes.Stairs);
                    ((LineShape)layer).SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                    Layers.Add(layer);
                    _graphLayersLookup.Add(LayerType.LiveFallingPeakCurve, layer);
                }
                ((LineShape)layer).SetLine(symbols);

                if (layerType == LayerType.LivePeakCurve)
                {
                    if (!_graphLayersLookup.TryGetValue(LayerType.LivePeakCurve, out var liveCurvelayer))
                    {
                        liveCurvelayer = new LineShape(CurveTypes.StairsReverse);
                        ((LineShape)liveCurvelayer).SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        Layers.Add(liveCurvelayer);
                        _graphLayersLookup.Add(LayerType.LivePeakCurve, liveCurvelayer);
                    }
                    ((LineShape)liveCurvelayer).SetLine(symbols);
                }
            }
            else
            {
                // Recorded curves made here share dictionaries and numbers with AddLiveStairCurve,
                // so a number already used keeps its earlier layer and curve type.
                if (layerType == LayerType.LivePeakCurve)
                {
                    if (!_recordedPeakCurvesLookup.TryGetValue(recordCurveCount, out var layer))
                    {
                        layer = new LineShape(CurveTypes.Stairs);
                        layer.SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        _recordedPeakCurvesLookup.Add(recordCurveCount, layer);

                        if (_recordedPeakCurvesVisibilityLookup.ContainsKey(recordCurveCount))
                        {
                            if (_recordedPeakCurvesVisibilityLookup[recordCurveCount] && commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
                            {
                                Layers.Add(layer);
                            }
                        }
                        else
                        {
                            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
                            {
                                Layers.Add(layer);
                            }
                            _recordedPeakCurvesVisibilityLookup.Add(recordCurveCount, true);
                        }
                    }
                    ((LineShape)layer).SetLine(symbols);
                }
                else if (layerType == LayerType.LiveAverageCurve)
                {
                    if (!_recordedAverageCurvesLookup.TryGetValue(recordCurveCount, out var layer))
                    {
                        layer = new LineShape(CurveTypes.Stairs);
                        layer.SetFormatting(new SolidColorBrush(curveColor), 1, 10);
                        _recordedAverageCurvesLookup.Add(recordCurveCount, layer);

                        if (_recordedAverageCurvesVisibilityLookup.ContainsKey(recordCurveCount))
                        {
                            if (_recordedAverageCurvesVisibilityLookup[recordCurveCount] && commonGraphMembers.MeasurementType == MeasurementSubType.ShortTermAveraging)
                            {
                                Layers.Add(layer);
                            }
                        }
                        else
                        {
                            if (commonGraphMembers.MeasurementType == MeasurementSubType.ShortTermAveraging)
                            {
                                Layers.Add(layer);
                            }
                            _recordedAverageCurvesVisibilityLookup.Add(recordCurveCount, true);
                        }
                    }
                    ((LineShape)layer).SetLine(symbols);
                }
            }
        }

        /// <summary>
        /// Does the same as RemoveLiveStairCurve because both remove the shared
        /// LiveFallingPeakCurve key.
        /// </summary>
        public void RemoveLiveSawtoothCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.LiveFallingPeakCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.LiveFallingPeakCurve);
            }
        }

        /// <summary>
        /// yAxisMin is passed on every call along with the symbols; colors are fixed at creation.
        /// </summary>
        public void AddLiveBarCurve(IList<ISymbol> symbols, Color barCurveColor, Color barCurveFillColor, double yAxisMin)
        {
            if (!_graphLayersLookup.TryGetValue(LayerType.LiveBarCurve, out var layer))
            {
                layer = new BarCurveShape(false);
                ((BarCurveShape)layer).SetFormatting(new SolidColorBrush(barCurveColor), 1, new SolidColorBrush(barCurveFillColor));
                Layers.Add(layer);
                _graphLayersLookup.Add(LayerType.LiveBarCurve, layer);
            }

            ((BarCurveShape)layer).SetLine(symbols, yAxisMin);

        }

        /// <summary>
        /// Removes the live bar layer if present.
        /// </summary>
        public void RemovLiveBarCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.LiveBarCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.LiveBarCurve);
            }
        }

        /// <summary>
        /// Same keyed pattern as the bar curve, built as BarCurveShape(true) with a transparent
        /// fill brush.
        /// </summary>
        public void AddLivePinCurve(IList<ISymbol> symbols, Color barCurveColor, double yAxisMin)
        {
            if (!_graphLayersLookup.TryGetValue(LayerType.LivePinCurve, out var layer))
            {
                layer = new BarCurveShape(true);
                ((BarCurveShape)layer).SetFormatting(new SolidColorBrush(barCurveColor), 1, Brushes.Transparent);
                Layers.Add(layer);
                _graphLayersLookup.Add(LayerType.LivePinCurve, layer);
            }

            ((BarCurveShape)layer).SetLine(symbols, yAxisMin);
        }

        /// <summary>
        /// Removes the live pin layer if present.
        /// </summary>
        public void RemoveLivePinCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.LivePinCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.LivePinCurve);
            }
        }

        /// <summary>
        /// Clears both recorded sets but keeps their visibility flags, and the selection fields
        /// still reference the removed layers.
        /// </summary>
        public void ClearRecordedCurves()
        {
            Layers.RemoveRange(_recordedPeakCurvesLookup.Values);
            Layers.RemoveRange(_recordedAverageCurvesLookup.Values);
            _recordedPeakCurvesLookup.Clear();
            _recordedAverageCurvesLookup.Clear();
        }

        /// <summary>
        /// tempLayers collects the set to hide and layers the set to show; the shown set is removed
        /// and added again so it ends at the end of Layers.
        /// </summary>
        public void MeasurementTypeChanged()
        {
            List<IGraphLayer> tempLayers = new List<IGraphLayer>();
            List<IGraphLayer> layers = new List<IGraphLayer>();

            // In peak-hold mode averages are hidden and peaks shown; in any other mode it is the
            // other way round.
            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
            {
                foreach (var layer in _recordedAverageCurvesLookup.Values)
                {
                    tempLayers.Add(layer);
                }


                foreach (var layer in _recordedPeakCurvesLookup.Values)
                {
                    layers.Add(layer);
                }
            }
            else
            {
                foreach (var layer in _recordedPeakCurvesLookup.Values)
                {
                    tempLayers.Add(layer);
                }

                foreach (var layer in _recordedAverageCurvesLookup.Values)
                {
                    layers.Add(layer);
                }
            }

            Layers.RemoveRange(tempLayers);
            Layers.RemoveRange(layers);
            // Every layer of the shown set is re-added whatever its visibility flag.
            Layers.AddRange(layers);
        }

        /// <summary>
        /// Only the set for the current measurement type is switched; the other set keeps its curve
        /// type until this runs again in its mode.
        /// </summary>
        public void PresentationModeChanged(FftPresentationMode mode)
        {
            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
            {
                foreach (var layer in _recordedPeakCurvesLookup.Values)
                {
                    // FftPresentationMode.Stairs maps to Stairs and any other mode to
                    // StairsReverse.
                    layer.SetCurveType(mode == FftPresentationMode.Stairs ? CurveTypes.Stairs : CurveTypes.StairsReverse);
                }
            }
            else
            {
                foreach (var layer in _recordedAverageCurvesLookup.Values)
                {
                    layer.SetCurveType(mode == FftPresentationMode.Stairs ? CurveTypes.Stairs : CurveTypes.StairsReverse);
                }
            }
        }

        /// <summary>
        /// Removes the LivePeakCurve layer that the live curve methods create alongside the
        /// falling-peak layer.
        /// </summary>
        public void RemoveLivePeakCurve()
        {
            if (_graphLayersLookup.TryGetValue(LayerType.LivePeakCurve, out var layer))
            {
                Layers.Remove(layer);
                _graphLayersLookup.Remove(LayerType.LivePeakCurve);
            }
        }

        /// <summary>
        /// A curve is highlighted only when it exists in the active set and its visibility flag is
        /// true; otherwise nothing changes.
        /// </summary>
        public void SelectRecordedCurve(int curveNumber)
        {
            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
            {
                // The flag can be read directly because the Add methods write a flag for any
                // number before or when its layer is stored.
                if (_recordedPeakCurvesLookup.TryGetValue(curveNumber, out var layer) && _recordedPeakCurvesVisibilityLookup[curveNumber])
                {
                    SelectCurrentCurve(layer, ref previousSelectedPeakCurve);
                    ReArrangeSelectedCurve(layer, _recordedPeakCurvesLookup);
                }
            }
            else
            {
                if (_recordedAverageCurvesLookup.TryGetValue(curveNumber, out var layer) && _recordedAverageCurvesVisibilityLookup[curveNumber])
                {
                    SelectCurrentCurve(layer, ref previousSelectedAvgCurve);
                    ReArrangeSelectedCurve(layer, _recordedAverageCurvesLookup);
                }
            }
        }

        /// <summary>
        /// Finds the highest index the set holds in Layers before removing the selected layer, then
        /// inserts it one past that index, or appends when that is past the end.
        /// </summary>
        private void ReArrangeSelectedCurve(IGraphLayer layer, Dictionary<int, LineShape> recordedCurvesLookup)
        {
            var maxIndex = 0;
            foreach (var lyr in recordedCurvesLookup.Values)
            {
                if (Layers.Contains(lyr))
                {
                    var idx = Layers.IndexOf(lyr);
                    if (idx > maxIndex)
                    {
                        maxIndex = idx;
                    }
                }
            }
            Layers.Remove(layer);
            // The removal shortens Layers by one, so the bound check is against the new count.
            if (maxIndex + 1 < Layers.Count)
            {
                Layers.Insert(maxIndex + 1, layer);
            }
            else
            {
                Layers.Add(layer);
            }
        }

        /// <summary>
        /// Thins the previous highlight first, then thickens the new curve only if it is currently
        /// in Layers; the ref updates the field for the set being used.
        /// </summary>
        private void SelectCurrentCurve(IGraphLayer layer, ref LineShape previousCurve)
        {
            previousCurve?.SetFormatting(previousCurve.LineBrush, DeSelectionThickness, previousCurve.SymbolSize);
            if (Layers.Contains(layer))
            {
                LineShape lineShape = (LineShape)layer;
                lineShape.SetFormatting(lineShape.LineBrush, SelectionThickness, lineShape.SymbolSize);
                // previousCurve changes only when the highlight was applied, so a curve absent
                // from Layers leaves the old reference in place.
                previousCurve = lineShape;
            }
        }

        /// <summary>
        /// Thins the highlighted curve of the active set but keeps the reference, so the next
        /// selection sets that thickness again.
        /// </summary>
        public void ClearSelection()
        {
            if (commonGraphMembers.MeasurementType == MeasurementSubType.FftPeakHold)
            {
                previousSelectedPeakCurve?.SetFormatting(previousSelectedPeakCurve.LineBrush, DeSelectionThickness, previousSelectedPeakCurve.SymbolSize);
            }
            else
            {
                previousSelectedAvgCurve?.SetFormatting(previousSelectedAvgCurve.LineBrush, DeSelectionThickness, previousSelectedAvgCurve.SymbolSize);
            }
        }

        /// <summary>
        /// Copies the keys first because assigning through the indexer while enumerating the key
        /// collection would throw.
        /// </summary>
        public void ShowHideRecordedAverageCurves(bool isVisible)
        {
            var list = new List<int>(_recordedAverageCurvesVisibilityLookup.Keys);
            foreach (var key in list)
            {
                // Only flags change; layers already in or out of Layers stay where they are until
                // a later add or selection reads the flag.
                _recordedAverageCurvesVisibilityLookup[key] = isVisible;
            }
        }

        /// <summary>
        /// Same as the average version, for the peak flags.
        /// </summary>
        public void ShowHideRecordedPeakCurves(bool isVisible)
        {
            var list = new List<int>(_recordedPeakCurvesVisibilityLookup.Keys);
            foreach (var key in list)
            {
                _recordedPeakCurvesVisibilityLookup[key] = isVisible;
            }
        }

        /// <summary>
        /// Appends the layer for the key when it exists, so absent layers are skipped without
        /// error.
        /// </summary>
        public void TryAddShape(LayerType layerType, Dictionary<LayerType, IGraphLayer> layersLookup, List<IGraphLayer> tempLayers)
        {
            if (layersLookup.TryGetValue(layerType, out var layer))
            {
                tempLayers.Add(layer);
            }
        }

        /// <summary>
        /// Rebuilds Layers from scratch; entries earlier in the list come before later ones, with
        /// the crosshair and label always last.
        /// </summary>
        public void UpdateShapesOrder(EarStates frontCurve)
        {
            // Keys not listed below, such as the live curves, drop out of Layers but stay in the
            // lookup, so their Add methods then only update them and do not put them back.
            Layers.Clear();
            var tempLayers = new List<IGraphLayer>();
            TryAddShape(LayerType.UnusableAreaHTL, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.UnusableAreaUCL, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.SpeechBanana, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.SpeechLetters, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.NormalAudiogram, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.ZeroAudiogramCurve, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.SeverityHeadline, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.CartesianLine, _graphLayersLookup, tempLayers);
            tempLayers.AddRange(_severityLayersLookup.Values);
            TryAddShape(LayerType.AudiogramCurveHtl, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.AudiogramCurveUcl, _graphLayersLookup, tempLayers);
            // All recorded curves of both sets are added here, whatever the measurement type or
            // visibility flags.
            tempLayers.AddRange(_recordedPeakCurvesLookup.Values);
            tempLayers.AddRange(_recordedAverageCurvesLookup.Values);
            TryAddShape(LayerType.Pictures, _graphLayersLookup, tempLayers);
            TryAddShape(LayerType.DateLabel, _graphLayersLookup, tempLayers);
            // The crosshair is blue for the left ear and red for any other state, dashed with
            // equal one-unit dash and gap.
            _crossLinesShape.SetFormatting(frontCurve == EarStates.Left ? Brushes.Blue : Brushes.Red, DeSelectionThickness, new DoubleCollection {1, 1});
            tempLayers.Add(_crossLinesShape);
            tempLayers.Add(_labelTextShape);
            Layers.AddRange(tempLayers);
        }

        /// <summary>
        /// Returns the localized ear name, or an empty string for any state other than Left, Right
        /// and Stereo.
        /// </summary>
        public string GetEarString(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return Lang.strLeft();
                case EarStates.Right:
                    return Lang.strRight();
                case EarStates.Stereo:
                    return Lang.strBoth();

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Looks for an exact match only; a curve point near but not equal to the frequency does
        /// not count.
        /// </summary>
        private bool FindFrequency(IToneAudiogramCurve curve, int frequency)
        {
            for (var i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency == frequency)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts every point at or below the frequency wherever it sits in the curve.
        /// </summary>
        private int NumberOfPointsUpToFrequency(IToneAudiogramCurve curve, int frequency)
        {
            var result = 0;
            for (var i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency <= frequency)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps localized strings; each accessor fetches its text by key on every call.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name matches the full name of this view model type and is looked
            /// up in its assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.SpeechMappingGraphViewModel", typeof(SpeechMappingGraphViewModel).Assembly);

            public static string strNotConnected() => GetText("strNotConnected");

            public static string strDeleteCurve() => GetText("strDeleteCurve");

            public static string strDeletePoint() => GetText("strDeletePoint");

            public static string strHtl() => GetText("strHtl");

            public static string strUcl() => GetText("strUcl");

            public static string strPredictedUcl() => GetText("strPredictedUcl");

            public static string strLeft() => GetText("strLeft");

            public static string strRight() => GetText("strRight");

            public static string strBoth() => GetText("strBoth");

            public static string strDemo() => GetText("strDemo");

            public static string strDaysLeft() => GetText("strDaysLeft");

            public static string strShortTimeAverage() => GetText("strShortTimeAverage");

            private static string GetText(string key)
            {
                // ResourceManager.GetString(string) uses the current UI culture and falls back
                // through parent cultures.
                var text = _rm.GetString(key);
                // A missing key throws rather than showing an empty label, so each key above needs
                // a resource entry.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
