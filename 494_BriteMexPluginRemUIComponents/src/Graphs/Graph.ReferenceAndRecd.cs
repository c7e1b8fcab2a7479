/*
 * Plots measured curves on the graph. Reference and Recd draw a live curve from the current
 * record, plus one recorded shape for each enabled item. Four overlays each draw at most one
 * curve, taken from evaluation data or from the measurement settings. UpdateCurrent picks a step
 * or smooth live shape by the configured curve style, sets the live range and inserts the shape.
 * UpdateRecord removes the live shape, rebuilds the recorded shapes and widens the recorded range
 * only for checked items. Each overlay's UpdateOverlay removes its previous shape and draws a new
 * one on its own fixed layer, and _Show/_Hide insert or remove that shape.
 */
using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Drawing2D;

using BriteMex.Modules.FftCurve.Interface;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Utility;
using BriteMex.Diagnostics;

using FftCurve = BriteMex.Modules.FftCurve.Interface.Curve;


namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public partial class Graph : MeasureFormControl, IPrintable
    {
        internal partial class Reference : Curve
        {
            /// <summary>
            /// Draws the live curve from the first Absolute entry of the record. It builds the ReUr
            /// minus ReOut difference and converts it on a Linear scale. It then refreshes the live
            /// pen and shapes, sets the live range and inserts the active shape. Unlike GetCurve,
            /// it does not check ViewSettings.ViewMode.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
                FftCurve refData = null, refMinus = null;

                // The clone supplies a curve of matching length, and its points are then
                // overwritten with the difference.
                refMinus = record[TestType.Absolute][0].Measurement[StorageCurveType.ReUr].Clone();
                // The loop runs over the clone's point count, so ReUr and ReOut must each hold at
                // least that many points. Each output point is ReUr minus ReOut: 80 and 72 give 8.
                for (int i = 0; i < refMinus.cB.FftPoints.Length; i++)
                {
                    refMinus.cB.FftPoints[i] = record[TestType.Absolute][0].Measurement[StorageCurveType.ReUr].cB.FftPoints[i] -
                                               record[TestType.Absolute][0].Measurement[StorageCurveType.ReOut].cB.FftPoints[i];
                }

                // On a Linear scale, the curve drawn is refData from GetHlSplConvertCurve, after
                // Hl2Spl.SPL2HL has run with the difference and the parent's ear. On any other
                // scale, the raw difference is drawn.
                if (ViewSettings.ViewModeScale == GraphType.Linear)
                {
                    refData = this.GetHlSplConvertCurve(record[TestType.Absolute][0].Measurement[StorageCurveType.ReUr]);
                    Hl2Spl.SPL2HL(refMinus, refData, parent._ear);
                }
                else
                {
                    refData = refMinus;
                }

                // This must run before the style check below. When the colour has changed, it
                // rebuilds both live shapes and resets shapeStyle to Spline. A configured Line
                // style then differs from shapeStyle, which triggers the switch to the step shape.
                InitializeLive(itemSet, this.GetLivePenWidth(refData));

                //  If our shape type has changed since the last time we did an update...
                if (remViewSettings.CurveStyle != shapeStyle)
                {
                    SetLiveShapeStyle(remViewSettings.CurveStyle);
                }

                // The range is taken from the curve that is actually drawn, so on a Linear scale
                // it reflects the converted values rather than the difference.
                SetLiveMinimumMaximum(refData.cB.Min, refData.cB.Max);
                ((CurveShape)_activeShape).Update(refData);
                _activeShape.Insert();
            }

            /// <summary>
            /// Rebuilds the recorded curves. It hides the live shape and discards the previous
            /// recorded shapes and range. It then adds one shape for each enabled item that yields
            /// a curve, and finally shows them all.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                ClearRecordedShapes();
                ResetMinimumMaximum();

                foreach (KeyValuePair<int, Item> reference in itemSet.Items)
                {
                    Item item = reference.Value;

                    if (!item.IsEnabled())
                        continue;

                    // A new shape with its own cloned pen is built before the curve lookup. If the
                    // lookup yields null, this shape is not added.
                    Shape recShape = GetRecordedShape(reference.Key, item);

                    // The entry is found by the item's test type and ID. GetCurve returns null
                    // when the entry is missing or the view mode is not Measurement, and the item
                    // is then skipped.
                    FftCurve curve = GetCurve(GetRecordEntry(record[item.TestType], item.ID));

                    if (curve == null) continue;

                    ((CurveShape)recShape).Update(curve);
                    recShape.Checked = item.IsChecked;

                    AddRecordedShape(recShape);

                    // Only checked shapes widen the recorded range, so unchecked curves are still
                    // added but do not affect the scaling.
                    if (recShape.Checked)
                    {
                        UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                    }
                }

                ShowRecordedShapes();
            }

            /// <summary>
            /// Gives the recorded shape a new clone of the item's reference pen and takes the base
            /// width from that pen. A pen of width 2 sets BasePenWidth to 2.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Graph.Shape recShape)
            {
                ((CurveShape)recShape).Pen = (Pen)item.ReferencePen.Clone();
                ((CurveShape)recShape).BasePenWidth = item.ReferencePen.Width;
            }

            /// <summary>
            /// Disposes the live pen and sets it to null, so a repeated call skips it. The base
            /// class then releases the rest.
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
            /// Rebuilds the live pen and both live shapes only when the colour for the current
            /// curve differs from the stored one. A matching colour leaves the pen, the shapes and
            /// the style as they are, even if penWidth has changed.
            /// </summary>
            void InitializeLive(ItemSet itemSet, float penWidth)
            {
                // The current curve id is stored on every call, whether or not the shapes are
                // rebuilt.
                lastCurveId = itemSet.CurrentCurveId;

                Color itemColor;
                // For CurrentCurveId -1, no colour is looked up and black is used. Any other id is
                // passed with this curve's test type to CurveColors.GetColor.
                if (itemSet.CurrentCurveId == -1)
                {
                    itemColor = Color.Black;
                }
                else
                {
                    itemColor = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
                }

                if (itemColor != color)
                {
                    color = itemColor;

                    // The old pen is disposed before it is replaced, because both live shapes are
                    // rebuilt below with the new pen.
                    if (pen != null)
                    {
                        pen.Dispose();
                        pen = null;
                    }

                    pen = new Pen(color, penWidth);
                    pen.DashStyle = DashStyle.Dot;

                    // Both live shapes use id 0 and the same layer, from GetActiveLayer with
                    // liveLayerOffset. SetLiveShapeStyle inserts only one of them at a time.
                    uint layerId = this.GetActiveLayer(liveLayerOffset);

                    this.liveStepsShape = new StepCurveShape(shapeType, parent._layers, 0, layerId, pen, ViewSettings,
                        this.broadbandCorrection, true);
                    this.liveStepsShape.BasePenWidth = penWidth;

                    this.liveSmoothCurveShape = new SmoothCurveShape(shapeType, parent._layers, 0, layerId, pen, ViewSettings,
                        this.broadbandCorrection, true);
                    this.liveSmoothCurveShape.BasePenWidth = penWidth;

                    // Selects the smooth shape and records Spline as shapeStyle. The caller
                    // switches to the step shape afterwards if the configured style is Line.
                    this.SetLiveShapeStyle(CurveStyle.Spline);
                }
            }

            /// <summary>
            /// This variant rebuilds the pen and both live shapes on every call, without comparing
            /// colours. It uses a lighter shade of the ReUr colour at width 3 and the AverageCurve
            /// shape type.
            /// </summary>
            void InitializeLive()
            {
                Color baseColor = remViewSettings.CurveColors.ReurColor;
                pen = new Pen(GuiColors.Lighter(baseColor), 3);

                uint layerId = this.GetActiveLayer(liveLayerOffset);

                this.liveStepsShape = new StepCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, layerId, pen, ViewSettings,
                    this.broadbandCorrection, true);
                this.liveStepsShape.BasePenWidth = pen.Width;

                pen.DashStyle = DashStyle.Dot;

                this.liveSmoothCurveShape = new SmoothCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, layerId, pen, ViewSettings,
                    this.broadbandCorrection, true);
                this.liveSmoothCurveShape.BasePenWidth = pen.Width;

                this.SetLiveShapeStyle(CurveStyle.Spline);
            }

            /// <summary>
            /// Builds one recorded shape for an item on layer item.LayerId plus
            /// recordedLayerOffset, with a cloned reference pen so that each shape holds its own
            /// pen. Line gives a step shape; Spline and any other style give the smooth shape.
            /// </summary>
            Shape GetRecordedShape(int id, Item item)
            {
                uint layerId = item.LayerId + this.recordedLayerOffset;
                Pen recPen = (Pen)item.ReferencePen.Clone();

                CurveStyle style = remViewSettings.CurveStyle;
                switch (style)
                {
                    case CurveStyle.Line: //  Step
                        StepCurveShape step = new StepCurveShape(CurveShapeType.ReferenceCurve, parent._layers, item.ID, layerId, recPen, ViewSettings,
                            this.broadbandCorrection, false);
                        step.BasePenWidth = item.ReferencePen.Width;
                        return step;

                    default: //  Smooth line
                        SmoothCurveShape spline = new SmoothCurveShape(CurveShapeType.ReferenceCurve, parent._layers, item.ID, layerId, recPen, ViewSettings,
                            this.broadbandCorrection, false);
                        spline.BasePenWidth = item.ReferencePen.Width;
                        return spline;
                }
            }

            /// <summary>
            /// Swaps which live shape is on the graph. It removes the current one, selects the step
            /// or smooth shape, records the style and inserts the selection. For a style other than
            /// Line or Spline, the previous active shape stays selected and is inserted again. The
            /// selected shape is inserted without a null check, so the live shapes must exist
            /// before this call.
            /// </summary>
            void SetLiveShapeStyle(CurveStyle style)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                switch (style)
                {
                    //  Step
                    case CurveStyle.Line:
                        _activeShape = liveStepsShape;
                        break;

                    //  Spline
                    case CurveStyle.Spline:
                        _activeShape = liveSmoothCurveShape;
                        break;
                }

                shapeStyle = style;
                _activeShape.Insert();
            }

            /// <summary>
            /// Returns the curve to plot for one recorded entry. It returns null when there is no
            /// entry or the view mode is not Measurement. Otherwise it builds the same ReUr minus
            /// ReOut difference as UpdateCurrent.
            /// </summary>
            FftCurve GetCurve(BriteMex.Plugin.Rem.Data.Storage.RecordEntry recordEntry)
            {
                if (recordEntry == null) return null;

                FftCurve refData = null, refMinus = null;

                Types.ViewMode mode = ViewSettings.ViewMode;
                if (mode != Types.ViewMode.Measurement) return null;

                refMinus = recordEntry.Measurement[StorageCurveType.ReUr].Clone();
                for (int i = 0; i < refMinus.cB.FftPoints.Length; i++)
                {
                    refMinus.cB.FftPoints[i] = recordEntry.Measurement[StorageCurveType.ReUr].cB.FftPoints[i] -
                                               recordEntry.Measurement[StorageCurveType.ReOut].cB.FftPoints[i];
                }

                // On a Linear scale, the converted curve is returned instead of the difference.
                if (ViewSettings.ViewModeScale == GraphType.Linear)
                {
                    refData = this.GetHlSplConvertCurve(recordEntry.Measurement[StorageCurveType.ReUr]);
                    Hl2Spl.SPL2HL(refMinus, refData, parent._ear);
                    return refData;
                }

                return refMinus;
            }
        }


        /// <summary>
        /// Overlay that draws the ReUr curve of the Evaluate entry at index 0 as a dashed line on
        /// its fixed layer. The shape is rebuilt on each UpdateOverlay.
        /// </summary>
        internal sealed class CouplerResponseFromMs : Overlay
        {
            /// <summary>
            /// This is the unscaled width. Pens are created at this value times penFactor, while
            /// shapes get this value as BasePenWidth.
            /// </summary>
            private const int PEN_WIDTH = 1;

            Shape _shape;
            readonly RemView _remViewSettings;
            readonly int _broadbandCorrection;
            Pen _pen;
            uint layer = 79550u;

            public CouplerResponseFromMs(Graph parent, CurveShapeType shapeType, RemView remViewSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, guiColors, viewSettings)
            {
                _remViewSettings = remViewSettings;
                _broadbandCorrection = broadbandCorrection;

                // The constructor's pen uses the Evaluate colour for index 1, but UpdateOverlay
                // replaces it with a black pen before any shape is drawn.
                _pen = new Pen(remViewSettings.CurveColors.GetColor(TestType.Evaluate, 1), PEN_WIDTH);
                _pen.DashStyle = DashStyle.Dash;
            }

            /// <summary>
            /// Removes the previous shape first. Only when the Evaluate ReUr curve at index 0
            /// exists does it build a new pen, shape and range and insert the shape. With no curve,
            /// nothing new is drawn.
            /// </summary>
            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (_shape != null)
                {
                    _shape.Remove();
                }

                FftCurve curve = hasCurves.GetCurve(TestType.Evaluate, 0, StorageCurveType.ReUr);
                
                if (curve != null)
                {
                    // The pen width is PEN_WIDTH times penFactor: a penFactor of 1.5 gives a width
                    // of 1.5, while BasePenWidth stays 1.
                    _pen = new Pen(Color.Black, PEN_WIDTH * penFactor);
                    _pen.DashStyle = DashStyle.Dash;

                    _shape = GetRecordedShape();

                    SetMinimumMaximum(curve.cB.Min, curve.cB.Max);

                    ((CurveShape)_shape).Update(curve);
                    _shape.Insert();
                }
            }

            /// <summary>
            /// Line style gives a StepOrLineCurveShape; Spline and any other style give a
            /// SmoothOrLineCurveShape. Both use id 0, the fixed layer and the current _pen, so _pen
            /// must be set before this call.
            /// </summary>
            private Graph.Shape GetRecordedShape()
            {
                CurveStyle style = _remViewSettings.CurveStyle;

                switch (style)
                {
                    case CurveStyle.Line: //  Step
                        StepOrLineCurveShape step = new StepOrLineCurveShape(shapeType, parent._layers, 0, layer, _pen, ViewSettings, _broadbandCorrection, false);
                        step.BasePenWidth =  PEN_WIDTH;
                        return step;

                    default: //  Smooth line
                        SmoothOrLineCurveShape spline = new SmoothOrLineCurveShape(shapeType, parent._layers, 0, layer, _pen, ViewSettings, _broadbandCorrection, false);
                        spline.BasePenWidth =  PEN_WIDTH;
                        return spline;
                }
            }

            /// <summary>
            /// Width changes need no work in this overlay.
            /// </summary>
            public override void Resize(int width)
            {
            }

            /// <summary>
            /// Inserts the last built shape again, if there is one.
            /// </summary>
            protected override void _Show()
            {
                if (_shape != null)
                {
                    _shape.Insert();
                }
            }

            /// <summary>
            /// Takes the shape off the graph but keeps it, so a later _Show can insert it again.
            /// </summary>
            protected override void _Hide()
            {
                if (_shape != null)
                {
                    _shape.Remove();
                }
            }

            /// <summary>
            /// Disposes the pen and drops the shape reference. The shape itself is neither removed
            /// from the graph nor disposed here, so hide the overlay first if the shape must leave
            /// the graph.
            /// </summary>
            public override void Dispose()
            {
                GC.SuppressFinalize(this);
                
                if (_shape != null)
                {
                    _shape = null;
                }
                
                if (_pen != null)
                {
                    _pen.Dispose();
                }
            }
        }


        /// <summary>
        /// Overlay that plots the PredictedRecd curve in Curve2Color on its fixed layer, in step or
        /// smooth form according to the configured curve style.
        /// </summary>
        internal class FittingRulePredictedRecd : Overlay
        {
            private const int PEN_WIDTH = 2;

            Shape shape;
            RemView remViewSettings;
            RemMeasurement remMeasurementSettings;
            int broadbandCorrection;
            Pen pen;
            uint layer = 79800u;

            public FittingRulePredictedRecd(Graph parent, CurveShapeType shapeType, RemView remViewSettings, RemMeasurement remMeasurementSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, guiColors, viewSettings)
            {
                this.remViewSettings = remViewSettings;
                this.remMeasurementSettings = remMeasurementSettings;
                this.broadbandCorrection = broadbandCorrection;

                pen = new Pen(remViewSettings.CurveColors.Curve2Color, 2);
            }

            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (shape != null)
                {
                    shape.Remove();
                }

                // Returns only after the previous shape has been removed, so without measurement
                // settings the old curve is taken off the graph and nothing replaces it.
                if (remMeasurementSettings == null) return;

                // The width scales with penFactor: 2 times 1.5 gives 3, while BasePenWidth stays
                // at PEN_WIDTH.
                pen = new Pen(remViewSettings.CurveColors.Curve2Color, PEN_WIDTH * penFactor);

                shape = GetRecordedShape();

                // PredictedRecd must yield a curve here, because its Min and Max are read straight
                // away.
                FftCurve curve = PredictedRecd;

                SetMinimumMaximum(curve.cB.Min, curve.cB.Max);

                ((CurveShape)shape).Update(curve);
                shape.Insert();

            }

            public override void Resize(int width)
            {
            }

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

            /// <summary>
            /// Uses the same style selection as the other overlays, but with plain StepCurveShape
            /// and SmoothCurveShape instead of the or-line variants.
            /// </summary>
            private Graph.Shape GetRecordedShape()
            {
                CurveStyle style = remViewSettings.CurveStyle;

                switch (style)
                {
                    case CurveStyle.Line: //  Step
                        StepCurveShape step = new StepCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, this.broadbandCorrection, false);
                        step.BasePenWidth = PEN_WIDTH;
                        return step;

                    default: //  Smooth line
                        SmoothCurveShape spline = new SmoothCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, this.broadbandCorrection, false);
                        spline.BasePenWidth = PEN_WIDTH;
                        return spline;
                }
            }
        }

        /// <summary>
        /// Overlay that plots the custom average curve stored in the measurement settings, in
        /// Curve1Color on its fixed layer, regardless of the configured curve style.
        /// </summary>
        internal class CustomAverageRecd : Overlay
        {
            private const int PEN_WIDTH = 2;

            Shape shape;
            RemView remViewSettings;
            RemMeasurement remMeasurementSettings;
            int broadbandCorrection;
            Pen pen;
            uint layer = 79700u;

            public CustomAverageRecd(Graph parent, CurveShapeType shapeType, RemView remViewSettings, RemMeasurement remMeasurementSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, guiColors, viewSettings)
            {
                this.remViewSettings = remViewSettings;
                this.remMeasurementSettings = remMeasurementSettings;
                this.broadbandCorrection = broadbandCorrection;

                pen = new Pen(remViewSettings.CurveColors.Curve1Color, PEN_WIDTH);
            }

            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (shape != null)
                {
                    shape.Remove();
                }

                // Returns after removing the old shape when there are no measurement settings.
                if (remMeasurementSettings == null) return;

                pen = new Pen(remViewSettings.CurveColors.Curve1Color, PEN_WIDTH * penFactor);

                shape = GetRecordedShape();

                // CustomAverageRecd and its Curve must both be present, because Min and Max are
                // read without checks.
                FftCurve curve = remMeasurementSettings.CustomAverageRecd.Curve;

                SetMinimumMaximum(curve.cB.Min, curve.cB.Max);

                ((CurveShape)shape).Update(curve);
                shape.Insert();

            }

            public override void Resize(int width)
            {
            }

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

            /// <summary>
            /// Builds a SmoothOrLineCurveShape with Smoothing.Line on every call, whatever
            /// CurveStyle says. The literal 2 matches PEN_WIDTH.
            /// </summary>
            private Shape GetRecordedShape()
            {
                SmoothCurveShape spline = new SmoothOrLineCurveShape(shapeType, parent._layers, 0, layer, pen, ViewSettings, this.broadbandCorrection, BriteMex.BaseGraph.Smoothing.Line, false);
                spline.BasePenWidth = 2;
                return spline;
            }
        }


        /// <summary>
        /// Overlay that draws the Evaluate ReUr curve at index 1 as a dashed line on its fixed
        /// layer, in the Evaluate colour for index 1.
        /// </summary>
        internal class MeasuredCouplerResponse : Overlay
        {
            private const int PEN_WIDTH = 2;

            Shape _shape;
            readonly RemView _remViewSettings;
            readonly int _broadbandCorrection;
            Pen _pen;
            uint layer = 79600u;

            public MeasuredCouplerResponse(Graph parent, CurveShapeType shapeType, RemView remViewSettings, GuiColors guiColors, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, guiColors, viewSettings)
            {
                _remViewSettings = remViewSettings;
                _broadbandCorrection = broadbandCorrection;

                _pen = new Pen(remViewSettings.CurveColors.GetColor(TestType.Evaluate, 1), PEN_WIDTH);
                _pen.DashStyle = DashStyle.Dash;
            }

            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (_shape != null)
                {
                    _shape.Remove();
                }

                // This overlay reads index 1, where CouplerResponseFromMs reads index 0. A null
                // curve leaves this overlay empty after the removal above.
                FftCurve curve = hasCurves.GetCurve(TestType.Evaluate, 1, StorageCurveType.ReUr);

                if (curve != null)
                {
                    // Unlike CouplerResponseFromMs, the rebuilt pen keeps the Evaluate index 1
                    // colour. The width is PEN_WIDTH times penFactor: 2 times 0.5 gives 1.
                    _pen = new Pen(_remViewSettings.CurveColors.GetColor(TestType.Evaluate, 1), PEN_WIDTH * penFactor);
                    _pen.DashStyle = DashStyle.Dash;

                    _shape = GetRecordedShape();

                    SetMinimumMaximum(curve.cB.Min, curve.cB.Max);

                    ((CurveShape)_shape).Update(curve);
                    _shape.Insert();
                }
            }

            public override void Resize(int width)
            {
            }

            protected override void _Show()
            {
                if (_shape != null)
                {
                    _shape.Insert();
                }
            }

            protected override void _Hide()
            {
                if (_shape != null)
                {
                    _shape.Remove();
                }
            }

            public override void Dispose()
            {
                GC.SuppressFinalize(this);

                if (_shape != null)
                {
                    _shape = null;
                }

                if (_pen != null)
                {
                    _pen.Dispose();
                }
            }

            /// <summary>
            /// Line gives a StepOrLineCurveShape and every other style a SmoothOrLineCurveShape.
            /// Both are drawn with the current _pen on the fixed layer.
            /// </summary>
            private Shape GetRecordedShape()
            {
                CurveStyle style = _remViewSettings.CurveStyle;

                switch (style)
                {
                    case CurveStyle.Line: //  Step
                        StepOrLineCurveShape step = new StepOrLineCurveShape(shapeType, parent._layers, 0, layer, _pen, ViewSettings, _broadbandCorrection, false);
                        step.BasePenWidth = PEN_WIDTH;
                        return step;

                    default: //  Smooth line
                        SmoothOrLineCurveShape spline = new SmoothOrLineCurveShape(shapeType, parent._layers, 0, layer, _pen, ViewSettings, _broadbandCorrection, false);
                        spline.BasePenWidth = PEN_WIDTH;
                        return spline;
                }
            }
        }


        internal partial class Recd : Curve
        {
            RemView remViewSettings;
            Pen pen;
            /// <summary>
            /// The style the live shape was last switched to. UpdateCurrent compares it with the
            /// configured style, so the shape is swapped only when the style changes.
            /// </summary>
            CurveStyle shapeStyle;
            const int INITIAL_PEN_WIDTH = 3;

            StepCurveShape liveStepsShape;
            SmoothCurveShape liveSmoothCurveShape;

            /// <summary>
            /// Recorded shapes use item.LayerId plus 5000, so a LayerId of 3 gives layer 5003.
            /// </summary>
            uint recordedLayerOffset = 5000u;
            /// <summary>
            /// The live layer comes from GetActiveLayer with this offset.
            /// </summary>
            uint liveLayerOffset = 2000u;

            /// <summary>
            /// debugString defaults to a placeholder text and is only passed on to the base class.
            /// </summary>
            public Recd(Graph parent, CurveShapeType shapeType, RemView remViewSettings, ICommonView viewSettings, int broadbandCorrection, string debugString = "No debug string")
                : base(parent, shapeType, viewSettings, broadbandCorrection, debugString)
            {
                this.remViewSettings = remViewSettings;
            }

            /// <summary>
            /// Draws the live curve returned by GetLiveCurve; when there is no curve, nothing
            /// changes. InitializeLive runs before the style check because it reselects the smooth
            /// shape, and a Line setting is then applied again. Any exception thrown while building
            /// or drawing is caught and ignored, so the update simply stops.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
                try
                {
                    FftCurve curve = GetLiveCurve(record);

                    if (curve != null)
                    {
                        this.InitializeLive();

                        //  If our shape has changed since the last time we did an update...
                        if (remViewSettings.CurveStyle != shapeStyle)
                        {
                            SetLiveShapeStyle(remViewSettings.CurveStyle);
                        }

                        // The live range is set from the curve before the curve is drawn.
                        SetLiveMinimumMaximum(curve.cB.Min, curve.cB.Max);

                        ((CurveShape)_activeShape).Update(curve);
                        _activeShape.Insert();
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Works like Reference.UpdateRecord, with three differences. The live shape is also
            /// disposed. The curve comes from CurveHelpers.GetRecdCurve for the item's test type.
            /// An exception for one item skips only that item.
            /// </summary>
            public override void UpdateRecord(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
                //  Remove current shape because of possible change in view mode: measurement <-> hearing level
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                    _activeShape.Dispose();
                }

                ClearRecordedShapes();
                ResetMinimumMaximum();

                foreach (KeyValuePair<int, Item> reference in itemSet.Items)
                {
                    Item item = reference.Value;

                    if (!item.IsEnabled())
                        continue;

                    Shape recShape = GetRecordedShape(reference.Key, item);

                    try
                    {
                        // GetRecdCurve receives the record's entries for the item's test type; the
                        // item ID is not used.
                        FftCurve curve = CurveHelpers.GetRecdCurve(record[item.TestType]);

                        if (curve == null) continue;

                        ((CurveShape)recShape).Update(curve);
                        recShape.Checked = item.IsChecked;

                        AddRecordedShape(recShape);

                        // Only checked shapes widen the recorded range.
                        if (recShape.Checked)
                        {
                            UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                ShowRecordedShapes();
            }

            /// <summary>
            /// Recorded shapes here use a clone of the item's average pen, and the base width
            /// follows that clone.
            /// </summary>
            protected override void UpdateCustomItemStatus(Item item, ref Graph.Shape recShape)
            {
                Pen recPen = (Pen)item.AveragePen.Clone();
                ((CurveShape)recShape).Pen = recPen;
                ((CurveShape)recShape).BasePenWidth = recPen.Width;
            }

            /// <summary>
            /// Disposes the live pen and sets it to null before the base class releases the rest,
            /// so a second call skips the pen.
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
            /// Builds a recorded AverageCurve shape on item.LayerId plus 5000, with its own clone
            /// of the item's average pen; the local pen hides the field of the same name. Line
            /// gives a StepOrLineCurveShape and every other style a SmoothOrLineCurveShape.
            /// </summary>
            Shape GetRecordedShape(int id, Item item)
            {
                uint layerId = item.LayerId + this.recordedLayerOffset;
                Pen pen = (Pen)item.AveragePen.Clone();

                CurveStyle style = remViewSettings.CurveStyle;
                switch (style)
                {
                    case CurveStyle.Line: //  Step
                        StepCurveShape step = new StepOrLineCurveShape(CurveShapeType.AverageCurve, parent._layers, item.ID, layerId, pen, ViewSettings,
                            this.broadbandCorrection, false);
                        step.BasePenWidth = item.AveragePen.Width;
                        return step;

                    default: //  Smooth line
                        SmoothCurveShape spline = new SmoothOrLineCurveShape(CurveShapeType.AverageCurve, parent._layers, item.ID, layerId, pen, ViewSettings,
                            this.broadbandCorrection, false);
                        spline.BasePenWidth = item.AveragePen.Width;
                        return spline;
                }
            }

            /// <summary>
            /// Works like Reference.SetLiveShapeStyle. A style other than Line or Spline keeps the
            /// previous shape selected. The selected shape is inserted without a null check, so the
            /// live shapes must exist.
            /// </summary>
            void SetLiveShapeStyle(CurveStyle style)
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                switch (style)
                {
                    //  Step
                    case CurveStyle.Line:
                        _activeShape = liveStepsShape;
                        break;
                    
                    //  Spline
                    case CurveStyle.Spline:
                        _activeShape = liveSmoothCurveShape;
                        break;
                }

                shapeStyle = style;
                _activeShape.Insert();
            }

        }
    }
}
