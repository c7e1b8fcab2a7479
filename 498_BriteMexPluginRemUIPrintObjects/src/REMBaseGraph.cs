/*
 * Printable graph controls for remote measurement data. REMBaseGraph is an abstract control:
 * subclasses supply DrawGraph and CreateDefault, the Data setter drops two per-ear caches, and
 * GetMeasurementData refills them lazily from the actions in Data. It also offers helpers for
 * predicted UCL curves, ear-specific coupler and earpiece choices, curve visibility and speech
 * banana conversion. The three wrapper classes host an existing graph. On Draw, each sizes that
 * graph to the print clip rectangle and then calls the graph's own Draw with an offset rectangle.
 */
using System;
using NorsaVel.NoahDataTypeCodes;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using System.Drawing;
using System.ComponentModel;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.Components.Graphs;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.LowLevelUtility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<REMBaseGraph, Control>))]
    public abstract class REMBaseGraph : Control, IGraphExtended, IPrintable
    {
        /// <summary>
        /// Changed only through SetValue, which resets it to noEar before reading the attribute
        /// table.
        /// </summary>
        private EarStates selectedEar;

        public abstract string OptionsType { get; }

        /// <summary>
        /// Assigning this field directly skips the cache reset done by the Data setter, so cached
        /// per-ear data from the previous actions would stay in use.
        /// </summary>
        protected IEnumerable<IAction> data;

        /// <summary>
        /// Null means not loaded yet. GetMeasurementData fills these on first use, and a new Data
        /// instance clears them.
        /// </summary>
        private Dictionary<TestType, RecordEntries> remMeasurementDataCacheLeft;
        private Dictionary<TestType, RecordEntries> remMeasurementDataCacheRight;

        /// <summary>
        /// Created on first read of ViewOptions through CreateDefault, unless a value was set
        /// before.
        /// </summary>
        private object viewOptions;

        /// <summary>
        /// Called by Draw with the caller's PaintEventArgs unchanged.
        /// </summary>
        protected abstract void DrawGraph(PaintEventArgs e);

        /// <summary>
        /// Supplies the view options returned when none have been set.
        /// </summary>
        protected internal abstract object CreateDefault();

        protected EarStates SelectedEar
        {
            get { return selectedEar; }
            set
            {
                selectedEar = value;
            }
        }

        /// <summary>
        /// Routes straight to the virtual SetValue, so subclass overrides of SetValue decide how
        /// attributes are read.
        /// </summary>
        public void SetAttributes(string[,] attributes)
        {
            this.SetValue(attributes);
        }

        /// <summary>
        /// On the first call for an ear, scans Data for the first action tagged REM_L or REM_R,
        /// clones its measurement data and caches the result as a test-type dictionary. Later calls
        /// read the cache. Returns null when Data is null or no action matches; in those cases the
        /// cache stays null and the scan repeats on the next call. Ears other than Left and Right
        /// also return null.
        /// </summary>
        internal RecordEntries GetMeasurementData(TestType testType, EarStates ear)
        {
            DataType earDataType = ear == EarStates.Left ? DataType.REM_L : DataType.REM_R;

            if (ear == EarStates.Left)
            {
                if (remMeasurementDataCacheLeft == null && this.Data != null)
                {
                    foreach (IAction action in this.Data)
                    {
                        if (action.ActionData.ActionId.DataType == earDataType)
                        {
                            object data = ((ICloneable)action.MeasurementData).Clone();
                            // A cloned PluginMeasurementData contributes its Cloneable member; any
                            // other clone is used as it is.
                            ICloneable clonedData = (data as PluginMeasurementData)?.Cloneable ?? (ICloneable)data;
                            this.remMeasurementDataCacheLeft = OdsTrace.Instance.CastWithErrorLog<Dictionary<TestType, RecordEntries>>(clonedData);
                            // Only the first matching action is cached, and later ones are
                            // ignored.
                            break;
                        }
                    }
                }

                if (remMeasurementDataCacheLeft != null)
                {
                    // The dictionary indexer throws KeyNotFoundException when the cached data has
                    // no entry for testType.
                    return remMeasurementDataCacheLeft[testType];
                }

                return null;
            }
            else if (ear == EarStates.Right)
            {
                // Same lookup as the left branch, using the right cache and REM_R.
                if (remMeasurementDataCacheRight == null && this.Data != null)
                {
                    foreach (IAction action in this.Data)
                    {
                        if (action.ActionData.ActionId.DataType == earDataType)
                        {
                            object data = ((ICloneable)action.MeasurementData).Clone();
                            ICloneable clonedData = (data as PluginMeasurementData)?.Cloneable ?? (ICloneable)data;
                            this.remMeasurementDataCacheRight = OdsTrace.Instance.CastWithErrorLog<Dictionary<TestType, RecordEntries>>(clonedData);
                            break;
                        }
                    }
                }

                if (remMeasurementDataCacheRight != null)
                {
                    return remMeasurementDataCacheRight[testType];
                }

                return null;
            }
            else
            {
                // noEar and any other value return null without touching either cache.
                return null;
            }
        }


        #region IPrintable Members

        /// <summary>
        /// The control prints itself.
        /// </summary>
        public Control PrintView
        {
            get { return this; }
        }

        /// <summary>
        /// The setter compares by reference. Assigning the same instance keeps the caches, while
        /// any other instance clears both, so the next GetMeasurementData call reloads from the new
        /// actions.
        /// </summary>
        public virtual IEnumerable<IAction> Data
        {
            get { return this.data; }
            set
            {
                // The cast to object forces a reference comparison rather than any overloaded
                // equality.
                if ((object)this.data != value)
                {
                    this.data = value;
                    this.remMeasurementDataCacheLeft = null;
                    this.remMeasurementDataCacheRight = null;
                }
            }
        }

        /// <summary>
        /// Runs TargetRules.EstimateUCL, then rebuilds the predictedUCL curve of both ears in the
        /// given audiogram in place. The earStates_ argument is overwritten on each pass of the
        /// loop.
        /// </summary>
        protected void RecalculatePredictedUcl(AudiogramCurveSetPair audiogram, EarStates earStates_, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, FittingDetailsSettings fittingDetails, EarStates measurementEar, ILoudnessScalingDataSetPair loudnessScalingData)
        {
            var targetRulesLogic = new BriteMex.Plugin.Rem.Logic.TargetRules(null);
            targetRulesLogic.EstimateUCL(audiogram, null, null, appliedReugCurves, appliedRecdCurves, fittingDetails, measurementEar, loudnessScalingData);
            foreach (Ear ear in Types.EarValues)
            {
                earStates_ = (ear == Ear.Left) ? EarStates.Left : EarStates.Right;
                audiogram[earStates_][AudiogramCurveType.predictedUCL].ClearCurve();
                // Each curve restarts as two endpoints at level 1100 (125 and 10000). The same
                // level appears in NormalUcl. The estimated points are then applied with SetPoint.
                var baseCurve = new TonePoint[] { new TonePoint(125, 1100, false, false), new TonePoint(10000, 1100, false, false) };
                audiogram[earStates_][AudiogramCurveType.predictedUCL].InitializeCurve(new ToneAudiogramCurve(baseCurve));

                if (ear == Ear.Left)
                {
                    // The left ear takes PredictedUclLeft and the right ear takes
                    // PredictedUclRight, one SetPoint call per estimated point.
                    for (int i = 0; i < targetRulesLogic.PredictedUclLeft.Count; i++)
                    {
                        audiogram[earStates_][AudiogramCurveType.predictedUCL].SetPoint(targetRulesLogic.PredictedUclLeft[i].Frequency, targetRulesLogic.PredictedUclLeft[i].Level);
                    }
                }
                else
                {
                    for (int i = 0; i < targetRulesLogic.PredictedUclRight.Count; i++)
                    {
                        audiogram[earStates_][AudiogramCurveType.predictedUCL].SetPoint(targetRulesLogic.PredictedUclRight[i].Frequency, targetRulesLogic.PredictedUclRight[i].Level);
                    }
                }
            }

        }

        /// <summary>
        /// Prefers the right ear's adapter and falls back to the left when the right holds _0a. For
        /// example, right _0a and left X gives X, and both _0a gives _0a.
        /// </summary>
        public static TCouplerAdapter GetRecdCouplerAdapter(BriteMex.Plugin.Rem.Data.Storage storage)
        {
            return (storage[Ear.Right].Record.CouplerCurveCouplerAdapter != TCouplerAdapter._0a)
                ? storage[Ear.Right].Record.CouplerCurveCouplerAdapter
                : storage[Ear.Left].Record.CouplerCurveCouplerAdapter;
        }

        /// <summary>
        /// Same right-first rule as the coupler adapter, applied to the earpiece.
        /// </summary>
        public static TEarpiece GetRecdEarpiece(BriteMex.Plugin.Rem.Data.Storage storage)
        {
            return (storage[Ear.Right].Record.Earpiece != TEarpiece._0a)
                ? storage[Ear.Right].Record.Earpiece
                : storage[Ear.Left].Record.Earpiece;
        }

        /// <summary>
        /// For the verificationReag, verificationRecd and ScalingProcedure modalities, returns the
        /// input instance unchanged. For every other modality, returns a copy in which curves whose
        /// record entry has another fitting mode are hidden. The copy keeps the caller's array
        /// unmodified.
        /// </summary>
        protected internal static VisibilityOneSide FilteredCurveVisibility(VisibilityOneSide curveVisibility, Types.TestModality testModality, BriteMex.Plugin.Rem.Data.Storage.Record record, Types.FittingMode fittingMode)
        {
            if (testModality != Types.TestModality.verificationReag && testModality != Types.TestModality.verificationRecd && testModality != Types.TestModality.ScalingProcedure)
            {
                VisibilityOneSide retVal = null;
                retVal = new VisibilityOneSide(curveVisibility.Length);
                for (int i = 0; i < curveVisibility.Length; i++)
                {
                    retVal[i] = curveVisibility[i];
                }
                //loop over all record entries (curves of another fitting mode are invisible)
                foreach (BriteMex.Plugin.Rem.Data.Storage.RecordEntry recordEntry in record[BriteMex.Plugin.Rem.Data.StateStore.Helpers.TM2Test(testModality)].Values)
                {
                    if (recordEntry.FittingMode != fittingMode)
                    {
                        retVal[recordEntry.ID] = false;
                    }
                    else
                    {
                        retVal[recordEntry.ID] = curveVisibility[recordEntry.ID];
                    }
                }
                return retVal;
            }
            return curveVisibility;
        }

        /// <summary>
        /// Returns rawBanana unchanged when normal is true or when it has no points. Otherwise it
        /// is converted against the given audiogram pair and a freshly built normal audiogram.
        /// </summary>
        public IToneAudiogramCurve GetSpeechBanana(Boolean normal, EarStates ear, IToneAudiogramCurve rawBanana, IAudiogramCurveSetPair audiogramCurveSetPair)
        {
            if (normal)
            {
                return rawBanana;
            }
            else
            {
                if (rawBanana.Count < 1)
                    return rawBanana;

                return AudiogramUtility.ConvertedBanana(ear, rawBanana, audiogramCurveSetPair, GetNormalAudiogram());
            }
        }

        /// <summary>
        /// Follows the same rule as GetSpeechBanana, applied to the speech letter symbols.
        /// </summary>
        public ISymbolPoints GetSpeechLetters(Boolean normal, EarStates ear, ISymbolPoints rawLetters, IAudiogramCurveSetPair audiogramCurveSetPair)
        {
            if (normal)
            {
                return rawLetters;
            }
            else
            {
                if (rawLetters.Count < 1)
                    return rawLetters;

                return AudiogramUtility.GetConvertedSpeechLetters(ear, rawLetters, audiogramCurveSetPair, GetNormalAudiogram());
            }
        }

        /// <summary>
        /// Builds a new curve set on every call, with NormalHtl as the measured HTL and NormalUcl
        /// as the measured UCL, so callers never share it.
        /// </summary>
        private AudiogramCurveSet GetNormalAudiogram()
        {
            AudiogramCurveSet normAudiogram = new AudiogramCurveSet();
            normAudiogram[AudiogramCurveType.measuredHTL].InitializeCurve(new ToneAudiogramCurve(NormalHtl));

            normAudiogram[AudiogramCurveType.measuredUCL].InitializeCurve(new ToneAudiogramCurve(NormalUcl));
            return normAudiogram;
        }
        #endregion

        #region IGraph Members

        /// <summary>
        /// IGraph entry point; all drawing is done by the subclass's DrawGraph.
        /// </summary>
        public void Draw(PaintEventArgs pe)
        {
            DrawGraph(pe);
        }

        /// <summary>
        /// The getter creates defaults lazily. The setter ignores null, so options can't be reset
        /// to defaults by assigning null.
        /// </summary>
        public object ViewOptions
        {
            get
            {
                if (viewOptions == null)
                {
                    viewOptions = this.CreateDefault();
                }
                return viewOptions;
            }
            set
            {
                if (value == null)
                    return;
                // ICloneable values are stored as a clone instead of the caller's instance; other
                // values are stored by reference.
                object cloned = (value as ICloneable);

                if (cloned != null)
                {
                    viewOptions = ((ICloneable)value).Clone();
                }
                else
                {
                    viewOptions = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads a table whose column 0 holds keys and column 1 holds values, so the array needs at
        /// least two columns. Without an "EarStates" row the ear stays noEar. With several such
        /// rows, the last one wins.
        /// </summary>
        protected virtual void SetValue(string[,] attributes)
        {
            string data = string.Empty;

            this.SelectedEar = EarStates.noEar;

            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                data = attributes[i, 1];
                string key = attributes[i, 0];

                if (key == "EarStates")
                {
                    // The value text is converted to the enum by Utility.GetEnum.
                    SelectedEar = Utility.GetEnum<EarStates>(data);
                }
            }
        }

        /// <summary>
        /// Level 0 at each of the 11 frequencies from 125 to 8000. The array is static, so all
        /// instances share it.
        /// </summary>
        protected static TonePoint[] NormalHtl = new TonePoint[]
        {
            new TonePoint(125, 0, false, false),
            new TonePoint(250, 0, false, false),
            new TonePoint(500, 0, false, false),
            new TonePoint(750, 0, false, false),
            new TonePoint(1000, 0, false, false),
            new TonePoint(1500, 0, false, false),
            new TonePoint(2000, 0, false, false),
            new TonePoint(3000, 0, false, false),
            new TonePoint(4000, 0, false, false),
            new TonePoint(6000, 0, false, false),
            new TonePoint(8000, 0, false, false)
        };

        /// <summary>
        /// Level 1100 at the same 11 frequencies as NormalHtl, also shared by all instances.
        /// </summary>
        protected static TonePoint[] NormalUcl = new TonePoint[]
        {
            new TonePoint(125, 1100, false, false),
            new TonePoint(250, 1100, false, false),
            new TonePoint(500, 1100, false, false),
            new TonePoint(750, 1100, false, false),
            new TonePoint(1000, 1100, false, false),
            new TonePoint(1500, 1100, false, false),
            new TonePoint(2000, 1100, false, false),
            new TonePoint(3000, 1100, false, false),
            new TonePoint(4000, 1100, false, false),
            new TonePoint(6000, 1100, false, false),
            new TonePoint(8000, 1100, false, false)
        };
    }

    /// <summary>
    /// Makes an existing Graph printable by placing it in a fill-docked UserControl and drawing it
    /// on request.
    /// </summary>
    public class GraphWrapper : Control, IPrintable
    {
        private Graph graph;
        private UserControl graphWrapperControl = new UserControl();

        public GraphWrapper(Graph graph)
        {
            this.graph = graph;
            graphWrapperControl.Dock = DockStyle.Fill;
            graphWrapperControl.Controls.Add(this.graph);
        }

        #region IPrintable Members

        /// <summary>
        /// Derives the aspect ratio from the graph's Y span and X range and fits a size to the clip
        /// rectangle with no offsets or border. The graph is then drawn at x 0 and centered
        /// vertically.
        /// </summary>
        public void Draw(PaintEventArgs pe)
        {

            double aspectRatio = CommonUI.Instance.CalcGraphAspectRatio(this.graph.YAxis.Maximum - this.graph.YAxis.Minimum,
                                                  this.graph.XAxis.Minimum, this.graph.XAxis.Maximum);

            Size newSize = CommonUI.Instance.CalcGraphWidthAndHeight(pe.ClipRectangle.Height, pe.ClipRectangle.Width,
                                                                /*vOffset*/0, /*hOffset*/0, /*border*/0, aspectRatio,
                                                                this.graph.Margin, false, false);

            this.graph.Size = newSize;

            // The top edge is half the clip height minus half the graph height, using integer
            // division. For example, a clip height of 600 with a graph height of 400 gives y 100.
            PaintEventArgs tmpE = new PaintEventArgs(pe.Graphics, new Rectangle(0, (pe.ClipRectangle.Height / 2 - this.graph.Height / 2),
                                                                                               this.graph.Size.Width, this.graph.Size.Height));
            this.graph.Draw(tmpE);
        }

        #endregion
    }

    /// <summary>
    /// Prints two graphs stacked vertically. The isHL argument isn't stored by either constructor.
    /// </summary>
    public class DualGraphWrapper : Control, IPrintable
    {
        private Graph graph;
        private Graph graph2;
        private UserControl graphWrapperControl = new UserControl();
        private int spacing;

        /// <summary>
        /// spacing keeps its default of 0 with this overload.
        /// </summary>
        public DualGraphWrapper(Graph graph, Graph graph2, bool isHL)
        {
            this.graph = graph;
            this.graph2 = graph2;
            graphWrapperControl.Dock = DockStyle.Fill;
            graphWrapperControl.Controls.Add(this.graph);
            graphWrapperControl.Controls.Add(this.graph2);
        }

        public DualGraphWrapper(Graph graph, Graph graph2, bool isHL, int spacing)
        {
            this.graph = graph;
            this.graph2 = graph2;
            this.spacing = spacing;
            graphWrapperControl.Dock = DockStyle.Fill;
            graphWrapperControl.Controls.Add(this.graph);
            graphWrapperControl.Controls.Add(this.graph2);
        }


        #region IPrintable Members

        /// <summary>
        /// Each graph is fitted to the whole clip rectangle on its own, using its own aspect ratio,
        /// so the two sizes can differ.
        /// </summary>
        public void Draw(PaintEventArgs pe)
        {
            double aspectRatio = CommonUI.Instance.CalcGraphAspectRatio(this.graph.YAxis.Maximum - this.graph.YAxis.Minimum,
                                                  this.graph.XAxis.Minimum, this.graph.XAxis.Maximum);
            double aspectRatio2 = CommonUI.Instance.CalcGraphAspectRatio(this.graph2.YAxis.Maximum - this.graph2.YAxis.Minimum,
                                                  this.graph2.XAxis.Minimum, this.graph2.XAxis.Maximum);

            Size newSize = CommonUI.Instance.CalcGraphWidthAndHeight(pe.ClipRectangle.Height, pe.ClipRectangle.Width,
                                                                /*vOffset*/0, /*hOffset*/0, /*border*/0, aspectRatio,
                                                                this.graph.Margin, false, false);
            Size newSize2 = CommonUI.Instance.CalcGraphWidthAndHeight(pe.ClipRectangle.Height, pe.ClipRectangle.Width,
                                                                /*vOffset*/0, /*hOffset*/0, /*border*/0, aspectRatio2,
                                                                this.graph2.Margin, false, false);

            this.graph.Size = newSize;
            this.graph2.Size = newSize2;

            Graphics g = pe.Graphics;

            PaintEventArgs tmpE = new PaintEventArgs(g, new Rectangle(5, 0,
                                                                          this.graph.Size.Width, this.graph.Size.Height));
            // The second graph starts 17 units above the bottom of the first, plus spacing. For
            // example, with a first graph height of 300 and spacing 10, the second graph starts at
            // y 293. With spacing 0 the two graphs overlap by 17.
            PaintEventArgs tmpE2 = new PaintEventArgs(g, new Rectangle(5, this.graph.Size.Height - 17 + spacing ,
                                                                          this.graph2.Size.Width, this.graph2.Size.Height));

            this.graph.Draw(tmpE);
            this.graph2.Draw(tmpE2);
            
        }
        #endregion
    }

    /// <summary>
    /// Wrapper like GraphWrapper, for BriteMex.BaseGraph.BaseGraph instances.
    /// </summary>
    public class BaseGraphWrapper : Control, IPrintable
    {
        private BriteMex.BaseGraph.BaseGraph graph;
        private UserControl graphWrapperControl = new UserControl();

        public BaseGraphWrapper(BriteMex.BaseGraph.BaseGraph graph)
        {
            this.graph = graph;
            graphWrapperControl.Dock = DockStyle.Fill;
            graphWrapperControl.Controls.Add(this.graph);
        }

        public void Draw(PaintEventArgs pe)
        {

            double aspectRatio = CommonUI.Instance.CalcGraphAspectRatio(this.graph.YAxis.Maximum - this.graph.YAxis.Minimum,
                                                  this.graph.XAxis.Minimum, this.graph.XAxis.Maximum);

            Size newSize = CommonUI.Instance.CalcGraphWidthAndHeight(pe.ClipRectangle.Height, pe.ClipRectangle.Width,
                                                                /*vOffset*/0, /*hOffset*/0, /*border*/0, aspectRatio,
                                                                this.graph.Margin, false, false);

            // The graph takes the clip rectangle's full width and height, so its proportions
            // follow the page area rather than the computed aspect ratio.
            this.graph.Size = new Size(pe.ClipRectangle.Width, pe.ClipRectangle.Height);

            // Drawn 5 units from the left edge at the top, the same left offset DualGraphWrapper
            // uses.
            PaintEventArgs tmpE = new PaintEventArgs(pe.Graphics, new Rectangle(5, 0,
                                                                          this.graph.Size.Width, this.graph.Size.Height));
            this.graph.Draw(tmpE);
        }
    }
}
