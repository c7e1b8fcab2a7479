/*
 * Defines the nested building blocks of the Graph control: a layer registry that tags BaseGraph
 * shapes with numeric layer ids, a text shape for speech letters, a target-aided-threshold curve,
 * and the Object and Overlay base types with their interfaces. Layers.Insert stamps each shape's
 * ShapeTag with the id and refuses an id already present, and Remove finds shapes again by that
 * tag. Object gives every displayable item a Show/Hide pair that calls the subclass's _Show/_Hide
 * and then records visibility. TargetAidedThreshold rebuilds one dashed curve shape per record
 * entry that yields a curve each time it is shown, placing it at the record id plus a fixed layer
 * offset.
 */
using NorsaVel.BinarySerializer;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared;
using BriteMex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    /// <summary>
    /// The REM-D3D Graph-control.
    /// </summary>
    public partial class Graph : MeasureFormControl, IPrintable
    {
        #region constants

        private delegate void VoidDelegate();

        #endregion constants

        #region layers

        /// <summary>List of basegraph layers</summary>
        internal partial class Layers : CollectionBase, IDisposable
        {

            #region structs

            /// <summary>
            /// Layer id constants. Each value is what Layers.Insert writes into ShapeTag.LayerId,
            /// and Insert lets only one group of shapes hold a given id at a time. TickMarks
            /// (0xffff, i.e. 65535) sits below every other fixed id here.
            /// </summary>
            public struct ID
            {
                public const uint TickMarks = 0xffff;

                public const uint SpeechBanana = 70000;
                public const uint Severity = 71000;
                public const uint UnusableArea = 72000;
                public const uint DemoLabel = 73000;
                public const uint ExpiryLabel = 73100;
                public const uint DateLabel = 73200;
                public const uint CentralLabel = 73300;
                public const uint NoReugLabel = 73400;
                public const uint NoRecdLabel = 73500;
                public const uint NoHtlLabel = 73600;

                public const uint MonoProbeTextLabel = 73700;
                public const uint NoCouplerResponseLabel = 73750;
                public const uint NoEarResponseLabel = 73760;

                public const uint SpeechLetters = 74000;
                public const uint Pictures = 75000;
                public const uint ReferenceAudiogram = 76000;

                public const uint Tinnitus = 76100;

                public const uint SignalReferenceSpectrumPercentile = 77000;

                public const uint SignalReferenceSpectrumLTASS = 77001;

                public const uint PredictedTargetOffset = 77010;

                public const uint PredictedAidedThreshold = 77020;
                /// <summary>
                /// Added to a record's ID to form that record's target-aided-threshold layer. For
                /// example, record ID 5 gives 77035.
                /// </summary>
                public const uint TargetAidedThresholdOffset = 77030;

                public const uint UsedReugOverlay = 79000;

                public const uint MeasuredReurOverlay = 79100;
                public const uint MeasuredReorReogOverlay = 79500;
                public const uint CouplerResponseFromMsOverlay = 79550;
                public const uint CouplerResponseOverlay = 79600;
                public const uint CustomAverageRecdOverlay = 79700;
                public const uint FittingRulePredictedOverlay = 79800;
                public const uint VocalEffort = 81000;
                public const uint AppliedOeg = 82000;

                public const uint TargetCurveSymbols = 90000;

                /// <summary>
                /// Base values and per-kind offsets. Every offset from PercentileCurvesOffset (0)
                /// up to LiveTargetCurves (6500) is smaller than RecordOffset (10000).
                /// </summary>
                public const uint InactivePhaseBase = 300000;
                public const uint ActivePhaseBase = 400000;
                public const uint RecordOffset = 10000;
                public const uint PercentileCurvesOffset = 0;
                public const uint CompressionRatioCurvesOffset = 50;
                public const uint LivePercentileCurvesOffset = 500;
                public const uint LiveCompressionRatioCurvesOffset = 550;
                public const uint LtassCurvesOffset = 1000;
                public const uint LiveSpectrumCurvesOffset = 2000;
                public const uint ReferenceCurvesOffset = 2300;
                public const uint LiveReferenceCurvesOffset = 2500;
                public const uint FallingPeakCurvesOffset = 3000;
                public const uint PeakCurvesOffset = 4000;
                public const uint LivePeakCurvesOffset = 4500;
                public const uint DeltaCurveOffset = 5000;
                public const uint TargetCurves = 6000;
                public const uint LiveTargetCurves = 6500;
                public const uint FeedbackLabel = 499999;
                /// <summary>
                /// Same value as CoordinateCross.LayerId.Vertical; FeedbackLabel sits one below it.
                /// </summary>
                public const uint Coordinates = 500000;
            }

            #endregion structs

            private List<Item> list;
            /// <summary>
            /// BaseGraph whose Shapes collection is the actual store for every layer; Insert,
            /// Remove and Dispose all read and change that collection directly.
            /// </summary>
            internal BriteMex.BaseGraph.BaseGraph baseGraph;

            public Layers(BriteMex.BaseGraph.BaseGraph baseGraph)
            {
                this.baseGraph = baseGraph;
                this.list = new List<Item>();
            }

            /// <summary>
            /// Adds the shape under id only when no shape in the BaseGraph already carries that
            /// layer id. Otherwise it returns false and the shape is not added, so the caller still
            /// holds it. A shape without a ShapeTag is still added but gets no id, so Remove(id)
            /// will not find it later.
            /// </summary>
            public bool Insert(uint id, BriteMex.BaseGraph.Shape shape)
            {
                if (!ExistsInBasegraph(baseGraph.Shapes, id))
                {
                    ShapeTag tag = shape.Tag as ShapeTag;
                    if (tag != null)
                        tag.LayerId = id;

                    baseGraph.Shapes.Add(shape);

                    // Runs once per insert, after the new shape is already in the collection.
                    UpdateBasegraphLayerOrder(baseGraph.Shapes);

                    return true;
                }
                return false;
            }

            /// <summary>
            /// Scans baseGraph.Shapes from the end and returns true on the first shape whose
            /// ShapeTag has layerId. Shapes with no ShapeTag never match.
            /// </summary>
            private bool ExistsInBasegraph(ShapeCollection shapeCollection, uint layerId)
            {
                int index = 0;
                for (index = baseGraph.Shapes.Count - 1; index >= 0; --index)
                {
                    BriteMex.BaseGraph.Shape i_is = baseGraph.Shapes[index];
                    ShapeTag tag = i_is.Tag as ShapeTag;
                    if (tag is ShapeTag && tag.LayerId == layerId)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Array form. The duplicate check runs once for the id before the loop, so every shape
            /// in the array gets the same id, and the layer order is updated once after all of them
            /// are added. An empty array still returns true while adding nothing.
            /// </summary>
            public bool Insert(uint id, BriteMex.BaseGraph.Shape[] shapes)
            {
                if (!ExistsInBasegraph(baseGraph.Shapes, id))
                {
                    foreach (BriteMex.BaseGraph.Shape i_is in shapes)
                    {
                        ShapeTag tag = i_is.Tag as ShapeTag;
                        if (tag != null)
                            tag.LayerId = id;

                        baseGraph.Shapes.Add(i_is);
                    }
                    UpdateBasegraphLayerOrder(baseGraph.Shapes);

                    return true;
                }
                return false;
            }

            /// <summary>
            /// Removes every shape tagged with id, not only the first. Walking backwards keeps the
            /// indexes of shapes not yet visited valid after each removal. Returns false when
            /// nothing matched.
            /// </summary>
            public bool Remove(uint id)
            {
                bool result = false;
                int index;
                for (index = baseGraph.Shapes.Count - 1; index >= 0; --index)
                {
                    BriteMex.BaseGraph.Shape shape = baseGraph.Shapes[index];
                    ShapeTag tag = shape.Tag as ShapeTag;
                    if (tag is ShapeTag && tag.LayerId == id)
                    {
                        baseGraph.Shapes.Remove(shape);
                        result = true;
                    }
                }
                return result;
            }

            /// <summary>
            /// Disposes each BaseGraph shape that implements IDisposable, then empties the
            /// BaseGraph collection, the local list and the CollectionBase's own list. Afterwards
            /// the BaseGraph holds no shapes at all, including ones that were added without going
            /// through Insert.
            /// </summary>
            public void Dispose()
            {
                foreach (BriteMex.BaseGraph.Shape shape in baseGraph.Shapes)
                {
                    SafeDispose(shape);
                }

                baseGraph.Shapes.Clear();
                this.list.Clear();
                this.Clear();
            }

            /// <summary>
            /// Null shapes and shapes that do not implement IDisposable are passed over.
            /// </summary>
            private void SafeDispose(BriteMex.BaseGraph.Shape shape)
            {
                if (shape != null)
                {
                    if (shape is IDisposable)
                    {
                        ((IDisposable)shape).Dispose();
                    }
                }
            }
        }

        #endregion layers

        #region text shape
        /// <summary>Renders speech letters as text points.</summary>
        internal partial class TextShape : Shape
        {
            /// <summary>
            /// Replaces all text points of the wrapped PolyTextShape with one entry per speech
            /// letter: X is the letter's Frequency, Y is its Level, and the text is its
            /// SymbolDefinition. The empty check comes before the clear, so an empty collection
            /// throws and leaves the old points in place.
            /// </summary>
            protected internal void Update(BriteMex.Plugin.Shared.Vsm.Data.Configuration.SpeechLetters texts)
            {

                #region check texts collection is not empty
                if (texts.Count < 1)
                {
                    throw new ArgumentException("texts collection is empty");
                }
                #endregion

                // The cast throws InvalidCastException if _shape is not a PolyTextShape; this also
                // happens before anything is cleared.
                PolyTextShape polyTextShape = (PolyTextShape)_shape;

                #region clear old points
                polyTextShape.TextShapes.Clear();
                #endregion

                #region add new points
                // Points are built in a separate list and then added to the shape with a single
                // AddRange.
                List<BriteMex.BaseGraph.TextShape> addlist = new List<BriteMex.BaseGraph.TextShape>();
                for (int i = 0; i < texts.Count; i++)
                {
                    BriteMex.BaseGraph.TextShape ts = new BriteMex.BaseGraph.TextShape();
                    ts.Point = new PointF((float)(texts[i].Frequency), (float)(texts[i].Level));
                    ts.Text = texts[i].SymbolDefinition;

                    addlist.Add(ts);
                }

                polyTextShape.TextShapes.AddRange(addlist);

                #endregion
            }

            /// <summary>
            /// This and the following properties forward straight to the wrapped PolyTextShape;
            /// TextShape itself stores none of these values.
            /// </summary>
            internal object TextShapeTag
            {
                get
                {
                    return (_shape as PolyTextShape).TextShapeTag;
                }

                set
                {
                    (_shape as PolyTextShape).TextShapeTag = value;
                }
            }

            internal bool TextShapeVolatile
            {
                get
                {
                    return (_shape as PolyTextShape).TextShapeVolatile;
                }
                set
                {
                    (_shape as PolyTextShape).TextShapeVolatile = value;
                }
            }

            internal Pen Pen
            {
                get
                {
                    return (_shape as PolyTextShape).Pen;
                }
                set
                {
                    (_shape as PolyTextShape).Pen = value;
                }
            }

            internal Font Font
            {
                get
                {
                    return (_shape as PolyTextShape).Font;
                }
                set
                {
                    (_shape as PolyTextShape).Font = value;
                }
            }

            internal StringAlignment Alignment
            {
                get
                {
                    return (_shape as PolyTextShape).Alignment;
                }
                set
                {
                    (_shape as PolyTextShape).Alignment = value;
                }
            }

            internal StringAlignment LineAlignment
            {
                get
                {
                    return (_shape as PolyTextShape).LineAlignment;
                }
                set
                {
                    (_shape as PolyTextShape).LineAlignment = value;
                }
            }
        }
        #endregion text shape

        /// <summary>
        /// Curve for target aided thresholds of the records handed in through SetCurves. All
        /// drawing is rebuilt in _Show, and the record and current update hooks below leave the
        /// shapes untouched.
        /// </summary>
        internal class TargetAidedThreshold : Curve
        {
            private BriteMex.Plugin.Rem.Data.Configuration.CurveStyle curveStyle;
            public TargetAidedThreshold(Graph parent, CurveShapeType shapeType, BriteMex.Plugin.Rem.Data.Configuration.CurveStyle curveStyle, ICommonView viewSettings, int broadbandCorrection)
                : base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
            {
                this.curveStyle = curveStyle;
            }

            #region fields
            private const int PEN_WIDTH = 1;

            /// <summary>
            /// Each value pairs a RecordEntry with the brush used for that record's dashed line.
            /// </summary>
            private Dictionary<int, Tuple<RecordEntry, System.Drawing.Brush>>
                recordEntries = new Dictionary<int, Tuple<RecordEntry, Brush>>();

            /// <summary>
            /// REUG curve set by SetCurves. In normal_projection scale, GetCurve returns null while
            /// this is null.
            /// </summary>
            private Modules.FftCurve.Interface.Curve usedREUG;

            /// <summary>
            /// Third-octave-band curve created once per instance and passed to
            /// AidedThreshold.GetCurve on every call.
            /// </summary>
            private Modules.FftCurve.Interface.Curve patCurve = new BriteMex.Modules.FftCurve.Interface.Curve(
                BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.THIRD_OCTAVE_BANDS);
            #endregion fields

            /// <summary>
            /// Removes the active shape and every previously recorded shape, resets the range, then
            /// builds a new shape for each record entry. Only entries whose GetCurve result is not
            /// null get their shape updated, recorded and inserted into the layers. Only those
            /// entries also pass their cB minimum and maximum to SetMinimumMaximum.
            /// </summary>
            protected override void _Show()
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                ClearRecordedShapes();

                ResetMinimumMaximum();

                foreach (KeyValuePair<int, Tuple<RecordEntry, Brush>> kvp in recordEntries)
                {
                    BriteMex.Modules.FftCurve.Interface.Curve curve = GetCurve(kvp.Value.Item1);

                    // The layer id starts from the entry's ID; GetTargetAidedTresholdShape adds
                    // the fixed offset.
                    Shape newRecordShape = GetTargetAidedTresholdShape((uint)kvp.Value.Item1.ID, kvp.Value.Item2);
                    if (curve != null)
                    {
                        SetMinimumMaximum(curve.cB.Min, curve.cB.Max);

                        ((CurveShape)newRecordShape).Update(curve);
                        AddRecordedShape(newRecordShape);
                        newRecordShape.Insert();
                    }
                }
            }

            /// <summary>
            /// Builds a dashed pen of width 1 from the brush, and a shape on layer layerId + 77030,
            /// so layerId 12 gives 77042. BandletStyle gives a StepCurveShape; SmoothCurveStyle,
            /// HybridCurveStyle and any other value give a SmoothCurveShape.
            /// </summary>
            private CurveShape GetTargetAidedTresholdShape(uint layerId, System.Drawing.Brush brush)
            {
                CurveShape result;

                uint ts = layerId + Graph.Layers.ID.TargetAidedThresholdOffset;
                Pen pen = new Pen(brush, Graph.TargetAidedThreshold.PEN_WIDTH);//導出パターン係数法で導出しているので、破線表示。
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                switch (this.curveStyle)
                {
                    case BriteMex.Plugin.Rem.Data.Configuration.CurveStyle.BandletStyle:
                        StepCurveShape soundShape = new StepCurveShape(base.shapeType, parent._layers, 0, ts, pen, ViewSettings, broadbandCorrection, false);
                        soundShape.BasePenWidth = PEN_WIDTH;

                        result = soundShape;
                        break;

                    case BriteMex.Plugin.Rem.Data.Configuration.CurveStyle.SmoothCurveStyle:
                    case BriteMex.Plugin.Rem.Data.Configuration.CurveStyle.HybridCurveStyle:
                    default:
                        SmoothCurveShape soundCurve = new SmoothCurveShape(base.shapeType, parent._layers, 0, ts, pen, ViewSettings, broadbandCorrection, false);
                        soundCurve.BasePenWidth = PEN_WIDTH;

                        result = soundCurve;
                        break;
                }

                return result;
            }

            /// <summary>
            /// Unlike _Show, this does not reset the minimum and maximum.
            /// </summary>
            protected override void _Hide()
            {
                if (_activeShape != null)
                {
                    _activeShape.Remove();
                }

                ClearRecordedShapes();
            }

            /// <summary>
            /// Returns null for a null entry, or in normal_projection scale when no REUG curve has
            /// been set. Otherwise it passes the parent's audiogram data, fitting details and ear,
            /// the view scale, the REUG curve and patCurve to AidedThreshold.GetCurve with the
            /// ltass curve type.
            /// </summary>
            public Modules.FftCurve.Interface.Curve GetCurve(RecordEntry recordEntry)
            {
                if (recordEntry == null)
                {
                    return null;
                }
                if (ViewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.normal_projection && usedREUG == null)
                {
                    return null;
                }
                return AidedThreshold.GetCurve(this.parent.audiogramData, ViewSettings.ViewModeScale, recordEntry, this.parent.fittingDetails, usedREUG, StorageCurveType.ltass, this.parent.Ear, this.patCurve);
            }

            /// <summary>
            /// Keeps the caller's dictionary object itself, not a copy of its contents, so later
            /// changes to it appear on the next _Show. Nothing is redrawn here.
            /// </summary>
            internal void SetCurves(Dictionary<int, Tuple<RecordEntry, Brush>> recordEntries, Modules.FftCurve.Interface.Curve usedREUG)
            {
                this.recordEntries = recordEntries;
                this.usedREUG = usedREUG;
            }

            protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
            {
                // everything is done in  _Show()
            }

            public override void UpdateRecord(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
            }

            public override void UpdateCurrent(ItemSet itemSet, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.ViewMode viewMode)
            {
            }
        }

        #region overlay
        /// <summary>
        /// Base for graph overlays. It adds the GUI colours and a stored predicted RECD curve to
        /// Object, and gives empty default bodies for the Visual Speech update methods.
        /// </summary>
        internal abstract class Overlay : Object, IOverlay
        {
            /// <summary>Relative size of speech letters, scales with font size.</summary>
            internal const float relativeSpeechLetterFontSize = 0.50f;

            internal BriteMex.Plugin.Rem.Data.Configuration.GuiColors guiColors;

            public Overlay(Graph parent, CurveShapeType shapeType, BriteMex.Plugin.Rem.Data.Configuration.GuiColors guiColors, ICommonView viewSettings)
                : base(parent, shapeType, viewSettings)
            {
                this.guiColors = guiColors;
            }

            public abstract void UpdateOverlay(BriteMex.Plugin.Rem.DataTypes.Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor);

            /// <summary>
            /// This overload only stores the curve in PredictedRecd.
            /// </summary>
            public virtual void UpdateOverlay(Modules.FftCurve.Interface.Curve curve)
            {
                PredictedRecd = curve;
            }

            internal virtual void AudiogramDataChanged(BriteMex.Plugin.Rem.Data.Storage.Record record)
            { }

            /// <summary>
            /// The explicit interface member forwards to the internal virtual method. Subclasses
            /// override AudiogramDataChanged(record), and calls made through IOverlay still reach
            /// their version.
            /// </summary>
            void IOverlay.AudiogramDataChanged(BriteMex.Plugin.Rem.Data.Storage.Record record)
            {
                AudiogramDataChanged(record);
            }

            public virtual void UpdateOverlay(Shared.Vsm.Data.StateStore.IToneAudiogramCurve curve)
            { }

            public virtual void UpdateOverlay(Shared.Vsm.Data.Configuration.ISymbolPoints points)
            { }

            public abstract void Resize(int height);

            Modules.FftCurve.Interface.Curve predictedRecd;

            public Modules.FftCurve.Interface.Curve PredictedRecd
            {
                get { return predictedRecd; }
                set { predictedRecd = value; }
            }
        }
        #endregion

        internal interface IOverlay : IObject, IDisposable
        {
            void Resize(int height);

            void UpdateOverlay(BriteMex.Plugin.Rem.DataTypes.Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor);

            /// <summary>Methods for Visual Speech audiogram overlays.</summary>
            /// <param name="curve"></param>
            void UpdateOverlay(Shared.Vsm.Data.StateStore.IToneAudiogramCurve curve);

            /// <summary>Methods for Visual Speech speech curves overlays.</summary>
            /// <param name="points"></param>
            void UpdateOverlay(Shared.Vsm.Data.Configuration.ISymbolPoints points);

            void AudiogramDataChanged(BriteMex.Plugin.Rem.Data.Storage.Record record);

            void UpdateOverlay(Modules.FftCurve.Interface.Curve curve);
        }

        /// <summary>
        /// Base for items the Graph shows. It holds the parent Graph, the view settings and the
        /// parent's layer registry. The registry is read from parent._layers in the constructor, so
        /// parent must be non-null and already have its layers set.
        /// </summary>
        internal abstract class Object : IObject, IDisposable
        {
            internal Object(Graph parent, CurveShapeType shapeType, ICommonView viewSettings)
            {
                this.parent = parent;
                this.shapeType = shapeType;
                this.layers = parent._layers;
                ViewSettings = viewSettings;
            }

            public int Minimum { get { return this.minimum; } }

            public int Maximum { get { return this.maximum; } }

            /// <summary>
            /// Overwrites both bounds without comparing them to earlier values. Both start at
            /// -32767 until this is called.
            /// </summary>
            public void SetMinimumMaximum(int min, int max)
            {
                minimum = min;
                maximum = max;
            }

            private int minimum = -32767;
            private int maximum = -32767;

            /// <summary>
            /// Every access returns the shared HlSplConversion.Instance.
            /// </summary>
            protected BriteMex.Plugin.Rem.Logic.DspLibrary.HlSplConversion Hl2Spl => BriteMex.Plugin.Rem.Logic.DspLibrary.HlSplConversion.Instance;

            protected Graph parent;
            protected Layers layers;
            protected internal CurveShapeType shapeType;

            public abstract void Dispose();

            protected abstract void _Show();

            /// <summary>
            /// Visibility is set only after _Show returns, so if _Show throws, IsVisible keeps its
            /// old value. Hide follows the same order with _Hide.
            /// </summary>
            internal void Show()
            {
                _Show();
                _visible = true;
            }

            /// <summary>
            /// The explicit IObject members forward to the internal ones, so calls through the
            /// interface also update the visibility flag.
            /// </summary>
            void IObject.Show()
            {
                Show();
            }

            protected abstract void _Hide();

            internal void Hide()
            {
                _Hide();
                _visible = false;
            }

            void IObject.Hide()
            {
                Hide();
            }

            private bool _visible;

            internal virtual bool IsVisible { get { return _visible; } }

            bool IObject.IsVisible { get { return IsVisible; } }

            internal ICommonView ViewSettings { get; set; }

            ICommonView IObject.ViewSettings
            {
                get
                {
                    return this.ViewSettings;
                }
                set
                {
                    this.ViewSettings = value;
                }
            }

            BriteMex.Modules.FftCurve.Interface.Curve hlSplConvertCurve;

            /// <summary>
            /// Cached curve reused while its Resolution matches matchCurve's and recreated on a
            /// mismatch. Every caller on the same object gets the same instance, so anything
            /// written into it is shared between them.
            /// </summary>
            protected internal BriteMex.Modules.FftCurve.Interface.Curve GetHlSplConvertCurve(BriteMex.Modules.FftCurve.Interface.Curve matchCurve)
            {
                if (hlSplConvertCurve == null || hlSplConvertCurve.Resolution != matchCurve.Resolution)
                {
                    hlSplConvertCurve = new BriteMex.Modules.FftCurve.Interface.Curve(matchCurve.Resolution);
                }
                return hlSplConvertCurve;
            }

            BriteMex.Modules.FftCurve.Interface.Curve hlSplConvertCurveHigh;

            /// <summary>
            /// Separate cache that follows the same rule, so a normal and a high conversion curve
            /// can be held at the same time.
            /// </summary>
            protected internal BriteMex.Modules.FftCurve.Interface.Curve GetHlSplConvertCurveHigh(BriteMex.Modules.FftCurve.Interface.Curve matchCurve)
            {
                if (hlSplConvertCurveHigh == null || hlSplConvertCurveHigh.Resolution != matchCurve.Resolution)
                {
                    hlSplConvertCurveHigh = new BriteMex.Modules.FftCurve.Interface.Curve(matchCurve.Resolution);
                }
                return hlSplConvertCurveHigh;
            }
        }

        internal interface IObject
        {
            void Hide();
            void Show();

            bool IsVisible { get; }

            BriteMex.Plugin.Rem.Data.Configuration.ICommonView ViewSettings { get; set; }
        }

        #region coordinate cross fields
        /// <summary>
        /// Layer ids for the coordinate cross lines and label, starting at 500000, plus the docking
        /// position and the line shapes.
        /// </summary>
        private struct CoordinateCross
        {
            public struct LayerId
            {
                public const uint Vertical = 500000;
                public const uint Horizontal = 500001;
                public const uint Label = 500002;
                public const uint VerticalOrigin = 500003;
                public const uint HorizontalOrigin = 500004;
            }

            public const int DockingPosition_Hz = 0;
            /// <summary>
            /// Evaluates to 12000.
            /// </summary>
            public const int DockingPosition_cB = 120 * 100;
            public UnweightedPolyLineShape verticalLine;
            public UnweightedPolyLineShape horizontalLine;
            public UnweightedPolyLineShape verticalLineOrigin;
            public UnweightedPolyLineShape horizontalLineOrigin;
            public bool visible;
        }
        #endregion coordinate cross fields

        private struct Overlays
        {
            /// <summary>
            /// Each overlay kind maps to its overlay object here and, in a separate dictionary, to
            /// a curve.
            /// </summary>
            public Dictionary<Types.Overlays, IOverlay> Overlay;
            public Dictionary<Types.Overlays, Curve> Curve;
        }

        private struct LabelShapes
        {
            public UnzoomedTextShape Coordinates;
            public UnzoomedTextShape OpenREM;
            public UnzoomedTextShape StoredEQ;
            public UnzoomedTextShape NoREUG;
            public UnzoomedTextShape NoRECD;
            public UnzoomedTextShape NoAudiogram;
            public UnzoomedTextShape MonoProbeLeft;
            public UnzoomedTextShape MonoProbeRight;
        }
    }

    /// <summary>Assigned as the Tag to all BaseGraph Shapes.</summary>
    internal class ShapeTag
    {
        private uint layerId;
        private float basePenWidth;
        private CurveShapeType curveShape;

        #region constructors

        /// <summary>
        /// Layers.Insert overwrites the id set here when the shape is inserted.
        /// </summary>
        internal ShapeTag(CurveShapeType curveShape, uint layerId, float basePenWidth)
        {
            this.layerId = layerId;
            this.curveShape = curveShape;
            this.basePenWidth = basePenWidth;
        }

        /// <summary>
        /// Defaults to layer id 0 and a base pen width of 1.
        /// </summary>
        internal ShapeTag(CurveShapeType curveShape)
            : this(curveShape, 0, 1f)
        {
        }

        #endregion constructors

        #region properties

        public uint LayerId
        {
            get
            {
                return layerId;
            }

            set
            {
                layerId = value;
            }
        }

        public float BasePenWidth
        {
            get
            {
                return basePenWidth;
            }

            set
            {
                basePenWidth = value;
            }
        }

        public CurveShapeType CurveShape
        {
            get { return curveShape; }
            set { curveShape = value; }
        }

        #endregion properties

        /// <summary>
        /// Returns the shape type's text, then " - ", then the layer id, so a shape on layer 77042
        /// ends in " - 77042".
        /// </summary>
        public override string ToString()
        {
            return curveShape.ToString() + " - " + layerId.ToString();
        }
    }
}
