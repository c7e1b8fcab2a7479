/*
 * Nested inside the Graph control, these classes turn stored REM measurement curves into polyline
 * shapes on the parent's numbered layers. The Curve-based objects (Recd, Delta, Average) build
 * shapes from a record and its ItemSet items and track a value range for the axis. The two
 * overlays each draw the single recorded unaided or aided curve, and only in comfort, threshold or
 * flat view. PredictedAidedThreshold subtracts measured gain from the interpolated unaided
 * audiogram. Drawn shapes are step or smooth variants chosen by CurveStyle, with Smooth as the
 * fallback, and CurveShape wraps a PolyLineShape and converts curve values into frequency points.
 * All of them share the parent's _layers and view settings; the overlays remove their previous
 * shape before building a new one, and PredictedAidedThreshold needs SetCurves before it is shown.
 */
#region Using

using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Data.Storage;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using FftCurve = BriteMex.Modules.FftCurve.Interface.Curve;

#endregion Using

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    /// <summary>
    /// Adds a number of graph objects to the graph that are REM specific.
    /// </summary>
    public partial class Graph : MeasureFormControl, System.IDisposable, IPrintable
    {
        #region Objects

        /// <summary>
        /// Draws a recorded shape with curves that are specific to the REM application.
        /// </summary>
        internal partial class Recd : Curve

        {
            #region Private Methods
            /// <summary>
            /// Builds the two live shapes for the recorded curve, a step version and a smooth
            /// version, sharing one pen of width 3 in the first configured color for TestType.Recd;
            /// both are volatile and sit on the active layer found from the live layer offset.
            /// </summary>
            private void InitializeLive()
            {
                Color color;
                color = remViewSettings.CurveColors.GetColor(TestType.Recd, 0);

                pen = new Pen(color, 3);

                uint liveLayerId = GetActiveLayer(liveLayerOffset);

                liveStepsShape      = new StepOrLineCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, liveLayerId, pen, ViewSettings, broadbandCorrection, true);
                liveStepsShape.BasePenWidth = pen.Width;

                liveSmoothCurveShape = new SmoothOrLineCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, liveLayerId, pen, ViewSettings, broadbandCorrection, true);
                liveSmoothCurveShape.BasePenWidth = pen.Width;

                // The smooth shape is the starting style; later style changes go through the same
                // call.
                SetLiveShapeStyle(CurveStyle.Smooth);
            }

            /// <summary>
            /// Calculates the difference between the recorded curve and the measured coupler curve.
            /// </summary>
            private FftCurve GetLiveCurve(Record record)
            {
                // A curve is produced only when the record holds at least one SpeechMap entry and
                // a measured coupler curve; otherwise null comes back, which callers must treat as
                // nothing to draw.
                if (record[TestType.SpeechMap].Count > 0 && record.MeasuredCouplerCurve != null)
                {
                    FftCurve curve1 = null;
                    FftCurve curve2 = null;

                    // Only the first SpeechMap entry is used: its RETSP curve is passed first to
                    // CalculateDelta and the coupler curve second.
                    curve1 = record[TestType.SpeechMap][0].Measurement[StorageCurveType.RetspCurve];
                    curve2 = record.MeasuredCouplerCurve;
                    if (curve1 == null || curve2 == null)
                    {
                        return null;
                    }

                    // The result takes the resolution of the RETSP curve, not that of the coupler
                    // curve.
                    FftCurve delta = new FftCurve(curve1.Resolution);

                    try
                    {
                        // An ArgumentOutOfRangeException from the subtraction is caught, and the
                        // delta curve is returned as it stands after the call.
                        SubtractCurves.CalculateDelta(curve1, curve2, delta);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }

                    return delta;

                }
                else
                {
                    return null;
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Overlay that makes it easy to re-use an existing graph shape based on a record or data (iHasCurves).
        /// </summary>
        internal class MeasuredReurReug : Overlay
        {

            #region Fields
            /// <summary>
            /// The shape currently drawn, kept so the next UpdateOverlay, _Show or _Hide can remove
            /// or re-insert it; null until the first successful update.
            /// </summary>
            Shape shape;
            RemView remViewSettings;
            int broadbandCorrection;
            Pen pen;
            /// <summary>
            /// Fixed layer id for this overlay's shape; MeasuredReorReog uses 79500, so the two
            /// overlays never share a layer.
            /// </summary>
            uint layer = 79100;
            /// <summary>
            /// Base pen width, scaled by penFactor in UpdateOverlay; a factor of 1.5 gives a pen of
            /// width 3.
            /// </summary>
            const int PEN_WIDTH = 2;
            #endregion Fields

            #region Constructors and destructors

            /// <summary>
            /// Starts with a pen in ReurColor at the base width; UpdateOverlay later replaces it
            /// with one scaled by the pen factor.
            /// </summary>
            public MeasuredReurReug(Graph parent, CurveShapeType shapeType,
                                RemView remViewSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
            : base(parent, shapeType, guiColors, viewSettings)
            {
                this.remViewSettings = remViewSettings;
                this.broadbandCorrection = broadbandCorrection;
                pen = new Pen(remViewSettings.CurveColors.ReurColor, PEN_WIDTH);
            }

            #endregion Constructors and destructors

            #region Methods

            /// <summary>
            /// Removes the old shape first so it disappears even when the method returns early,
            /// then draws only in comfort, threshold or flat view and only when exactly one
            /// RecordedUnaided curve exists; zero or two such curves leave the overlay empty.
            /// </summary>
            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves,
                                           FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (shape != null)
                {
                    shape.Remove();
                }

                if (ViewSettings.ViewMode != ViewMode.Comfort
                    && ViewSettings.ViewMode != ViewMode.Threshold
                    && ViewSettings.ViewMode != ViewMode.Flat)
                {
                    return;
                }

                if (hasCurves.GetCurveCount(TestType.RecordedUnaided) != 1)
                {
                    return;
                }

                // A new pen and a new shape are built on every update, so the current pen factor
                // and curve style take effect.
                pen = new Pen(remViewSettings.CurveColors.ReurColor, PEN_WIDTH * penFactor);
                shape = GetRecordedShape();

                FftCurve measuredCurve = GetMeasuredCurve(hasCurves);
                // The overlay's range is set from the curve's smallest and largest values before
                // the shape receives its points.
                SetMinimumMaximum(measuredCurve.cB.Min, measuredCurve.cB.Max);
                ((CurveShape)shape).Update(measuredCurve);

                shape.Insert();
            }

            /// <summary>
            /// Nothing here depends on the width, so resizing leaves the overlay as it is.
            /// </summary>
            public override void Resize(int width)
            {

            }

            /// <summary>
            /// Re-inserts the last built shape; before the first successful update there is none,
            /// and this does nothing.
            /// </summary>
            protected override void _Show()
            {
                if (shape != null)
                {
                    shape.Insert();
                }
            }

            protected override void _Hide()
            {
                if (shape != null)
                {
                    shape.Remove();
                }
            }

            public override void Dispose()
            {
                GC.SuppressFinalize(this);
                if (shape != null)
                {
                    shape = null;
                }
                if (pen != null)
                {
                    pen.Dispose();
                }
            }

            #region Private Methods

            /// <summary>
            /// Step gives a StepCurveShape, while Smooth and any other style give a
            /// SmoothCurveShape; both use this overlay's fixed layer and current pen, and neither
            /// is volatile, unlike the live shapes in Recd.
            /// </summary>
            Shape GetRecordedShape()
            {

                switch (remViewSettings.CurveStyle)
                {
                    case CurveStyle.Step:
                        var step = new StepCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        step.BasePenWidth = PEN_WIDTH;
                        return step;
                    default:
                    case CurveStyle.Smooth:
                        var smooth = new SmoothCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        smooth.BasePenWidth = PEN_WIDTH;
                        return smooth;

                }


            }

            private FftCurve GetMeasuredCurve(IHasCurves hasCurves)
            {
                // Repeats the count check from UpdateOverlay, so a direct call with zero or
                // several unaided curves throws instead of picking one.
                if (hasCurves.GetCurveCount(TestType.RecordedUnaided) != 1)
                {
                    throw new NotSupportedException(
                        "One (and only one) unaided measurement is supported by this overlay.");
                }

                // Flat view shows the RETSP curve, converted to HL when the scale is HL. Threshold
                // and comfort views show the SPL curve. Any other view throws, and UpdateOverlay
                // here checks the view first, so it does not call this for other views.
                switch (ViewSettings.ViewMode)
                {
                    case ViewMode.Flat:
                        {
                            if (ViewSettings.ViewModeScale == GraphType.HL)
                            {
                                FftCurve curve = hasCurves.GetCurve(TestType.RecordedUnaided, 0, StorageCurveType.RetspCurve);
                                // GetHlSplConvertCurve supplies the target curve, which SPL2HL
                                // fills from the RETSP curve for the parent's ear; that target is
                                // what is returned.
                                FftCurve convertedCurve = GetHlSplConvertCurve(curve);

                                Hl2Spl.SPL2HL(curve, convertedCurve, parent.Ear);
                                return convertedCurve;
                            }
                            else
                            {
                                return hasCurves.GetCurve(TestType.RecordedUnaided, 0, StorageCurveType.RetspCurve);
                            }
                        }
                    case ViewMode.Threshold:
                    case ViewMode.Comfort:
                        {
                            return hasCurves.GetCurve(TestType.RecordedUnaided, 0, StorageCurveType.Spl);
                        }
                    default:
                        throw new NotSupportedException(""
                            + "The view is not supported by this overlay. View = " + ViewSettings.ViewMode.ToString());
                }
            }

            #endregion Private Methods
            #endregion Methods
        }

        /// <summary>
        /// Draws based on item set.
        /// </summary>
        internal class Delta : Curve

        {
            /// <summary>
            /// Read each time a shape is created, to choose between the step and smooth styles.
            /// </summary>
            RemView remViewSettings;
            Pen pen;


            #region Fields
            /// <summary>
            /// Added to each item's layer id, so delta shapes sit on layers of their own.
            /// </summary>
            uint recordedLayerOffset = 5000;
            #endregion Fields

            #region Constructors and destructors

            /// <summary>
            /// Only the view settings holding the curve style are stored here; the broadband
            /// correction and the common view settings go to the base Curve.
            /// </summary>
            public Delta(Graph parent, CurveShapeType shapeType, RemView remViewSettings, ICommonView viewSettings,
                                        int broadbandCorrection,
                                  string debugString = "No debug string") : base(parent, shapeType, viewSettings, broadbandCorrection, debugString)
            {
                this.remViewSettings = remViewSettings;

            }

            #endregion Constructors and destructors

            #region Methods

            /// <summary>
            /// Delta draws nothing live: current measurements are ignored, and only UpdateRecord
            /// produces shapes.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                return;
            }

            /// <summary>
            /// Rebuilds all recorded delta shapes: old shapes and the range are cleared, one shape
            /// is made for each enabled item that has a delta curve, and the shapes are shown
            /// together at the end.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, Record record, ViewMode viewMode)
            {
                ClearRecordedShapes();
                ResetMinimumMaximum();

                foreach (var keyPair in itemSet.Items)
                {
                    Item item = keyPair.Value;

                    if (item.IsEnabled()) // Items are enabled if they are visible and if the shapes are visible, they are checked
                    {
                        //create shape and configin the appropriate layer for the id
                        Shape shape = GetRecordedShape(keyPair.Key, item);

                        // An exception while reading or drawing one item is caught, so the
                        // remaining items are still processed.
                        try
                        {
                            // GetCurve returns null for odd ids and for missing entries or curves;
                            // no shape is added for that item then.
                            FftCurve curve = GetCurve(record[item.TestType], item.ID);
                            if (curve != null)
                            {
                                ((CurveShape)shape).Update(curve);
                                shape.Checked = item.IsChecked;
                                AddRecordedShape(shape);
                                // Only checked shapes widen the recorded range, so an enabled but
                                // unchecked item is added without affecting the axis.
                                if (shape.Checked)
                                {
                                    UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                ShowRecordedShapes();
            }

            /// <summary>
            /// Gives the shape a clone of the item's average pen rather than the pen itself;
            /// CurveShape.Update with a color changes its pen's color in place, which would
            /// otherwise recolor the item's pen as well.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
            {
                Pen tempPen = (Pen)item.AveragePen.Clone();
                ((CurveShape)recShape).Pen = tempPen;
                recShape.BasePenWidth = tempPen.Width;
            }

            /// <summary>
            /// The pen is disposed and set to null, so a second Dispose skips it, before the base
            /// class disposes its own part.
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
            #region Private Methods



            /// <summary>
            /// Creates a recorded shape based on average and the item.
            /// </summary>
            Shape GetRecordedShape(int id, Item item)
            {

                // An item on layer 12 is drawn on layer 5012.
                uint layerId       = item.LayerId + recordedLayerOffset;

                // Each shape gets its own clone, for the same reason as in UpdateCustomItemStatus;
                // the base width still comes from the item's original pen.
                Pen tempPen = (Pen)item.AveragePen.Clone();

                switch (remViewSettings.CurveStyle)
                {
                    case CurveStyle.Step:
                        {
                            var step = new StepCurveShape(CurveShapeType.AverageCurve, parent._layers, item.ID,
                                                          layerId, tempPen, ViewSettings, broadbandCorrection, false);
                            step.BasePenWidth = item.AveragePen.Width;
                            return step;
                        }
                    default:
                    case CurveStyle.Smooth:
                        {
                            var smooth = new SmoothCurveShape(CurveShapeType.AverageCurve, parent._layers, item.ID,
                                                                       layerId, tempPen, ViewSettings, broadbandCorrection, false);
                            smooth.BasePenWidth = item.AveragePen.Width;
                            return smooth;
                        }
                }

            }

            FftCurve GetCurve(RecordEntries recordEntries, int id)
            {
                // Only even ids produce a delta, measured against the entry at the partner id from
                // Utility.Delta.GetPartnerId; an odd id returns null, so it gets no shape of its
                // own here.
                if (!Utility.Delta.IsEven(id))
                {
                    return null;
                }

                // The SPL curves of both entries are compared; a missing partner entry, or a
                // missing SPL curve on either side, returns null.
                FftCurve current = GetRecordEntry(recordEntries, id).Measurement[StorageCurveType.Spl];
                RecordEntry recordEntry = GetRecordEntry(recordEntries, Utility.Delta.GetPartnerId(id));
                if (recordEntry == null)
                {
                    return null;
                }

                FftCurve target = recordEntry.Measurement[StorageCurveType.Spl];

                if (current == null || target == null)
                {
                    return null;
                }

                // The delta takes the resolution of the current curve; an
                // ArgumentOutOfRangeException from the subtraction is caught, and the delta is
                // still returned.
                FftCurve delta = new FftCurve(current.Resolution);
                try
                {
                    SubtractCurves.CalculateDelta(current, target, delta);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                return delta;
            }
            #endregion Private Methods



            #endregion Methods
        }


        /// <summary>
        /// Predicted aided threshold.
        /// </summary>
        internal class PredictedAidedThreshold : Object
        {
            /// <summary>
            /// Rebuilt on every _Show and removed by _Hide; null until the object is first shown.
            /// </summary>
            Shape shape;
            CurveStyle curveStyle;
            int broadbandCorrection;
            Pen pen;
            Ear ear;
            /// <summary>
            /// Storage and ear stay unset until SetCurves, which must run before the object is
            /// shown because _Show reads storage[ear].
            /// </summary>
            Storage storage;
            const int PEN_WIDTH = 3;

            /// <summary>
            /// Fixed layer for this shape, apart from the two overlays' layers 79100 and 79500.
            /// </summary>
            const uint layer = 77020;
            #region Constructors and destructors
            /// <summary>
            /// The curve style is fixed at construction, unlike the overlays, which read it on
            /// every update; the pen color is the parent's ThreshPredictedAide GUI color.
            /// </summary>
            public PredictedAidedThreshold(Graph parent, CurveShapeType shapeType,
                                   CurveStyle curveStyle, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings)
            {
                this.curveStyle = curveStyle;
                this.broadbandCorrection = broadbandCorrection;
                Color threshColor = parent._guiColors[Element.ThreshPredictedAide].TheColor;
                pen = new Pen(threshColor, PEN_WIDTH);
            }

            #endregion Constructors and destructors

            #region Methods

            /// <summary>
            /// Builds a new shape in the stored style, then computes the curve from the first
            /// SpeechMap entry of the stored record for the set ear; the range is set and the shape
            /// inserted only when a curve comes back.
            /// </summary>
            protected override void _Show()
            {
                switch (curveStyle)
                {
                    case CurveStyle.Step:
                        shape = new StepCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        shape.BasePenWidth = PEN_WIDTH;
                        break;
                    default:
                    case CurveStyle.Smooth:
                        shape = new SmoothCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        shape.BasePenWidth = PEN_WIDTH;
                        break;
                }

                FftCurve curve = GetCurve(storage[ear].Record[TestType.SpeechMap][0]);
                if (curve != null)
                {
                    SetMinimumMaximum(curve.cB.Min, curve.cB.Max);
                    ((CurveShape)shape).Update(curve);
                    shape.Insert();
                }
            }

            protected override void _Hide()
            {
                if (shape == null)
                {
                    return;
                }

                shape.Remove();
            }

            /// <summary>
            /// Derives the predicted aided threshold from the unaided threshold and the measured gain.
            /// </summary>
            /// <param name="recordEntry">Entry holding the measured gain.</param>
            FftCurve GetCurve(RecordEntry recordEntry)
            {

                // With no entry there is no gain to apply, so nothing is predicted.
                if (recordEntry == null)
                {
                    return null;
                }

                // The unaided audiogram is interpolated onto the R21 grid; a null interpolation
                // result also ends with null.
                FftCurve predictedThreshold = new FftCurve(CurveType.CurveTypes.Resolution.R21);
                predictedThreshold = AidedThreshold.HtlInterpolation(parent.audiogramData[AudiogramCurveType.Unaided], predictedThreshold, false);
                FftCurve curve = new FftCurve(CurveType.CurveTypes.Resolution.R21);

                if (predictedThreshold == null)
                {
                    return null;
                }

                // Point by point, the interpolated threshold minus the HL auto-function gain: a
                // threshold of 50 and a gain of 20 give 30. A point is -32767 when either input
                // point is -32767, and UpdatePointCurve drops such points when drawing.
                for (int index = 0; index < curve.cB.Length; index++)
                {
                    if (predictedThreshold.cB.FftPoints[index] == -32767
                        || recordEntry.Measurement[StorageCurveType.HlAutoFuncGainCurve].cB.FftPoints[index] == -32767)
                    {
                        curve.cB.FftPoints[index] = -32767;
                    }
                    else
                    {
                        curve.cB.FftPoints[index] = predictedThreshold.cB.FftPoints[index]
                                                    - recordEntry.Measurement[StorageCurveType.HlAutoFuncGainCurve].cB.FftPoints[index];
                    }
                }

                // On an SPL scale each R21 point is converted from HL to SPL at its own R21
                // frequency for the stored ear; on any other scale the values stay as computed.
                if (ViewSettings.ViewModeScale == GraphType.SPL)
                {
                    for (int index = 0; index < curve.cB.Length; index++)
                    {
                        curve.cB.FftPoints[index] = Hl2Spl.HL2SPL(CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)index), curve.cB.FftPoints[index], ear);
                    }
                }

                return curve;
            }
            /// <summary>
            /// Predicted needs setup just as needs to marked as init
            /// </summary>
            internal void SetCurves(Storage storage, Ear ear)
            {
                // Only stores references; nothing is computed or drawn until _Show.
                this.storage = storage;
                this.ear = ear;
            }
            public override void Dispose()
            {
                if (pen != null)
                {
                    pen.Dispose();
                    pen = null;
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Extends the curve shape for remFit curves.
        /// </summary>
        internal abstract class CurveShape : Shape

        {
            /// <summary>
            /// Stored from the constructor, so subclasses can pass it to UpdatePointCurve.
            /// </summary>
            protected internal int broadbandCorrection;



            /// <summary>
            /// Each subclass turns the curve into the polyline's points; the overloads below call
            /// it first, then adjust the symbol and color.
            /// </summary>
            internal abstract void Update(FftCurve source);

            #region Constructors and destructors

            /// <summary>
            /// Wraps a new PolyLineShape as _shape: its tag records shape type, layer and pen
            /// width, the given pen object is used directly, and volatility and smoothing come from
            /// the arguments.
            /// </summary>
            internal CurveShape(CurveShapeType shapeType, Layers layers,
                                int id, uint layerid, Pen pen, ICommonView viewSettings, int broadbandCorrection,
                                        Smoothing smoothing, bool volatileCurve)
            : base(shapeType, layers, id, layerid, pen.Width, viewSettings)
            {
                PolyLineShape pls = new PolyLineShape();
                pls.Tag = new ShapeTag(shapeType, layerid, pen.Width);
                pls.Pen = pen;
                pls.Volatile = volatileCurve;
                _shape = pls;
                pls.SmoothingMethod = smoothing;
                this.broadbandCorrection = broadbandCorrection;
            }

            #endregion
            /// <summary>
            /// Points are updated before the symbol is set, so the symbol applies to the new
            /// points.
            /// </summary>
            internal void Update(FftCurve source, LinePointSymbol lps)
            {
                Update(source);
                PolyLineShape pls = (PolyLineShape)_shape;
                pls.LinePointSymbol = lps;
            }

            /// <summary>
            /// Changes the color of the pen object the polyline holds, so any other holder of that
            /// same pen sees the change too.
            /// </summary>
            internal void Update(FftCurve source, LinePointSymbol lps, Color color)
            {
                Update(source, lps);
                ((PolyLineShape)_shape).Pen.Color = color;
            }

            /// <summary>
            /// Updates shape based on the curve
            /// </summary>
            /// <param name="source"></param>
            protected internal virtual void UpdatePointCurve(FftCurve source, PolyLineShape pls, int broadbandCorrection, ViewMode viewMode)
            {
                // Points are rebuilt from scratch, with capacity for every point at the source's
                // resolution.
                pls.Points.Clear();
                var points = new System.Collections.Generic.List<PointF>(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R2Length(source.Resolution));

                // Walks each value of the enum type matching the source resolution, so the
                // frequency grid follows the curve's own resolution.
                foreach (Enum j in Enum.GetValues(BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.R2Type(source.Resolution)))
                {
                    int value1 = source.cB[j];
                    // Points at -32767, and frequencies outside Min_Hz..Max_Hz, are skipped, and
                    // the polyline connects the points that remain.
                    if (value1 == -32767) continue;
                    PointF temp = new PointF();
                    temp.X = (float)BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Rx2Frequency(j);

                    if (temp.X < Min_Hz || temp.X > Max_Hz)
                    {
                        continue;
                    }

                    temp.Y = (float) source.cB[j];
                    // Sim303 view at YearTone resolution is the only case that shifts values: 60
                    // with a correction of 5 is plotted at 65.
                    if (viewMode == ViewMode.Sim303 && source.Resolution == CurveType.CurveTypes.Resolution.YearTone)
                    {
                        temp.Y += broadbandCorrection;   // Move the curve up by the broadband correction value
                    }
                    points.Add(temp);
                }

                pls.Points.AddRange(points);
            }

            /// <summary>
            /// Reads and replaces the pen on the wrapped polyline; it relies on _shape being the
            /// PolyLineShape set in the constructor.
            /// </summary>
            internal Pen Pen
            {
                get { return (_shape as PolyLineShape).Pen; }
                set { (_shape as PolyLineShape).Pen = value; }
            }
        }
        #endregion Objects

        /// <summary>
        /// Overlay that makes it easy to re-use an existing graph shape based on a record or data (iHasCurves).
        /// </summary>
        internal class MeasuredReorReog : Overlay
        {
            #region Fields
            /// <summary>
            /// Same structure as MeasuredReurReug, but for the single RecordedAided curve, drawn in
            /// ReorColor on layer 79500.
            /// </summary>
            Shape shape;
            RemView remViewSettings;
            int broadbandCorrection;
            Pen pen;
            uint layer = 79500;
            const int PEN_WIDTH = 2;
            #endregion Fields
            #region Constructors and destructors

            public MeasuredReorReog(Graph parent, CurveShapeType shapeType,
                                RemView remViewSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
            : base(parent, shapeType, guiColors, viewSettings)
            {
                this.remViewSettings = remViewSettings;
                this.broadbandCorrection = broadbandCorrection;
                pen = new Pen(remViewSettings.CurveColors.ReorColor, PEN_WIDTH);
            }
            #endregion Constructors and destructors

            #region Methods

            /// <summary>
            /// Same early removal and view guard as the unaided overlay, but the count checked is
            /// that of RecordedAided curves.
            /// </summary>
            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves,
                                           FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (shape != null)
                {
                    shape.Remove();
                }

                if (ViewSettings.ViewMode != ViewMode.Comfort
                    && ViewSettings.ViewMode != ViewMode.Threshold
                    && ViewSettings.ViewMode != ViewMode.Flat)
                {
                    return;
                }

                if (hasCurves.GetCurveCount(TestType.RecordedAided) != 1)
                {
                    return;
                }

                // Pen and shape are rebuilt each time, so the pen factor and the configured style
                // in force now are used.
                pen = new Pen(remViewSettings.CurveColors.ReorColor, PEN_WIDTH * penFactor);
                shape = GetRecordedShape();

                FftCurve measuredCurve = GetMeasuredCurve(hasCurves);
                SetMinimumMaximum(measuredCurve.cB.Min, measuredCurve.cB.Max);
                ((CurveShape)shape).Update(measuredCurve);

                shape.Insert();
            }

            protected override void _Show()
            {
                if (shape != null)
                {
                    shape.Insert();
                }
            }

            /// <summary>
            /// Nothing here depends on the width, so resizing leaves the overlay as it is.
            /// </summary>
            public override void Resize(int width)
            {

            }

            protected override void _Hide()
            {
                if (shape != null)
                {
                    shape.Remove();
                }
            }

            public override void Dispose()
            {
                GC.SuppressFinalize(this);
                if (shape != null)
                {
                    shape = null;
                }
                if (pen != null)
                {
                    pen.Dispose();
                }
            }

            #region Private Methods

            /// <summary>
            /// Step gives a StepCurveShape; Smooth and any other style give a SmoothCurveShape on
            /// this overlay's fixed layer.
            /// </summary>
            Shape GetRecordedShape()
            {

                switch (remViewSettings.CurveStyle)
                {
                    case CurveStyle.Step:
                        var step = new StepCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        step.BasePenWidth = PEN_WIDTH;
                        return step;
                    default:
                    case CurveStyle.Smooth:
                        var smooth = new SmoothCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, broadbandCorrection, false);
                        smooth.BasePenWidth = PEN_WIDTH;
                        return smooth;

                }


            }

            private FftCurve GetMeasuredCurve(IHasCurves hasCurves)
            {
                // This throws a plain Exception, here and for unsupported views, so a handler for
                // NotSupportedException alone would not catch it.
                if (hasCurves.GetCurveCount(TestType.RecordedAided) != 1)
                {
                    throw new Exception("One and only one reor measurement is supported.");
                }

                // Flat view returns the RETSP curve, converted to HL on an HL scale; threshold and
                // comfort views return the SPL curve.
                switch (ViewSettings.ViewMode)
                {
                    case ViewMode.Flat:
                        {
                            if (ViewSettings.ViewModeScale == GraphType.HL)
                            {
                                FftCurve curve = hasCurves.GetCurve(TestType.RecordedAided, 0, StorageCurveType.RetspCurve);
                                FftCurve convertedCurve = GetHlSplConvertCurve(curve);

                                Hl2Spl.SPL2HL(curve, convertedCurve, parent.Ear);
                                return convertedCurve;
                            }
                            else
                            {
                                return hasCurves.GetCurve(TestType.RecordedAided, 0, StorageCurveType.RetspCurve);
                            }
                        }
                    case ViewMode.Threshold:
                    case ViewMode.Comfort:
                        {
                            return hasCurves.GetCurve(TestType.RecordedAided, 0, StorageCurveType.Spl);
                        }
                    default:
                        throw new Exception("Can not handle that view");
                }


            }

            #endregion Private Methods


            #endregion Methods
        }
    /// <summary>
    /// Average controlled by itemset.
    /// </summary>
    internal partial class Average : Curve
    {

            #region Fields
            const int INITIAL_PEN_WIDTH                      = 3;

            /// <summary>
            /// Two live shapes, plus the style currently in use; UpdateCurrent switches only when
            /// the configured style differs from shapeStyle.
            /// </summary>
            StepCurveShape liveStepsShape;

            SmoothCurveShape liveSmoothCurveShape;
            CurveStyle shapeStyle;
            RemView remViewSettings;
            internal ICommonView viewSettings;
            Pen pen;
            Color color;
            TestType testType;
            uint liveLayerOffset             = 2000;
            uint recordedLayerOffset         = 1000;

            #endregion

            // Used to hold the current patient curve while it is being displayed
            internal FftCurve patCurve = new FftCurve(CurveType.CurveTypes.Resolution.R21, 0);

            #region Constructors and destructors

            /// <summary>
            /// Stores the settings and test type, then builds the live shapes at once, so
            /// UpdateCurrent can use them from the first call.
            /// </summary>
            public Average(Graph parent, CurveShapeType shapeType, TestType testType, RemView remViewSettings, ICommonView viewSettings,
                                      int broadbandCorrection,
                                      string debugString = "No debug string") : base(parent, shapeType, viewSettings, broadbandCorrection, debugString)
            {
                this.remViewSettings = remViewSettings;
                this.viewSettings = viewSettings;
                this.testType = testType;
                InitializeLive();
            }

            #endregion Constructors and destructors

            #region Methods

            #region Live Record
            /// <summary>
            /// Draws the live curve from the first SpeechMap entry and the record's applied curve
            /// for the given view mode; a null curve leaves the display unchanged.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Record record, ViewMode viewMode)
            {

                // Any exception while reading the record or drawing is caught, and the update
                // stops at that point.
                try{
                    FftCurve live = GetCurve(record[TestType.SpeechMap][0],
                                                record.AppliedReugCurve,
                                                viewMode);

                    if (live != null)
                    {
                        // The live shapes are reinitialized with a pen width derived from this
                        // curve before the style check.
                        InitializeLive(itemSet, GetLivePenWidth(live));

                        // Only a change in the configured style switches shapes, so repeated
                        // updates reuse the current one.
                        if (remViewSettings.CurveStyle != shapeStyle)
                        {
                            SetLiveShapeStyle(remViewSettings.CurveStyle);
                        }

                        // The live range is set from this curve before _activeShape receives its
                        // points and is inserted.
                        SetLiveMinimumMaximum(live.cB.Min, live.cB.Max);
                        ((CurveShape)_activeShape).Update(live);

                        _activeShape.Insert();
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion Live Record
            #endregion Methods
        }
    }
}
