/*
 * Draws target-related curves and reference spectra as nested types of the partial Graph class.
 * Each object builds a base graph shape, step or smooth according to a CurveStyle value, feeds it
 * one or two curves, reports their minimum and maximum, and inserts it into the parent's layers
 * under a fixed or derived layer id. TargetSymbol reduces a copy of a target curve to one
 * frequency point chosen by the current curve index and draws it with a point-symbol image.
 * PredictedTarget draws one dashed curve per entry handed to SetTarget. UsedReug draws a curve
 * taken from the view settings, while the two reference-spectrum objects draw data given to
 * SetSpectrum, so their setters must run before _Show draws anything. Shape wraps the base graph
 * shape and keeps the ShapeTag on it in step with its layer id and pen width.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using Storage = BriteMex.Plugin.Rem.Data.Storage;
using Configuration = BriteMex.Plugin.Rem.Data.Configuration;
using StateStore = BriteMex.Plugin.Rem.Data.StateStore;
using FftCurve = BriteMex.Modules.FftCurve.Interface.Curve;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.DataTypes;
using Tools = BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public partial class Graph : BriteMex.MeasureControl.MeasureFormControl, Plugin.IPrintable, IDisposable
    {
        internal partial class TargetSymbol : Graph.Target
        {
            /// <summary>
            /// Builds the live target-symbol shape for the current item. It reads the first
            /// TargetSymbol entry of the record, together with the record's AppliedReugCurve, and
            /// reduces a copy of the result to one point. It then sets up the live layer and
            /// inserts the active shape. A null curve draws nothing. Any exception in these steps
            /// is caught and dropped, so a failure can leave the live layer initialised but no
            /// shape inserted.
            /// </summary>
            public override void UpdateCurrent(ItemSet itemSet, Storage.Record record, Types.ViewMode viewMode)
            {
                try
                {
                    FftCurve curve = this.GetCurve(record[TestType.TargetSymbol][0], record.AppliedReugCurve);

                    if (curve != null)
                    {
                        // The image is picked by the same CurrentCurveId that CreateSymbolCurve
                        // uses to choose the kept frequency, so the symbol and the surviving point
                        // are matched per curve index.
                        Image image = this.GetCurveImage(itemSet.CurrentCurveId);
                        LinePointSymbol linePointSymbol = new LinePointSymbol(image);

                        // The point overwrites below go into the object returned by Clone, not
                        // into the curve read from the record.
                        FftCurve clonedCruve = curve.Clone();

                        // The curve index picks which single frequency survives. Indices 0 to 5
                        // map to 150, 300, 700, 1400, 3100 and 6400 Hz (the nearest point of each grid). Any other index, or a
                        // resolution other than 11, 21 or 161, leaves the clone unchanged.
                        this.CreateSymbolCurve(clonedCruve, itemSet.CurrentCurveId);

                        // The pen width comes from the unreduced curve, while the live minimum and
                        // maximum on the next lines come from the reduced copy.
                        this.InitializeLive(itemSet, this.GetLivePenWidth(curve));

                        this.SetLiveShapeStyle(CurveStyle.Smooth);
                        this.SetLiveMinimumMaximum(clonedCruve.cB.Min, clonedCruve.cB.Max);

                        ((Graph.CurveShape)this._activeShape).Update(clonedCruve, linePointSymbol, Color.Transparent);
                        // Insert places the active shape under its layer id once Update has given
                        // it the reduced curve and the symbol.
                        this._activeShape.Insert();
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }

            /// <summary>
            /// Both InitializeLive overrides pass this object's layerIdOffset to the base
            /// overloads, so live target-symbol shapes use that offset.
            /// </summary>
            protected override void InitializeLive()
            {
                this.InitializeLive(this.layerIdOffset);
            }

            protected override void InitializeLive(ItemSet itemSet, float penWith)
            {
                this.InitializeLive(itemSet, this.layerIdOffset, penWith);
            }

            /// <summary>
            /// Adds the base graph shape of every checked recorded shape to the base graph's
            /// collection, then hands the collection to Graph.UpdateBasegraphLayerOrder. Unchecked
            /// shapes are skipped, and nothing is removed from the collection here. With no
            /// recorded shapes the method returns before touching the collection.
            /// </summary>
            protected override void ShowRecordedShapes()
            {
                if (this._recordedShapes.Count == 0)
                {
                    return;
                }

                ShapeCollection basegraphShapes = this.layers.baseGraph.Shapes;

                CurveShapeType lastShapeType = ((ShapeTag)this._recordedShapes[0].Tag).CurveShape;
                foreach (Graph.Shape shape in this._recordedShapes)
                {
                    if (shape.Checked)
                    { // Only added checked items

                        basegraphShapes.Add(shape.BasegraphShape);
                    }
                }

                Graph.UpdateBasegraphLayerOrder(basegraphShapes);
            }

            /// <summary>
            /// Dispatches on the curve's own Resolution, so the frequency enum used to index cB
            /// always belongs to the curve's grid.
            /// </summary>
            private void CreateSymbolCurve(FftCurve curve, int curveIndx)
            {
                switch (curve.Resolution)
                {
                    case CurveType.CurveTypes.Resolution.Resolution11:
                        this.CreateSinglePointCurveR11(curve, curveIndx);
                        break;
                    case CurveType.CurveTypes.Resolution.Resolution161:
                        this.CreateSinglePointCurveR161(curve, curveIndx);
                        break;
                    case CurveType.CurveTypes.Resolution.Resolution21:
                        this.CreateSinglePointCurveR21(curve, curveIndx);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// For an R11 curve, keeps the cB value of one member of CurveType.CurveTypes.R11 and
            /// writes -32767 to every other member. Indices 0 to 5 keep f_125_Hz, f_250_Hz,
            /// f_750_Hz, f1500_Hz, f3000_Hz and f6000_Hz in turn. For example, index 2 leaves only
            /// f_750_Hz as it was, and any other index changes nothing.
            /// </summary>
            private void CreateSinglePointCurveR11(FftCurve curve, int curveIndx)
            {
                switch (curveIndx)
                {
                    case 0:
                        // Enum.GetValues lists every defined R11 member, so each point except the
                        // kept one is overwritten, whatever value it held before.
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f_125_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 1:
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f_250_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 2:
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f_750_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 3:
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f1500_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 4:
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f3000_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 5:
                        foreach (CurveType.CurveTypes.R11 item in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            if (item != CurveType.CurveTypes.R11.f6000_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// For an R161 curve, indices 0 to 5 keep f_150_Hz, f_300_Hz, f_690_Hz, f1400_Hz,
            /// f3070_Hz and f6300_Hz, and every other R161 member is set to -32767. For example,
            /// index 4 keeps only f3070_Hz. Points not named by an R161 member are never visited,
            /// and indices outside 0 to 5 leave the curve as it was.
            /// </summary>
            private void CreateSinglePointCurveR161(FftCurve curve, int curveIndx)
            {
                switch (curveIndx)
                {
                    case 0:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f_150_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 1:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f_300_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 2:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f_690_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 3:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f1400_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 4:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f3070_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 5:
                        foreach (CurveType.CurveTypes.R161 item in Enum.GetValues(typeof(CurveType.CurveTypes.R161)))
                        {
                            if (item != CurveType.CurveTypes.R161.f6300_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// For an R21 curve, indices 0 to 5 keep f_160_Hz, f_315_Hz, f_630_Hz, f1250_Hz,
            /// f3150_Hz and f6300_Hz, and every other R21 member is set to -32767. For example,
            /// index 5 keeps only f6300_Hz. Indices outside 0 to 5 leave the curve as it was.
            /// </summary>
            private void CreateSinglePointCurveR21(FftCurve curve, int curveIndx)
            {
                switch (curveIndx)
                {
                    case 0:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f_160_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 1:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f_315_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 2:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f_630_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 3:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f1250_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 4:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f3150_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    case 5:
                        foreach (CurveType.CurveTypes.R21 item in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
                        {
                            if (item != CurveType.CurveTypes.R21.f6300_Hz)
                            {
                                curve.cB[item] = -32767;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Overlay that draws one curve from the view settings: UsedReugCurveLeft or
        /// UsedReugCurveRight, picked by ear. It uses fixed layer 79000 and a pen in the ReurColor,
        /// and draws only in the ABA_Wide and WB_CF_SPL view modes.
        /// </summary>
        internal class UsedReug : Graph.Overlay
        {
            Graph.Shape shape;
            Configuration.RemView remViewSettings;
            /// <summary>
            /// Fixed layer id for this overlay's shape. Insert and Remove both use it, and Remove
            /// passes only this id.
            /// </summary>
            uint layer = 79000;
            int broadbandCorrection;
            /// <summary>
            /// Base pen width. The drawn pen is PEN_WIDTH times penFactor, for example 2 × 1.5 = 3,
            /// while BasePenWidth on the shape stays 2.
            /// </summary>
            const int PEN_WIDTH = 2;
            Pen pen;
            StateStore.TestType testType;

            public UsedReug(Graph parent, CurveShapeType shapeType, StateStore.TestType testType, BriteMex.Plugin.Rem.Data.Configuration.RemView remViewSettings, BriteMex.Plugin.Rem.Data.Configuration.GuiColors guiColors, BriteMex.Plugin.Rem.Data.Configuration.ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, guiColors, viewSettings)
            {
                this.remViewSettings = remViewSettings;
                this.broadbandCorrection = broadbandCorrection;
                this.testType = testType;
                // Starting pen at width 2; UpdateOverlay replaces it with one scaled by penFactor
                // before building a shape.
                this.pen = new Pen(remViewSettings.CurveColors.ReurColor, PEN_WIDTH);
            }

            /// <summary>
            /// Removes the previous shape first, so a switch to an unsupported view mode leaves
            /// nothing drawn. In the two supported modes it builds a new shape with the current pen
            /// and curve style and picks the curve by ear. It sets the minimum and maximum and
            /// inserts the shape only when that curve is non-null.
            /// </summary>
            public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
            {
                if (this.shape != null)
                {
                    this.shape.Remove();
                }


                // Returning here for every other mode means GetAppliedReugCurve, which throws for
                // those modes, is never reached from this method.
                if (this.ViewSettings.ViewMode != BriteMex.Plugin.Rem.Types.ViewMode.ABA_Wide &&
                    this.ViewSettings.ViewMode != BriteMex.Plugin.Rem.Types.ViewMode.WB_CF_SPL)
                {
                    return;
                }
                this.pen = new Pen(this.remViewSettings.CurveColors.ReurColor, PEN_WIDTH * penFactor);

                // A new shape is built on each update so a changed CurveStyle or pen is used; the
                // old shape was already removed above.
                this.shape = this.GetRecordedShape();

                FftCurve curve = this.GetAppliedReugCurve(ear);
                if (curve != null)
                {
                    this.SetMinimumMaximum(curve.cB.Min, curve.cB.Max);
                    ((Graph.CurveShape)this.shape).Update(curve);
                    this.shape.Insert();
                }
            }

            public override void Resize(int width)
            {
            }

            /// <summary>
            /// Reinserts the last shape built by UpdateOverlay; before the first update there is
            /// none and nothing happens.
            /// </summary>
            protected override void _Show()
            {
                if (this.shape != null)
                {
                    this.shape.Insert();
                }
            }

            /// <summary>
            /// Removes the last built shape from its layer but keeps the reference, so a later
            /// _Show can insert it again.
            /// </summary>
            protected override void _Hide()
            {
                if (this.shape != null)
                {
                    this.shape.Remove();
                }
            }

            /// <summary>
            /// Suppresses finalization, drops the shape reference without calling the shape's
            /// Dispose, and disposes the pen.
            /// </summary>
            public override void Dispose()
            {
                GC.SuppressFinalize(this);

                if (this.shape != null)
                {
                    this.shape = null;
                }

                if (this.pen != null)
                {
                    this.pen.Dispose();
                }
            }

            /// <summary>
            /// Builds a step shape only for CurveStyle.Step; Smooth and any other value give a
            /// smooth shape. Both use id 0, layer 79000 and the current pen, with BasePenWidth 2,
            /// so the shape's tag records the unscaled width.
            /// </summary>
            Graph.Shape GetRecordedShape()
            {
                CurveStyle cs = this.remViewSettings.CurveStyle;
                switch (cs)
                {
                    case CurveStyle.Step:
                        BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.StepCurveShape stepShape = new BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.StepCurveShape(this.shapeType, this.parent._layers, 0, this.layer, this.pen, this.ViewSettings, this.broadbandCorrection);
                        stepShape.BasePenWidth = PEN_WIDTH;
                        return stepShape;
                    case CurveStyle.Smooth:
                    default:
                        BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.SmoothCurveShape smoothShape = new BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.SmoothCurveShape(this.shapeType, this.parent._layers, 0, this.layer, this.pen, this.ViewSettings, this.broadbandCorrection);
                        smoothShape.BasePenWidth = PEN_WIDTH;
                        return smoothShape;
                }
            }

            /// <summary>
            /// Any ear value other than Ear.Left takes the right curve. View modes other than
            /// WB_CF_SPL and ABA_Wide throw NotSupportedException, with the mode in the message.
            /// </summary>
            FftCurve GetAppliedReugCurve(Ear ear)
            {
                switch (this.ViewSettings.ViewMode)
                {
                    case BriteMex.Plugin.Rem.Types.ViewMode.WB_CF_SPL:
                    case BriteMex.Plugin.Rem.Types.ViewMode.ABA_Wide:
                        if (ear != Ear.Left)
                        {
                            return this.remViewSettings.UsedReugCurveRight;
                        }
                        else
                        {
                            return this.remViewSettings.UsedReugCurveLeft;
                        }
                    default:
                        throw new NotSupportedException("The view is not supported by this overlay. View = " + this.ViewSettings.ViewMode);
                }
            }
        }

        /// <summary>
        /// Curve object that draws one dashed predicted-target curve per entry set through
        /// SetTarget. It does no live or record update of its own and rebuilds everything in _Show.
        /// </summary>
        internal class PredictedTarget : Graph.Curve
        {
            Configuration.CurveStyle curveStyle;
            const int PEN_WIDTH = 1;
            /// <summary>
            /// Maps an int key to a record entry and the brush for its dashed pen; the layer id
            /// comes from the entry's ID, not from the key. The map starts empty, so _Show draws
            /// nothing until SetTarget supplies entries.
            /// </summary>
            Dictionary<int, Tuple<Storage.RecordEntry, Brush>> curves_targets = new Dictionary<int, Tuple<Storage.RecordEntry, Brush>>();

            public PredictedTarget(Graph parent, CurveShapeType shapeType, BriteMex.Plugin.Rem.Data.Configuration.CurveStyle curveStyle, BriteMex.Plugin.Rem.Data.Configuration.ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
            {
                this.curveStyle = curveStyle;
            }

            /// <summary>
            /// Removes the active shape, then returns if the entry map is null. Otherwise it clears
            /// the old recorded shapes and resets the record minimum and maximum. For each entry
            /// that yields a curve in the current view mode, it updates a new shape, marks it
            /// checked, adds it and widens the range. It finally shows the recorded shapes. A shape
            /// is still created for an entry whose curve is null, but it is never added.
            /// </summary>
            protected override void _Show()
            {
                if (this._activeShape != null)
                {
                    this._activeShape.Remove();
                }
                if (this.curves_targets == null)
                {
                    return;
                }

                this.ClearRecordedShapes();
                this.ResetMinimumMaximum();
                foreach (KeyValuePair<int, Tuple<Storage.RecordEntry, Brush>> pair in this.curves_targets)
                {
                    FftCurve curve = this.GetCurve(pair.Value.Item1);
                    Graph.Shape shape = this.GetPredictedTargetShape((uint)pair.Value.Item1.ID, pair.Value.Item2);
                    if (curve != null)
                    {
                        ((Graph.CurveShape)shape).Update(curve);
                        // Every added shape is marked checked, so the test just below always
                        // passes and each curve widens the record range.
                        shape.Checked = true;

                        this.AddRecordedShape(shape);
                        if (shape.Checked)
                        {
                            this.UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
                        }
                    }
                }
                this.ShowRecordedShapes();
            }

            /// <summary>
            /// The layer id is the entry ID plus 77010, for example ID 3 gives 77013, so entries
            /// with different IDs land on different layers. The pen is dashed, width 1, and made
            /// from the entry's brush.
            /// </summary>
            Graph.CurveShape GetPredictedTargetShape(uint layerId, Brush brush)
            {
                uint basegraphShapeLayerId = layerId + 77010;
                Pen pen = new Pen(brush, 1){ DashStyle = DashStyle.Dash };
                switch (this.curveStyle) // Smooth is the default; only switch to step if step is selected.
                {
                    case CurveStyle.Step:
                        Graph.StepCurveShape stepShape = new Graph.StepCurveShape(CurveShapeType.PredictedTarget, this.parent._layers, 0, basegraphShapeLayerId, pen, this.ViewSettings, this.broadbandCorrection);
                        stepShape.BasePenWidth = 1;
                        return stepShape;
                    case CurveStyle.Smooth:
                    default:
                        Graph.SmoothCurveShape smoothShape;
                        // Only the Msp05 target rule gets narrow smoothing on a smooth shape;
                        // every other rule gets wide smoothing.
                        if (this.parent.fittingDetails.TargetRule.Rule == TargetRule.Msp05)
                        {
                            smoothShape = new Graph.SmoothCurveShape(CurveShapeType.PredictedTarget, this.parent._layers, 0, basegraphShapeLayerId, pen, this.ViewSettings, this.broadbandCorrection, Smoothing.Narrow);
                        }
                        else
                        {
                            smoothShape = new Graph.SmoothCurveShape(CurveShapeType.PredictedTarget, this.parent._layers, 0, basegraphShapeLayerId, pen, this.ViewSettings, this.broadbandCorrection, Smoothing.Wide);
                        }

                        smoothShape.BasePenWidth = 1;
                        return smoothShape;
                }
            }

            /// <summary>
            /// Picks the stored target curve for the current view mode. WB_CF_SPL uses
            /// TargetWBCFSPL, and both ABA_Wide and ABA_Narrow use TargetABAWideSPL. A null entry
            /// or any mode not listed returns null, so _Show adds no shape for it.
            /// </summary>
            FftCurve GetCurve(Storage.RecordEntry curves_target)
            {
                if (curves_target == null)
                {
                    return null;
                }
                FftCurve curv;
                switch (this.ViewSettings.ViewMode)
                {
                    case BriteMex.Plugin.Rem.Types.ViewMode.WB_CF_HTL:
                        // On a Linear scale the stored WB_CF_HTL target is drawn as is. Otherwise
                        // a curve from GetHlSplConvertCurve is passed, with the stored curve and
                        // the parent's ear, to Hl2Spl.SPL2HL, and that curve is returned.
                        if (this.ViewSettings.ViewModeScale == BriteMex.Plugin.Shared.Vsm.Types.GraphType.Linear)
                        {
                            curv = curves_target.Measurement[StateStore.StorageCurveType.TargetWBCFHTL];
                        }
                        else
                        {
                            curv = this.GetHlSplConvertCurve(curves_target.Measurement[StateStore.StorageCurveType.TargetWBCFHTL]);
                            Hl2Spl.SPL2HL(curves_target.Measurement[StateStore.StorageCurveType.TargetWBCFHTL], curv, this.parent.Ear);
                        }
                        break;
                    case BriteMex.Plugin.Rem.Types.ViewMode.WB_CF_SPL:
                        curv = curves_target.Measurement[StateStore.StorageCurveType.TargetWBCFSPL];
                        break;
                    case BriteMex.Plugin.Rem.Types.ViewMode.ABA_Wide:
                        curv = curves_target.Measurement[StateStore.StorageCurveType.TargetABAWideSPL];
                        break;
                    case BriteMex.Plugin.Rem.Types.ViewMode.ABA_Narrow:
                        curv = curves_target.Measurement[StateStore.StorageCurveType.TargetABAWideSPL];
                        break;
                    default:
                        return null;
                }
                return curv;
            }

            /// <summary>
            /// Removes the active shape and clears the recorded shapes. The entry map is kept, so
            /// the next _Show rebuilds the same curves.
            /// </summary>
            protected override void _Hide()
            {
                if (this._activeShape != null)
                {
                    this._activeShape.Remove();
                }
                this.ClearRecordedShapes();
            }

            /// <summary>
            /// Stores the given dictionary reference as it is; the new entries are drawn at the
            /// next _Show. Passing null makes _Show stop after removing the active shape.
            /// </summary>
            internal void SetTarget(Dictionary<int, Tuple<Storage.RecordEntry, Brush>> curves_targets)
            {
                this.curves_targets = curves_targets;
            }

            protected override void UpdateCustomItemStatus(Item item, ref Graph.Shape recShape)
            {
                //Does not need to by updated and has no item
            }

            public override void UpdateRecord(ItemSet itemSet, Storage.Record record, Types.ViewMode viewMode)
            {
                // No need to update record curve
            }

            public override void UpdateCurrent(ItemSet itemSet, Storage.Record record, Types.ViewMode viewMode)
            {
                // No need to update current curve
            }
        }

        /// <summary>
        /// Draws one black curve for the spectrum given to SetSpectrum, at fixed layer 77001 in
        /// step or smooth style taken from the view settings. The percentile band below uses layer
        /// 77000.
        /// </summary>
        internal class ReferenceSpectrumAverage : Graph.Object
        {
            FftCurve curve_ltass;
            BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.Shape shape;
            int broadbandCorrection;
            Configuration.RemView remViewSettings;
            const float PEN_WIDTH = 1;
            Pen pen;
            public ReferenceSpectrumAverage(Graph parent, CurveShapeType shapeType, Configuration.ICommonView viewSettings, Configuration.RemView remViewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings)
            {
                this.broadbandCorrection = broadbandCorrection;
                this.remViewSettings = remViewSettings;
                pen = new Pen(System.Drawing.Brushes.Black, PEN_WIDTH);
            }

            /// <summary>
            /// Removes the previous shape and returns if no spectrum is set. Otherwise it builds a
            /// new shape on each call, so the current CurveStyle is used. On a Linear scale the
            /// stored spectrum is drawn directly. Otherwise a curve from GetHlSplConvertCurve is
            /// passed, with the spectrum and the parent's ear, to Hl2Spl.SPL2HL, and that curve is
            /// drawn. The drawn curve's minimum and maximum go to SetMinimumMaximum before
            /// insertion.
            /// </summary>
            protected override void _Show()
            {
                if (this.shape != null)
                {
                    this.shape.Remove();
                }
                if (this.curve_ltass == null)
                {
                    return;
                }

                switch (this.remViewSettings.CurveStyle) // Smooth is the default; only switch to step if step is selected.
                {
                    case CurveStyle.Step:
                        Graph.StepCurveShape stepShape = new Graph.StepCurveShape(this.shapeType, this.parent._layers, 0, 77001, this.pen, this.ViewSettings, this.broadbandCorrection);
                        stepShape.BasePenWidth = 1;
                        this.shape = stepShape;
                        break;
                    case CurveStyle.Smooth:
                    default:
                        Graph.SmoothCurveShape smoothShape = new Graph.SmoothCurveShape(this.shapeType, this.parent._layers, 0, 77001, this.pen, this.ViewSettings, this.broadbandCorrection);
                        smoothShape.BasePenWidth = 1;
                        this.shape = smoothShape;
                        break;
                }

                FftCurve curve = null;
                if (this.ViewSettings.ViewModeScale == BriteMex.Plugin.Shared.Vsm.Types.GraphType.Linear)
                {
                    curve = this.curve_ltass;
                }
                else
                {
                    curve = this.GetHlSplConvertCurve(this.curve_ltass);
                    Hl2Spl.SPL2HL(this.curve_ltass, curve, this.parent.Ear);
                }

                this.SetMinimumMaximum(curve.cB.Min, curve.cB.Max);
                ((Graph.CurveShape)this.shape).Update(curve);
                this.shape.Insert();
            }

            /// <summary>
            /// Only removes the shape; the spectrum and the shape reference stay for the next
            /// _Show.
            /// </summary>
            protected override void _Hide()
            {
                if (this.shape == null)
                {
                    return;
                }
                this.shape.Remove();
            }

            /// <summary>
            /// Passing null clears the spectrum, so the next _Show removes the old shape and draws
            /// nothing.
            /// </summary>
            internal void SetSpectrum(FftCurve curve_ltass)
            {
                this.curve_ltass = curve_ltass;
            }

            /// <summary>
            /// Disposes and clears the pen; the shape and spectrum are not released here.
            /// </summary>
            public override void Dispose()
            {
                if (this.pen != null)
                {
                    this.pen.Dispose();
                    this.pen = null;
                }
            }
        }

        /// <summary>
        /// Draws a filled band between two spectra, curve_70 as the high curve and curve_01 as the
        /// low one. It uses fixed layer 77000 and a semitransparent black brush made once in the
        /// constructor.
        /// </summary>
        internal class ReferenceSpectrumPercentile : Graph.Object
        {
            FftCurve curve_01;
            FftCurve curve_70;
            BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.RangeShape shape;
            int broadbandCorrection;
            Configuration.RemView remViewSettings;
            SolidBrush brush;
            public ReferenceSpectrumPercentile(Graph parent, CurveShapeType shapeType, Configuration.ICommonView viewSettings, Configuration.RemView remViewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings)
            {
                this.broadbandCorrection = broadbandCorrection;
                this.remViewSettings = remViewSettings;
                Color c = Configuration.GuiColors.Semitransparent(Color.Black);
                this.brush = new SolidBrush(c);
            }

            /// <summary>
            /// Needs both spectra; if either is null it returns after removing the old shape. It
            /// builds a StepRangeShape only for CurveStyle.Step and a SmoothRangeShape otherwise.
            /// On a scale other than Linear, curve_70 is converted from a GetHlSplConvertCurve
            /// result and curve_01 from a GetHlSplConvertCurveHigh result, each through
            /// Hl2Spl.SPL2HL with the parent's ear.
            /// </summary>
            protected override void _Show()
            {
                if (this.shape != null)
                {
                    this.shape.Remove();
                }
                if (this.curve_01 == null || this.curve_70 == null)
                {
                    return;
                }

                if (this.remViewSettings.CurveStyle == CurveStyle.Step)
                {
                    this.shape = new Graph.StepRangeShape(this.shapeType, this.parent._layers, 0, 77000, this.brush, this.ViewSettings, this.broadbandCorrection);
                }
                else
                {
                    this.shape = new Graph.SmoothRangeShape(this.shapeType, this.parent._layers, 0, 77000, this.brush, this.ViewSettings, this.broadbandCorrection);
                }

                FftCurve curve_high = null;
                FftCurve curve_low = null;
                if (this.ViewSettings.ViewModeScale == BriteMex.Plugin.Shared.Vsm.Types.GraphType.Linear)
                {
                    curve_high = this.curve_70;
                    curve_low = this.curve_01;
                }
                else
                {
                    curve_high = this.GetHlSplConvertCurve(this.curve_70);
                    Hl2Spl.SPL2HL(this.curve_70, curve_high, this.parent.Ear);
                    curve_low = this.GetHlSplConvertCurveHigh(this.curve_01);
                    Hl2Spl.SPL2HL(this.curve_01, curve_low, this.parent.Ear);
                }

                // The range takes its minimum and maximum across both curves.
                this.SetMinimumMaximum(Math.Min(curve_high.cB.Min, curve_low.cB.Min), Math.Max(curve_high.cB.Max, curve_low.cB.Max));
                // Update receives curve_high first and curve_low second.
                this.shape.Update(curve_high, curve_low);
                this.shape.Insert();
            }

            protected override void _Hide()
            {
                if (this.shape == null)
                {
                    return;
                }
                this.shape.Remove();
            }

            /// <summary>
            /// Both spectra must be non-null for the band to draw. Setting either to null leaves
            /// nothing drawn after the next _Show.
            /// </summary>
            internal void SetSpectrum(FftCurve curve_01, FftCurve curve_70)
            {
                this.curve_70 = curve_70;
                this.curve_01 = curve_01;
            }

            /// <summary>
            /// Disposes and clears the brush; the range shape is not disposed here.
            /// </summary>
            public override void Dispose()
            {
                if (this.brush != null)
                {
                    this.brush.Dispose();
                    this.brush = null;
                }
            }
        }

        /// <summary>
        /// Wraps one base graph shape with an id, a layer id, a check flag and a base pen width. It
        /// keeps a ShapeTag on the wrapped shape that mirrors the curve type, layer id and pen
        /// width. The setters of BasePenWidth and LayerID read _shape.Tag, so _shape must be
        /// assigned before they are called.
        /// </summary>
        internal abstract class Shape : IDisposable
        {
            Graph.Layers _layers;
            int _id;
            private uint _layerid;
            private float _basePenWidth;
            bool _checked;
            internal BriteMex.Plugin.Rem.Data.Configuration.ICommonView viewSettings;
            private BriteMex.BaseGraph.Shape __shape;
            CurveShapeType _curveShapeType;
            /// <summary>
            /// The setter disposes the previously wrapped shape if it is IDisposable. It then
            /// stores the new one and gives it a fresh ShapeTag built from the current curve type,
            /// layer id and base pen width. Assigning null reaches the Tag line with a null field
            /// after the old shape was already disposed.
            /// </summary>
            protected BriteMex.BaseGraph.Shape _shape
            {
                get
                {
                    return this.__shape;
                }
                set
                {
                    this.DisposeLinePointSymbol();
                    this.__shape = value;
                    this.__shape.Tag = new ShapeTag(this._curveShapeType, this._layerid, this._basePenWidth);
                }
            }

            /// <summary>
            /// Keeps the tag's BasePenWidth equal to this value. If the Tag is not a ShapeTag, only
            /// the field changes.
            /// </summary>
            internal float BasePenWidth
            {
                get
                {
                    return this._basePenWidth;
                }
                set
                {
                    this._basePenWidth = value;
                    ShapeTag tag = this._shape.Tag as ShapeTag;
                    if (tag != null)
                    {
                        tag.BasePenWidth = value;
                    }
                }
            }

            internal Shape(CurveShapeType curveShapeType, Graph.Layers layers, int id, uint layerid, float basePenWidth, BriteMex.Plugin.Rem.Data.Configuration.ICommonView viewSettings)
            {
                this._layers = layers;
                this._basePenWidth = basePenWidth;
                this._curveShapeType = curveShapeType;
                this._id = id;
                this._layerid = layerid;
                this.viewSettings = viewSettings;
            }

            internal int ID
            {
                get { return this._id; }
            }

            /// <summary>
            /// Plain flag that nothing here sets on its own. TargetSymbol.ShowRecordedShapes adds
            /// only checked shapes, and PredictedTarget sets it to true on each shape it adds.
            /// </summary>
            internal bool Checked
            {
                get
                {
                    return this._checked;
                }
                set
                {
                    this._checked = value;
                }
            }

            /// <summary>
            /// Changing the id after Insert does not move the shape that is already inserted; a
            /// later Remove uses the new id. The tag's LayerId follows the value when the Tag is a
            /// ShapeTag.
            /// </summary>
            internal uint LayerID
            {
                get
                {
                    return this._layerid;
                }
                set
                {
                    this._layerid = value;
                    ShapeTag tag = this._shape.Tag as ShapeTag;
                    if (tag != null)
                    {
                        tag.LayerId = value;
                    }
                }
            }

            /// <summary>
            /// Places the wrapped shape at _layerid in the parent's layers. Remove passes only the
            /// id, not the shape.
            /// </summary>
            internal void Insert()
            {
                this._layers.Insert(this._layerid, this._shape);
            }

            internal void Remove()
            {
                this._layers.Remove(this._layerid);
            }

            internal object Tag
            {
                get { return this._shape.Tag; }
            }

            internal BriteMex.BaseGraph.Shape BasegraphShape
            {
                get { return this._shape; }
            }

            /// <summary>
            /// Disposes the wrapped shape when it implements IDisposable but keeps the reference.
            /// Other members that read _shape still reach the disposed object.
            /// </summary>
            public void Dispose()
            {
                this.DisposeLinePointSymbol();
            }

            private void DisposeLinePointSymbol()
            {
                if (this.__shape != null)
                {
                    if (this.__shape is IDisposable)
                    {
                        ((IDisposable)this.__shape).Dispose();
                    }
                }
            }
        }

        internal abstract partial class RangeShape : Graph.Shape
        {
            /// <summary>
            /// ReferenceSpectrumPercentile passes its broadbandCorrection to the range shape
            /// constructors.
            /// </summary>
            protected internal int broadbandCorrection;

            /// <summary>
            /// Takes the two curves that bound the band, the first parameter named low and the
            /// second high.
            /// </summary>
            protected internal abstract void Update(FftCurve low, FftCurve high);
        }


    }
}
