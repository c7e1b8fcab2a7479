/*
 * Builds and draws a graph's measurement curves: each curve keeps one live shape for the current
 * fitting measurement and a list of recorded shapes, one per enabled stored item. UpdateRecord
 * throws away the recorded shapes, rebuilds one per enabled item, and folds the value range of
 * each checked curve into a record minimum and maximum. ShowRecordedShapes then puts those shapes
 * back on the base graph. UpdateCurrent feeds the latest fitting measurement to the live shape and
 * merges its range with the record range. Both ranges use -32767 as an "unset" marker. Each curve
 * owns its shapes and pens and disposes them.
 */
using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.MeasureControl;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public partial class Graph : MeasureFormControl, IPrintable
    {
        #region Curve

        /// <summary>
        /// Base for every graph curve type. Subclasses supply the live shape in _activeShape and
        /// fill _recordedShapes in UpdateRecord. This class handles showing, hiding, disposing and
        /// min/max bookkeeping for both.
        /// </summary>
        internal abstract class Curve : Object
        {
            #region Members

            /// <summary>
            /// Marker for a minimum or maximum that has not been set. Any real value equal to
            /// -32767 is treated as unset and ignored by the range updates.
            /// </summary>
            private const int InvalidValue = -32767;

            /// <summary>
            /// Shapes owned by this curve. They are disposed in ClearRecordedShapes and Dispose,
            /// and they appear on the graph only through ShowRecordedShapes.
            /// </summary>
            protected List<Shape> _recordedShapes = new List<Shape>();

            protected int _broadbandCorrection;

            /// <summary>
            /// The parent graph's layer set. Its baseGraph.Shapes list is edited directly when
            /// recorded shapes are shown.
            /// </summary>
            protected Layers _layers;
            /// <summary>
            /// The live curve shape. It stays null until a subclass assigns it, so the show and
            /// hide helpers check for null.
            /// </summary>
            protected Shape _activeShape;

            /// <summary>
            /// Running extremes over all checked recorded curves since the last
            /// ResetMinimumMaximum.
            /// </summary>
            private int recordMax = InvalidValue;
            private int recordMin = InvalidValue;

            /// <summary>
            /// Extremes of the most recent live curve. Each SetLiveMinimumMaximum call replaces
            /// them.
            /// </summary>
            private int liveMax = InvalidValue;
            private int liveMin = InvalidValue;

            /// <summary>
            /// Correction value handed to every shape this curve creates, both live and recorded.
            /// </summary>
            internal int broadbandCorrection;
            private bool onTopMode;

            private CompressionRatioResolution compressionRatioResolution;

            #endregion

            #region Properties

            internal int BroadbandCorrection
            {
                get => broadbandCorrection;
                set => broadbandCorrection = value;
            }

            internal CompressionRatioResolution CompressionRatioResolution
            {
                get => compressionRatioResolution;
                set => compressionRatioResolution = value;
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Takes the layer set from the parent graph, so this curve's shapes draw into the same
            /// base graph as the parent's other shapes.
            /// </summary>
            internal Curve(
                Graph parent,
                CurveShapeType shapeType,
                ICommonView viewSettings,
                int broadbandCorrection,
                string debugString = "No debug string") : base(parent, shapeType, viewSettings)
            {
                DebugString = debugString;
                _layers = parent._layers;
                ViewSettings = viewSettings;
                this.broadbandCorrection = broadbandCorrection;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Inserts the live shape first. ShowRecordedShapes then reorders the base graph's
            /// shapes.
            /// </summary>
            protected override void _Show()
            {
                ShowShape(_activeShape);
                ShowRecordedShapes();
            }

            /// <summary>
            /// Removes both the live shape and every recorded shape from the graph, but keeps the
            /// objects so they can be shown again.
            /// </summary>
            protected override void _Hide()
            {
                HideShape(_activeShape);
                HideRecordedShapes();
            }

            /// <summary>
            /// Clears record and live bounds and pushes the unset pair to SetMinimumMaximum. The
            /// next update then starts from an empty range instead of widening an old one.
            /// </summary>
            public void ResetMinimumMaximum()
            {
                recordMax = InvalidValue;
                recordMin = InvalidValue;
                liveMax = InvalidValue;
                liveMin = InvalidValue;

                SetMinimumMaximum(recordMin, recordMax);
            }

            /// <summary>
            /// Widens the record range and never narrows it. Example: recordMin unset and min 40
            /// gives 40; a later min 35 gives 35; a later min 50 leaves 35. An input of -32767
            /// leaves that bound unchanged.
            /// </summary>
            public void UpdateRecordMinimumMaximum(int min, int max)
            {
                if (min != InvalidValue)
                {
                    recordMin = recordMin == InvalidValue ? min : Math.Min(recordMin, min);
                }
                if (max != InvalidValue)
                {
                    recordMax = recordMax == InvalidValue ? max : Math.Max(recordMax, max);
                }

                SetMinimumMaximum(recordMin, recordMax);
            }

            /// <summary>
            /// Replaces the live bounds and combines them with the record bounds. Example: record
            /// 35..90 with live 50..95 gives 35..95. With no record bounds the live pair is passed
            /// through unchanged, even if it holds the unset marker.
            /// </summary>
            public void SetLiveMinimumMaximum(int min, int max)
            {
                int totalMin = InvalidValue;
                int totalMax = InvalidValue;

                liveMax = max;
                liveMin = min;

                if (recordMin != InvalidValue && liveMin != InvalidValue)
                {
                    totalMin = Math.Min(recordMin, liveMin);
                }
                else if (recordMin != InvalidValue)
                {
                    totalMin = recordMin;
                }
                else
                {
                    totalMin = liveMin;
                }

                if (recordMax != InvalidValue && liveMax != InvalidValue)
                {
                    totalMax = Math.Max(recordMax, liveMax);
                }
                else if (recordMax != InvalidValue)
                {
                    totalMax = recordMax;
                }
                else
                {
                    totalMax = liveMax;
                }

                SetMinimumMaximum(totalMin, totalMax);
            }

            /// <summary>
            /// Looks up the entry stored under id. Callers must be ready for a null result when
            /// nothing is stored.
            /// </summary>
            protected RecordEntry GetRecordEntry(RecordEntries recordEntries, int id)
            {
                return recordEntries.GetValueOrNull(id);
            }

            /// <summary>
            /// Turns a subclass offset into a layer id by adding 400000. Example: offset 4500 gives
            /// 404500 and offset 3000 gives 403000. The int plus uint sum is computed as long
            /// before the cast back to uint.
            /// </summary>
            protected uint GetActiveLayer(uint curveOffset)
            {
                return (uint) (400000 + curveOffset);
            }

            /// <summary>
            /// Takes the shapes off the graph before disposing them, then empties the list. Later
            /// show and hide calls then cannot reach disposed shapes.
            /// </summary>
            protected void ClearRecordedShapes()
            {
                HideRecordedShapes();
                foreach (var recordedShape in _recordedShapes)
                {
                    recordedShape.Dispose();
                }
                _recordedShapes.Clear();
            }

            /// <summary>
            /// Only registers the shape. It reaches the graph when ShowRecordedShapes runs, and
            /// only if it is checked.
            /// </summary>
            protected void AddRecordedShape(Shape recordedShape)
            {
                _recordedShapes.Add(recordedShape);
            }

            private void HideRecordedShapes()
            {
                foreach (var recordedShape in _recordedShapes)
                {
                    HideShape(recordedShape);
                }
            }

            /// <summary>
            /// Tolerates null because _activeShape may not be assigned yet.
            /// </summary>
            private void HideShape(Shape shape)
            {
                if (shape != null)
                {
                    shape.Remove();
                }
            }

            /// <summary>
            /// Live pen width depends on curve resolution: the two smooth resolutions get 2, every
            /// other resolution gets 3.
            /// </summary>
            protected float GetLivePenWidth(BriteMex.Modules.FftCurve.Interface.Curve curve)
            {
                if (curve.Resolution == CurveType.CurveTypes.Resolution.Smooth20Curve ||
                    curve.Resolution == CurveType.CurveTypes.Resolution.Smooth29Curve)
                {
                    return 2f;
                }

                return 3f;
            }

            /// <summary>
            /// Replaces on the base graph every shape whose tag has the same curve-shape type as
            /// the first recorded shape, then adds back only the checked ones. With an empty list
            /// it returns at once, so earlier shapes of that type stay on the graph. The first
            /// shape's Tag must be a ShapeTag, or the cast throws.
            /// </summary>
            protected virtual void ShowRecordedShapes()
            {
                if (_recordedShapes.Count == 0)
                {
                    return;
                }

                var basegraphShapes = _layers.baseGraph.Shapes;
                int shapesCount = basegraphShapes.Count;

                // If there are multiple curves of the same type visible (e.g.
                // Curve Data vs Overlay) all curves will be in _recordedShapes list.
                // Enumerating these curves later on in this function will not work
                // since elements will not be in this list anymore after clause
                // _recordedShapes.Clear(); Therefore keep copy of ShapeTag to ensure
                // all elements of a type will be removed from the current list of
                // baseGraph shapes.
                var typeOfShapesToRemove = ((ShapeTag)_recordedShapes[0].Tag).CurveShape;
                // Walks backwards so that RemoveAt does not shift the indexes of shapes not yet
                // visited.
                for (int index = shapesCount - 1; index >= 0; index--)
                {
                    BriteMex.BaseGraph.Shape shape = basegraphShapes[index];
                    // Shapes without a ShapeTag, or tagged with another curve type, stay on the
                    // graph.
                    if ((shape.Tag is ShapeTag) && ((ShapeTag)shape.Tag).CurveShape == typeOfShapesToRemove)
                    {
                        basegraphShapes.RemoveAt(index);
                    }
                }

                foreach (var recordedShape in _recordedShapes)
                {
                    // Unchecked shapes stay in _recordedShapes but are not drawn, so toggling
                    // Checked and calling this again is enough to show them.
                    if (recordedShape.Checked)
                    {
                        basegraphShapes.Add(recordedShape.BasegraphShape);
                    }
                }

                // UpdateBasegraphLayerOrder ensures that live curve is always on top.
                Graph.UpdateBasegraphLayerOrder(basegraphShapes);
            }

            /// <summary>
            /// Null-tolerant counterpart of HideShape, used for the live shape.
            /// </summary>
            private void ShowShape(Shape shape)
            {
                if (shape != null)
                {
                    shape.Insert();
                }
            }

            /// <summary>
            /// Recorded shapes are cleared and disposed before the live shape. Subclasses that own
            /// a pen release it in their own Dispose and then call this one.
            /// </summary>
            public override void Dispose()
            {
                ClearRecordedShapes();

                if (_activeShape != null)
                {
                    _activeShape.Dispose();
                }
            }

            /// <summary>
            /// Free text passed to the constructor, with a default value when none is given.
            /// </summary>
            public string DebugString { get; private set; }

            #endregion

            public bool OnTopMode
            {
                get => onTopMode;
                set => onTopMode = value;
            }

            /// <summary>
            /// Refreshes the live shape from the current measurement in record.
            /// </summary>
            public abstract void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode);
            /// <summary>
            /// Rebuilds the recorded shapes from the items of itemSet.
            /// </summary>
            public abstract void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode);

            /// <summary>
            /// Applies an item's own pen settings to a recorded shape.
            /// </summary>
            protected abstract void UpdateCustomItemStatus(Item item, ref Shape recShape);
        }

        #endregion

        #region Average

        internal partial class Average : Curve
        {
            /// <summary>
            /// Takes the live shape off the graph; this method does not put it back. Then rebuilds
            /// one recorded shape per enabled item whose curve can be found, and finally redraws
            /// the recorded set.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                // Clearing and resetting before the loop means the range reflects only this
                // record's checked curves, not earlier ones.
                ClearRecordedShapes();
                ResetMinimumMaximum();

                foreach (KeyValuePair<int, Item> kv in itemSet.Items)
                {
                    // Disabled items get no shape at all. Enabled but unchecked items get a shape
                    // that is kept but not drawn.
                    Item item = kv.Value;

                    if (item.IsEnabled())
                    {
                        // The shape is built before the curve is known. It is added only when
                        // GetCurve returns a curve.
                        var currentShape = GetRecordedShape(kv.Key, item);

                        // Takes the entry for the item's test type and ID, plus the REUG curve the
                        // parent selects for the applied REUR.
                        Modules.FftCurve.Interface.Curve curve = GetCurve(
                            record[item.TestType].GetValueOrNull(item.ID),
                            parent.GetSelectedREUG(record, parent.fittingDetails.AppliedReur.AppliedReur),
                            viewMode);

                        if (curve != null) // Otherwise live curve will be visible as long as recorded is hidden.
                        {
                            ((CurveShape) currentShape).Update(curve);
                            currentShape.Checked = item.IsChecked;
                            AddRecordedShape(currentShape);
                            // Only checked curves widen the range, so hidden curves do not stretch
                            // the axes.
                            if (currentShape.Checked)
                            {
                                // Reads the minimum and maximum from the curve's cB values.
                                UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                            }
                        }
                    }
                }

                ShowRecordedShapes();
            }

            /// <summary>
            /// Each shape gets its own clone of the item's average pen, so disposing the shape's
            /// pen does not affect the item's pen.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
            {
                Pen avgPen = (Pen) item.AveragePen.Clone();
                ((CurveShape) recShape).Pen = avgPen;
                ((CurveShape) recShape).BasePenWidth = avgPen.Width;
            }

            /// <summary>
            /// The live pen is released first; base.Dispose then disposes the shapes that
            /// referenced it.
            /// </summary>
            public override void Dispose()
            {
                if (pen != null)
                {
                    pen.Dispose();
                    pen = null;
                }
                base.Dispose();
            }

            /// <summary>
            /// Picks the live colour: an itemSet with CurrentCurveId -1 gets black, otherwise the
            /// configured colour for this test type and curve ID. Pen and live shapes are rebuilt
            /// only when the colour changes, so a new width with the same colour does not take
            /// effect.
            /// </summary>
            private void InitializeLive(ItemSet itemSet, float penWidth)
            {
                Color color;

                if (itemSet.CurrentCurveId == -1)
                {
                    color = Color.Black;
                }
                else
                {
                    color = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
                }

                if (color != this.color)
                {
                    this.color = color;
                    // The old pen is released before the new one replaces it, so each colour
                    // change leaves only one live pen.
                    if (pen != null)
                    {
                        pen.Dispose();
                        pen = null;
                    }
                    pen = new Pen(color, penWidth);

                    // Rebuilding the shapes here means both live variants draw with the new pen.
                    SetLiveShapes(penWidth, shapeType);
                }
            }

            /// <summary>
            /// Initial live setup in the REUR colour at width 3, with the average curve shape type.
            /// </summary>
            private void InitializeLive()
            {
                Color color = (Color) remViewSettings.CurveColors.ReurColor;

                pen = new Pen(color, 3f);

                var activeLayer = GetActiveLayer(liveLayerOffset);

                SetLiveShapes(pen.Width, CurveShapeType.AverageCurve);
            }

            /// <summary>
            /// Creates both live variants on one layer with one shared pen and ID 0. Speech mapping
            /// uses the step-or-line and plain smooth shapes; other test types use the piecewise
            /// ones. It ends by making the smooth variant active.
            /// </summary>
            private void SetLiveShapes(float penWidth, CurveShapeType shapeType)
            {
                var activeLayer = GetActiveLayer(liveLayerOffset);

                if (testType == TestType.SpeechMapping)
                {
                    liveStepsShape = new StepOrLineCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                    liveSmoothCurveShape = new SmoothCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                }
                else
                {
                    liveStepsShape = new StepPiecewiseCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                    liveSmoothCurveShape = new SmoothPiecewiseCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                }

                // The chosen width is also stored as the base width on each live shape.
                liveStepsShape.BasePenWidth = penWidth;
                liveSmoothCurveShape.BasePenWidth = penWidth;

                // Every rebuild starts in smooth style, whatever the configured style is.
                SetLiveShapeStyle(CurveStyle.Smooth);
            }

            /// <summary>
            /// Builds an unfilled shape for one item in the configured curve style, with its own
            /// clone of the item's average pen. The layer is the item's LayerId plus
            /// recordedLayerOffset. Unknown styles fall through to smooth.
            /// </summary>
            private Shape GetRecordedShape(int id, Item item)
            {
                var layerId = item.LayerId + recordedLayerOffset;
                var avgPen = (Pen) item.AveragePen.Clone();
                switch (remViewSettings.CurveStyle)
                {
                    case CurveStyle.Steps:
                        Shape stepsGraphRecordedShape = null;

                        // Speech mapping draws steps as step-or-line shapes, and other test types
                        // as piecewise steps, matching the live shapes built in SetLiveShapes.
                        if (testType == TestType.SpeechMapping)
                        {
                            stepsGraphRecordedShape = new StepOrLineCurveShape(
                                CurveShapeType.AverageCurve,
                                parent._layers,
                                item.ID,
                                layerId,
                                avgPen,
                                ViewSettings,
                                broadbandCorrection);
                        }
                        else
                        {
                            stepsGraphRecordedShape = new StepPiecewiseCurveShape(
                                CurveShapeType.AverageCurve,
                                parent._layers,
                                item.ID,
                                layerId,
                                avgPen,
                                ViewSettings,
                                broadbandCorrection);
                        }

                        // The base width comes from the item's own pen, not from the clone's later
                        // state.
                        stepsGraphRecordedShape.BasePenWidth = item.AveragePen.Width;
                        return stepsGraphRecordedShape;

                    case CurveStyle.Smooth:
                    default:

                        SmoothCurveShape smoothGraphRecordedShape = null;
                        // Same split by test type as the steps case, for the smooth shapes.
                        if (testType == TestType.SpeechMapping)
                        {
                            smoothGraphRecordedShape = new SmoothCurveShape(
                                CurveShapeType.AverageCurve,
                                parent._layers,
                                item.ID,
                                layerId,
                                avgPen,
                                ViewSettings,
                                broadbandCorrection);
                        }
                        else
                        {
                            smoothGraphRecordedShape = new SmoothPiecewiseCurveShape(
                                CurveShapeType.AverageCurve,
                                parent._layers,
                                item.ID,
                                layerId,
                                avgPen,
                                ViewSettings,
                                broadbandCorrection);
                        }
                        smoothGraphRecordedShape.BasePenWidth = item.AveragePen.Width;
                        return smoothGraphRecordedShape;
                }
            }

            /// <summary>
            /// Takes the current live shape off the graph, selects the variant for style and
            /// inserts it. Any style other than Steps or Smooth keeps the previous shape but still
            /// records the new style.
            /// </summary>
            private void SetLiveShapeStyle(CurveStyle style)
            {

                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                switch (style)
                {
                    case CurveStyle.Steps:
                        _activeShape = liveStepsShape;
                        break;

                    case CurveStyle.Smooth:
                        _activeShape = liveSmoothCurveShape;
                        break;
                }

                // Stored so that later updates can detect a mismatch with the configured style.
                shapeStyle = style;
                _activeShape.Insert();
            }

            /// <summary>
            /// Returns a curve from a RecordEntry.
            /// The curve can be a FlatEarSpl in an SPL/AudiogramSpl scale.
            /// Threshold REUR will be applied to the curve in an AudiogramHl/....
            /// REAG/RECD will be applied in all scales.
            /// </summary>
            /// <param name="recordEntry"></param>
            /// <param name="usedREUG">The served display REUG curve</param>
            /// <param name="viewMode"></param>
            /// <returns></returns>
            protected virtual Modules.FftCurve.Interface.Curve GetCurve(RecordEntry recordEntry, Modules.FftCurve.Interface.Curve usedREUG, ViewMode viewMode)
            {
                // No stored entry means no curve, so the caller skips this item.
                if (recordEntry == null)
                {
                    return null;
                }

                switch (viewMode)
                {
                    // Functional view shows the stored Recd161 measurement. In an HL scale it
                    // first becomes a converted copy for the parent's ear.
                    case ViewMode.functional:
                        {
                            // In the HL scale the measured SPL curve is converted into a new
                            // curve, and the stored SPL curve is never changed.
                            if (ViewSettings.ViewModeScale == GraphType.Hl)
                            {
                                var curveHl = GetHlSplConvertCurve(recordEntry.Measurement[StorageCurveType.Recd161]);
                                Hl2Spl.SPL2HL(recordEntry.Measurement[StorageCurveType.Recd161], curveHl, parent.Ear);
                                return curveHl;
                            }
                            else
                            {
                                return recordEntry.Measurement[StorageCurveType.Recd161];
                            }
                        }

                    // Aided-profile and spl90 views return the stored curve of that type without
                    // any scale conversion.
                    case ViewMode.aidedProfile:
                        {
                            return recordEntry.Measurement[StorageCurveType.Rear161];
                        }

                    case ViewMode.spl90:
                        {
                            return recordEntry.Measurement[StorageCurveType.Spl90];
                        }

                    // Threshold view works out an aided threshold from audiogram, fitting details
                    // and REUG. Aided fitting mode bases it on the Spl90 measurement; any other
                    // mode uses Rear161.
                    case ViewMode.threshold:
                        {
                            if (parent.fittingDetails.FittingMode == FittingMode.Aided)
                            {
                                return AidedThreshold.GetCurve(
                                    parent.audiogramData,
                                    ViewSettings.ViewModeScale,
                                    recordEntry,
                                    parent.fittingDetails,
                                    usedREUG,
                                    StorageCurveType.Spl90,
                                    parent.Ear,
                                    patCurve);
                            }
                            return AidedThreshold.GetCurve(
                                parent.audiogramData,
                                ViewSettings.ViewModeScale,
                                recordEntry,
                                parent.fittingDetails,
                                usedREUG,
                                StorageCurveType.Rear161,
                                parent.Ear,
                                patCurve);
                        }

                    // Other view modes yield null, so no recorded shape is added for them.
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region Peak


        /// <summary>
        /// Peak curves read the FittingPeak measurement for both the live and the recorded shapes.
        /// The live curve is drawn with a pen made by GuiColors.Lighter from the curve colour.
        /// </summary>
        internal class Peak : Curve
        {
            /// <summary>
            /// Width used only by the parameterless InitializeLive. Later rebuilds take the width
            /// from GetLivePenWidth.
            /// </summary>
            private const int PEN_WIDTH = 3;

            /// <summary>
            /// The two live variants. SetLiveShapeStyle chooses which one is _activeShape.
            /// </summary>
            private StepCurveShape liveStepsShape;
            private SmoothCurveShape liveSmoothCurveShape;

            /// <summary>
            /// Style of the live shape now shown, compared with the configured style on each
            /// UpdateCurrent.
            /// </summary>
            private CurveStyle shapeStyle;

            private RemView remViewSettings;

            private Pen pen;
            /// <summary>
            /// Colour of the current live pen. A change triggers a full rebuild of the pen and live
            /// shapes.
            /// </summary>
            private Color color;
            private TestType testType;

            /// <summary>
            /// The live layer becomes 404500 through GetActiveLayer. Recorded shapes use the item's
            /// LayerId plus 4000, for example LayerId 2 gives 4002.
            /// </summary>
            private uint liveLayerOffset = 4500;
            private uint recordedLayerOffset = 4000;

            /// <summary>
            /// Set to the current curve ID on each colour check.
            /// </summary>
            private int lastCurveId = int.MinValue;

            #region Constructor

            /// <summary>
            /// Builds the live shapes at once, so _activeShape is set before the first update.
            /// </summary>
            public Peak(
                Graph parent,
                CurveShapeType shapeType,
                TestType testType,
                RemView remViewSettings,
                ICommonView viewSettings,
                int broadbandCorrection) : base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
            {
                this.remViewSettings = remViewSettings;
                this.testType = testType;

                InitializeLive();
            }

            #endregion

            /// <summary>
            /// The live curve always comes from the fitting entry at key 0, converted to HL when
            /// the scale is HL. Width and colour are refreshed, the configured style is applied,
            /// and the range is merged with the record range before the shape is redrawn.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                RecordEntry fittingPeakEntry = record[TestType.Fitting][0];
                Modules.FftCurve.Interface.Curve curve = null;
                if (ViewSettings.ViewModeScale == GraphType.Hl)
                {
                    var curveHl = GetHlSplConvertCurve(fittingPeakEntry.Measurement[StorageCurveType.FittingPeak]);
                    Hl2Spl.SPL2HL(fittingPeakEntry.Measurement[StorageCurveType.FittingPeak], curveHl, parent._ear);
                    curve = curveHl;
                }
                else
                {
                    curve = fittingPeakEntry.Measurement[StorageCurveType.FittingPeak];
                }
                // The width from the curve's resolution is used only if the colour also changed
                // and the shapes are rebuilt.
                InitializeLive(itemSet, GetLivePenWidth(curve));

                // A rebuild in InitializeLive resets the live shape to smooth, so this check puts
                // back a configured Steps style afterwards.
                if (remViewSettings.CurveStyle != shapeStyle)
                {
                    SetLiveShapeStyle(remViewSettings.CurveStyle);
                }

                // Merges with the record range, so recorded peaks still count when scaling.
                SetLiveMinimumMaximum(curve.cB.Min, curve.cB.Max);
                ((CurveShape) _activeShape).Update(curve);
                // Inserting again makes the live curve visible even after UpdateRecord removed it.
                _activeShape.Insert();
            }

            /// <summary>
            /// Same rebuild sequence as the average curve. Here the curve choice follows
            /// ViewSettings.ViewMode, not the viewMode argument.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                ClearRecordedShapes();
                ResetMinimumMaximum();

                foreach (KeyValuePair<int, Item> kv in itemSet.Items)
                {
                    Item item = kv.Value;

                    if (item.IsEnabled())
                    {
                        var currentShape = GetRecordedShape(kv.Key, item);

                        Modules.FftCurve.Interface.Curve curve = GetCurve(
                            record[item.TestType].GetValueOrNull(item.ID));

                        if (curve != null) // Otherwise live curve will be visible as long as recorded is hidden.
                        {
                            ((CurveShape) currentShape).Update(curve);
                            currentShape.Checked = item.IsChecked;
                            AddRecordedShape(currentShape);
                            // Only checked recorded curves widen the range.
                            if (currentShape.Checked)
                            {
                                UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                            }
                        }
                    }
                }

                ShowRecordedShapes();
            }

            /// <summary>
            /// Gives the shape its own clone of the item's peak pen and copies that pen's width as
            /// the base width.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
            {
                ((CurveShape) recShape).Pen = (Pen) item.PeakPen.Clone();
                ((CurveShape) recShape).BasePenWidth = ((Pen) item.PeakPen.Clone()).Width;
            }

            #region Methods

            /// <summary>
            /// Releases the live pen, then lets the base class dispose the shapes.
            /// </summary>
            public override void Dispose()
            {
                if (pen != null)
                {
                    pen.Dispose();
                    pen = null;
                }
                base.Dispose();
            }

            /// <summary>
            /// Same colour rule as the average curve: ID -1 gives black. On a colour change the
            /// live pen is rebuilt from the GuiColors.Lighter result of the colour, and new step
            /// and smooth shapes are created with it.
            /// </summary>
            private void InitializeLive(ItemSet itemSet, float penWidth)
            {
                lastCurveId = itemSet.CurrentCurveId;

                Color color;

                if (itemSet.CurrentCurveId == -1)
                {
                    color = Color.Black;
                }
                else
                {
                    color = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
                }

                if (color != this.color)
                {
                    this.color = color;
                    if (pen != null)
                    {
                        pen.Dispose();
                        pen = null;
                    }
                    // Disposing the old pen first leaves only one live pen alive.
                    pen = new Pen(GuiColors.Lighter(color), penWidth);

                    var activeLayer = GetActiveLayer(liveLayerOffset);

                    liveStepsShape = new StepCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                    liveStepsShape.BasePenWidth = penWidth;

                    liveSmoothCurveShape = new SmoothCurveShape(
                        shapeType,
                        parent._layers,
                        0,
                        activeLayer,
                        pen,
                        ViewSettings,
                        broadbandCorrection,
                        live: true);
                    liveSmoothCurveShape.BasePenWidth = penWidth;

                    // Resets to smooth, and UpdateCurrent then switches to the configured style if
                    // it differs.
                    SetLiveShapeStyle(CurveStyle.Smooth);
                }
            }

            /// <summary>
            /// Initial setup from the REUR colour at PEN_WIDTH. Both variants use the average curve
            /// shape type here, not the type passed to the constructor.
            /// </summary>
            private void InitializeLive()
            {
                Color color = (Color) remViewSettings.CurveColors.ReurColor;

                pen = new Pen(GuiColors.Lighter(color), PEN_WIDTH);

                var activeLayer = GetActiveLayer(liveLayerOffset);


                liveStepsShape = new StepCurveShape(
                    CurveShapeType.AverageCurve,
                    parent._layers,
                    0,
                    activeLayer,
                    pen,
                    ViewSettings,
                    broadbandCorrection,
                    live: true);
                liveStepsShape.BasePenWidth = pen.Width;

                liveSmoothCurveShape = new SmoothCurveShape(
                    CurveShapeType.AverageCurve,
                    parent._layers,
                    0,
                    activeLayer,
                    pen,
                    ViewSettings,
                    broadbandCorrection,
                    live: true);
                liveSmoothCurveShape.BasePenWidth = pen.Width;

                SetLiveShapeStyle(CurveStyle.Smooth);
            }

            /// <summary>
            /// Builds a peak-curve shape for one item with its own clone of the item's peak pen.
            /// Unknown styles fall through to smooth.
            /// </summary>
            private Shape GetRecordedShape(int id, Item item)
            {
                var layerId = item.LayerId + recordedLayerOffset;
                var recordedPen = (Pen) item.PeakPen.Clone();
                switch (remViewSettings.CurveStyle)
                {
                    case CurveStyle.Steps:
                        var  stepsGraphRecordedShape = new StepCurveShape(
                            CurveShapeType.PeakCurve,
                            parent._layers,
                            item.ID,
                            layerId,
                            recordedPen,
                            ViewSettings,
                            broadbandCorrection);

                        stepsGraphRecordedShape.BasePenWidth = item.PeakPen.Width;
                        return stepsGraphRecordedShape;

                    case CurveStyle.Smooth:
                    default:

                        var smoothGraphRecordedShape = new SmoothCurveShape(
                            CurveShapeType.PeakCurve,
                            parent._layers,
                            item.ID,
                            layerId,
                            recordedPen,
                            ViewSettings,
                            broadbandCorrection);
                        smoothGraphRecordedShape.BasePenWidth = item.PeakPen.Width;
                        return smoothGraphRecordedShape;
                }
            }

            /// <summary>
            /// Sets the live shape to either Step or Smooth curve.
            /// </summary>
            /// <param name="style">Style of the shape</param>
            private void SetLiveShapeStyle(CurveStyle style)
            {

                // Removing first keeps a single live shape on the graph when switching variants.
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                switch (style)
                {
                    case CurveStyle.Steps:
                        _activeShape = liveStepsShape;
                        break;

                    case CurveStyle.Smooth:
                        _activeShape = liveSmoothCurveShape;
                        break;
                }

                shapeStyle = style;
                _activeShape.Insert();
            }

            /// <summary>
            /// Returns a curve from a RecordEntry.
            /// The curve is the fitting peak curve, converted to HL in an HL scale.
            /// </summary>
            /// <param name="recordEntry"></param>
            /// <returns></returns>
            private Modules.FftCurve.Interface.Curve GetCurve(RecordEntry recordEntry)
            {
                if (recordEntry == null)
                {
                    return null;
                }

                switch (ViewSettings.ViewMode)
                {
                    case ViewMode.functional:
                        {
                            if (ViewSettings.ViewModeScale == GraphType.Hl)
                            {
                                var curveHl = GetHlSplConvertCurve(recordEntry.Measurement[StorageCurveType.FittingPeak]);
                                Hl2Spl.SPL2HL(recordEntry.Measurement[StorageCurveType.FittingPeak], curveHl, parent._ear);
                                return curveHl;
                            }
                            else
                            {
                                return recordEntry.Measurement[StorageCurveType.FittingPeak];
                            }
                        }
                    default:
                        {
                            return null;
                        }
                }
            }

            #endregion
        }

        #endregion

        #region FPeak

        /// <summary>
        /// Draws only a live curve from the FittingFallingPeak measurement, on one smooth shape in
        /// the REUR colour.
        /// </summary>
        internal class FallingPeak : Curve
        {
            /// <summary>
            /// Starting width only; UpdateCurrent sets the base width from the curve resolution
            /// each time.
            /// </summary>
            private const int INITIAL_PEN_WIDTH = 1;

            private SmoothCurveShape stepsShape;
            private Pen pen;

            /// <summary>
            /// The single shape sits on layer 403000, from offset 3000, and becomes _activeShape at
            /// once. This class has no style switching.
            /// </summary>
            public FallingPeak(
                Graph parent,
                CurveShapeType shapeType,
                RemView remView,
                ICommonView viewSettings,
                int broadBandCorrection) : base(parent, shapeType, viewSettings, broadBandCorrection)
            {
                Color color = (Color) remView.CurveColors.ReurColor;

                pen = new Pen(color, INITIAL_PEN_WIDTH);

                var activeLayer = GetActiveLayer(3000);

                stepsShape = new SmoothCurveShape(
                    shapeType,
                    parent._layers,
                    0,
                    activeLayer,
                    pen,
                    viewSettings,
                    broadBandCorrection,
                    live: true);
                _activeShape = stepsShape;
            }

            /// <summary>
            /// Reads the fitting entry at key 0 and converts it to HL in an HL scale. The range is
            /// set directly, not merged, since this class never adds recorded shapes.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                RecordEntry fPeakEntry = record[TestType.Fitting][0];

                Modules.FftCurve.Interface.Curve curve = null;
                if (ViewSettings.ViewModeScale == GraphType.Hl)
                {
                    var curveHl = GetHlSplConvertCurve(fPeakEntry.Measurement[StorageCurveType.FittingFallingPeak]);
                    Hl2Spl.SPL2HL(fPeakEntry.Measurement[StorageCurveType.FittingFallingPeak], curveHl, parent.Ear);
                    curve = curveHl;
                }
                else
                {
                    curve = fPeakEntry.Measurement[StorageCurveType.FittingFallingPeak];
                }

                SetMinimumMaximum(curve.cB.Min, curve.cB.Max);
                // The width is refreshed every update, so a resolution change takes effect without
                // rebuilding the shape.
                _activeShape.BasePenWidth = GetLivePenWidth(curve);
                ((CurveShape) _activeShape).Update(curve);
                _activeShape.Insert();
            }

            public override void Dispose()
            {
                if (pen != null)
                {
                    pen.Dispose();
                    pen = null;
                }
                base.Dispose();
            }

            /// <summary>
            /// Only removes the live shape. The next UpdateCurrent inserts it again.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }
            }

            /// <summary>
            /// No recorded shapes exist, so there is no item status to apply.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
            {
                // Only live scope view
            }
        }

        #endregion

        #region Percentile

        internal partial class Percentile : Curve
        {
            /// <summary>
            /// Step and smooth range shapes for the two curve styles, tracked by shapeStyle.
            /// </summary>
            private StepRangeShape rangeShapeStep;
            private SmoothRangeShape rangeShapeSmooth;

            private CurveStyle shapeStyle;

            private RemView remViewSettings;

            /// <summary>
            /// Recorded percentile shapes use a smaller offset than peak shapes, 2500 against 4000.
            /// </summary>
            private uint recordedLayerOffset = 2500;

            /// <summary>
            /// Brush and colour used to fill the range shapes for this test type.
            /// </summary>
            private Brush brush;
            private Color color;
            private TestType testType;
        }

        #endregion
    }
}
