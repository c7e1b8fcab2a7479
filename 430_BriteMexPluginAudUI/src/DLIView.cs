/*
 * Implements a WinForms view for DLI measurements. It shows two DLITable lists (blue for the right
 * ear, red for the left), an audiogram graph, a threshold label, a timer and a comment table.
 * Audiometer-panel spin and store events, table delete events and timer commands turn into
 * audiometer setting changes, delete calls or CommandRequest events; comment edits go out through
 * Command. Data comes in through the ToneAudiograms setter, which rebuilds graph shapes and
 * registers their points in a shared overlap coordinator, and through UpdateViews and the two
 * UpdateControl overloads. DliAudiograms must hold entries for both ears before UpdateViews or a
 * delete handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    public class DLIView : GuiTools.SelectableUserControlNoDlgKeys, IDLIView
    {
        /// <summary>
        /// Points whose Intensity1 equals this value are skipped by AudToShape, so they are neither
        /// drawn nor counted for overlap offsets.
        /// </summary>
        private const int NoResultIntensity = -32767;

        private readonly IDLITestModality _testModality;
        private readonly AudiogramGraph _audiogramGraph;
        private IList<IToneAudiogram> _toneAudiograms;
        /// <summary>
        /// Shared by every shape built in AudToShape and read back in SymbolToneShape.GetOffset. It
        /// is cleared before shapes are rebuilt, otherwise old points would keep counting as
        /// overlaps.
        /// </summary>
        private readonly OverlappingContentsCordinator _overlappingContents;
        /// <summary>
        /// Static so the nested SymbolToneShape can reach it through DLIView.SymbolProvider. Each
        /// constructor call overwrites it, so every DLIView instance draws with the provider passed
        /// last.
        /// </summary>
        private static IToneSymbolProvider _symbolProvider;
        private readonly IAudioDevice _audiometer;
        private EarStates _selectedEar;
        private bool _bsaMode;
        /// <summary>
        /// Set by UpdateSymbolHeight and applied to each shape built afterwards. It stays zero
        /// until UpdateControl(IConfiguration) has run.
        /// </summary>
        private float _toneSymbolHeight;
        /// <summary>
        /// Lets PlaceTables move rightSidePanel only on its first call, while the two tables are
        /// repositioned on every call.
        /// </summary>
        private bool _placeTablesHasBeenCalled;
        protected IAudioDevice Device;

        public IDLIMeasurementSettings DliMeasurementSettings { get; set; }

        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;
        public event CommandEventHandler Command = delegate { };

        /// <summary>
        /// Do not use! This is there only for the Designer!
        /// </summary>
        public DLIView()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Tables are placed before anything else. Panel, timer and table handlers are attached
        /// here and detached again in Dispose, and both tables receive the audiometer so they can
        /// act on it.
        /// </summary>
        public DLIView(IAudioDevice audiometer,
            IConfiguration config,
            IDLIMeasurementSettings dliMeasurementSettings,
            IDLITestModality dliTestModality,
            IToneSymbolProvider symbolProvider)
        {
            InitializeComponent();
            PlaceTables(config);

            DliMeasurementSettings = dliMeasurementSettings;

            _audiometer = audiometer;
            _testModality = dliTestModality;

            _symbolProvider = symbolProvider;

            _testModality.AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFrequency_IncreaseEvent, SpinUpDownId.Frequency, true);
            _testModality.AudiometerPanel.AddSpinUpDownEventListener(SpinUpDownFrequency_DecreaseEvent, SpinUpDownId.Frequency, false);
            _testModality.AudiometerPanel.AddButtonEventListener(ButtonStore_Click, ButtonId.Store, ButtonEventType.Click);

            dliTimer.Command += dliTimer_Command;
            dliTableBlue.SiSiPointDelete += dliTableBlue_DliPointDelete;
            dliTableRed.SiSiPointDelete += dliTableRed_DliPointDelete;
            dliTableBlue.SISICurveDelete += dliTableBlue_DLICurveDelete;
            dliTableRed.SISICurveDelete += dliTableRed_DLICurveDelete;

            dliTableBlue.Audiometer = _audiometer;
            dliTableRed.Audiometer = _audiometer;
            // The edited texts arrive as Value and Value1 and are stored as Right and Left. The
            // result goes out as a "DliCommentsChangeCommand" command; UpdateViews fills the table
            // the other way round.
            infoTable1.TextHasChanged += (sender, args) =>
                                       {
                                           ILeftAndRightString comments = new TwoStrings();
                                           comments.Right = args.Value;
                                           comments.Left = args.Value1;
                                           Command(this, new CommandEventArgs("DliCommentsChangeCommand", comments));
                                       };

            _overlappingContents = new OverlappingContentsCordinator();

            _selectedEar = EarStates.Binaural;

            // Layout is suspended while the graph is created and added, so graphPanel lays out
            // once, at ResumeLayout.
            SuspendLayout();
            _audiogramGraph = new AudiogramGraph();
            _audiogramGraph.Dock = DockStyle.Fill;
            _audiogramGraph.BackColor = graphPanel.BackColor;

            graphPanel.Visible = true;
            graphPanel.Controls.Add(_audiogramGraph);
            _audiogramGraph.Visible = true;

           
            Font graphFont = new Font("Microsoft Sans Serif", 11);
            SetGraphFont(_audiogramGraph, graphFont);
            ResumeLayout();
        }

        /// <summary>
        /// Builds a combined shape for the audiogram at index and tags it with that int, which is
        /// the tag ClearGraph looks for when removing it. It copies the measurement condition with
        /// the current BSA flag. Each valid point is added and registered in the overlap
        /// coordinator. _toneAudiograms must be non-null and index in range.
        /// </summary>
        private SymbolToneShape AudToShape(int index)
        {
            var s = new SymbolToneShape(true, _overlappingContents) { SymbolHeightInYUnit = _toneSymbolHeight };
            s.Tag = index;
            var measCond = new MeasCond(_toneAudiograms[index].MeasCond) { BSAMode = _bsaMode };
            s.MeasCond = measCond;
            foreach (ITonePoint point in _toneAudiograms[index].Curve)
            {
                if (point.Intensity1 != NoResultIntensity)
                {
                    s.Add(point);
                    _overlappingContents.RegisterPoint(s.MeasCond, point.Freq1, point.Intensity1, 0, _symbolProvider.IsOffset(s.MeasCond, point));
                }
            }
            return s;
        }

        protected static void SetGraphFont(BaseGraph.BaseGraph graph, Font font)
        {
            // The chained assignment gives the graph, both axes and both tick-mark sets the same
            // font.
            graph.YAxis.TickMarks.Font = 
                graph.YAxis.Font = 
                    graph.XAxis.TickMarks.Font =
                        graph.XAxis.Font = graph.Font = font;

            // Make a margin for rotated y axis info.
            System.Windows.Forms.Padding margin = graph.Margin;
            margin.Left = 35;
            graph.Margin = margin;
        }

        

        #region Update Stuff
        protected void UpdateShapesComplete()
        {
            _audiogramGraph.PerformExplicitPaint();
        }

        public void ClearAudiogram()
        {
            ClearGraph(_audiogramGraph.Shapes);
            _overlappingContents.ClearRegisteredPoints();
        }

        /// <summary>
        /// Removes only shapes whose Tag is an int, that is, those built by AudToShape; any other
        /// shapes stay. The i-- re-checks the slot that the next shape shifts into. Example: tags
        /// [0, null, 1] removes 0, keeps null, then removes 1, leaving one shape.
        /// </summary>
        protected static void ClearGraph(BaseGraph.ShapeCollection shapes)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes[i].Tag != null && shapes[i].Tag is int)
                {
                    shapes.RemoveAt(i);
                    i--;
                }
            }
        }

        public static IToneSymbolProvider SymbolProvider
        {
            get { return _symbolProvider; }
        }

        public FrequencyRange FrequencyRange
        {
            get { return _audiogramGraph.FrequencyRange; }
            set { _audiogramGraph.FrequencyRange = value; }
        }

        internal virtual void UpdateShape(int index, ToneShape shape)
        {
            // Hands the shape to ToneView.UpdateShape together with the graph's shape collection;
            // subclasses may override how a rebuilt shape is placed.
            ToneView.UpdateShape(shape, _audiogramGraph.Shapes);
        }
        #endregion Update Stuff

        #region Interface to implement
        public IList<IToneAudiogram> ToneAudiograms
        {
            get { return _toneAudiograms; }
            // Stores the list, drops all tagged shapes and overlap registrations, rebuilds one
            // shape per audiogram in list order, then repaints once. A null list just empties the
            // graph. Assigning the current list to itself re-runs all of this, which
            // ToneAudiogramChanged and UpdateSymbolHeight rely on.
            set
            {
                _toneAudiograms = value;

                ClearAudiogram();

                if (_toneAudiograms != null)
                {
                    int count = _toneAudiograms.Count;
                    for (int i = 0; i < count; i++)
                    {
                        UpdateShape(i, AudToShape(i));
                    }
                }

                UpdateShapesComplete();
            }
        }

        /// <summary>
        /// The overlap counts of every curve are registered anew (the changed curve's old points
        /// would still count), so every shape is rebuilt through the setter, which repaints.
        /// </summary>
        public void ToneAudiogramChanged(int index)
        {
            ToneAudiograms = ToneAudiograms;
        }


        /// <summary>
        /// Make the graph visible.
        /// </summary>
        /// <param name="visible"></param>
        public void GraphVisible(bool visible)
        {
            _audiogramGraph.Visible = visible;
        }

        public void OpenGraphContextMenu(GraphContextMenuMode menuMode)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region DliTimer

        void dliTimer_Command(object sender, CommandEventArgs e)
        {
            // The timer's command tag must be a CPCommandDescriptor; any other tag makes the cast
            // throw.
            OnCommandRequest((CPCommandDescriptor)e.Tag);

        }

        #endregion

        private void ButtonStore_Click(object sender, System.EventArgs e)
        {
            // The Store button on the audiometer panel becomes a DLI_STORE command request.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.DLI_STORE));
        }

        void dliTableBlue_DLICurveDelete(object obj, System.EventArgs e)
        {
            // The blue table stands for the right ear and the red table for the left, here and in
            // the point-delete handlers.
            DeleteDLICurve(EarStates.Right);
        }

        void dliTableRed_DLICurveDelete(object obj, System.EventArgs e)
        {
            DeleteDLICurve(EarStates.Left);
        }

        private void dliTableRed_DliPointDelete(object obj, SiSiPointToDeleteEventArgs sisiPointToDelete)
        {
            DeleteDLIPoints(sisiPointToDelete.Indx, EarStates.Left);
        }

        private void dliTableBlue_DliPointDelete(object obj, SiSiPointToDeleteEventArgs sisiPointToDelete)
        {
            DeleteDLIPoints(sisiPointToDelete.Indx, EarStates.Right);
        }
        
        private void DeleteDLIPoints(int indx, EarStates earState)
        {
            DeletePoint(indx, earState);
        }


        private void DeleteDLICurve(EarStates earstates)
        {
            // Validates the comment table's child controls before the curve is deleted, so
            // validation of a pending comment edit runs first.
            infoTable1.ValidateChildren();
            DeleteCurve(earstates);
        }
        #endregion

        private void OnCommandRequest(CPCommandDescriptor descriptor)
        {
            // CommandRequest has no default handler, so it is raised only when it has subscribers;
            // Command starts with an empty delegate and needs no check.
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        private void SpinUpDownFrequency_DecreaseEvent(object sender, EventArgs<bool> e)
        {
            // e.Value chooses the kind of step: true gives LowerFrequency, false gives
            // DecreaseFrequency. The increase handler below mirrors this.
            ChangeMeasurementSetting(e.Value ? MeasurementSettingsChange.LowerFrequency : MeasurementSettingsChange.DecreaseFrequency);
        }

        private void SpinUpDownFrequency_IncreaseEvent(object sender, EventArgs<bool> e)
        {
            ChangeMeasurementSetting(e.Value ? MeasurementSettingsChange.HigherFrequency : MeasurementSettingsChange.IncreaseFrequency);
        }

        private void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            try
            {
                // Any exception from the audiometer is shown in a dialog rather than propagating
                // back into the panel's event source.
                _audiometer.ChangeMeasurementSetting(change);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedEar state.
        /// </summary>
        /// <value>The selected ear state.</value>
        public virtual EarStates SelectedEar
        {
            get { return _selectedEar; }
            set
            {
                if (_selectedEar != value)
                {
                    _selectedEar = value;
                }
            }
        }

        public TSignalOutput CurrentSignalOutput
        {
            get
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        public BinauralMode BinauralMode
        {
            get
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        public string Notes
        {
            get { return string.Empty; }
            set { }
        }

        public string NotesPrefix
        {
            get { return string.Empty; }
            set { }
        }

        #region IView Members
        public void SetPta(PtaInfo ptaInfo)
        {
        }

        public void SetCptAma(int cptAmaLeft, int cptAmaRight)
        {
        }

        public void SetSii(int SiiLeft, int SiiRight)
        {
        }

        private void UpdateThresHoldLabel(IMeasurementSettings meas, IDeltaMeasurementSettings delta)
        {
            // Shows the threshold at the current frequency from normal-condition liminar air
            // curves on the selected ear that use an air output. The stored intensity is divided
            // by 10, so 350 shows "35 dB". If several points match, the last one found sets the
            // text.
            bool found = false; // Should no points be found in the loop, "-" will be set in the label

            if (this.ToneAudiograms != null)
            {
                for (int i = 0; i < this.ToneAudiograms.Count; i++)
                {
                    if ((this.ToneAudiograms[i].MeasCond.ToneMeasurementType == ToneMeasurementType.LiminarAir) &&
                        (this.ToneAudiograms[i].MeasCond.Condition1 == THICondition.Normal) &&
                        (MeasCondHelper.GetSide(this.ToneAudiograms[i].MeasCond.SignalOutput1) == SelectedEar) &&
                        (MeasCondHelper.IsAir(this.ToneAudiograms[i].MeasCond.SignalOutput1))
                       )
                    {
                        for (int ix = 0; ix < this.ToneAudiograms[i].CurvePoints.Count; ix++)
                        {
                            if (this.ToneAudiograms[i].Curve[ix].Freq1 == meas.TonePoint.Freq1)
                            {
                                this.thresholdLabel.Text = Convert.ToString(this.ToneAudiograms[i].Curve[ix].Intensity1 / 10) + " dB";
                                found = true;
                            }
                        }
                    }
                }
            }
            if (!found)
            {
                this.thresholdLabel.Text = "-";
            }
        }

        public void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings delta)
        {
            // Only a frequency or signal-output change refreshes the threshold label, and only a
            // state change updates the timer; other deltas are ignored here.
            if (delta.DLIPoint.Freq1.HasValue || delta.MeasCond.SignalOutput1.HasValue)
            {
                UpdateThresHoldLabel(meas, delta);
            }
            if (delta.State.HasValue)
            {
                this.dliTimer.PlayState(meas.State);
            }
        }

        public void Activate(bool activate)
        {
        }

        public void UpdateViews(IAudioMeasurement audiogram)
        {
            // With no tone audiograms the label is blanked and the graph's tagged shapes are
            // removed, but _toneAudiograms itself is left as it was.
            if (audiogram.Tone.AudiogramList.Count == 0)
            {
                this.thresholdLabel.Text = string.Empty;
                this.ClearAudiogram();
            }
            // DliAudiograms must contain both ears here, or the lookup fails before the tables and
            // comments are filled.
            this.dliTableBlue.UpdateViews(this.DliAudiograms[EarStates.Right]);
            this.dliTableRed.UpdateViews(this.DliAudiograms[EarStates.Left]);

			// Since we're (blue) on the right and (red) on the left the comments should have their left/right sides swapped
			// when sent to the User control, as that is where the data is handled.
            this.infoTable1.LeftText = this.DliAudiograms[EarStates.Right].Comment;
            this.infoTable1.RightText = this.DliAudiograms[EarStates.Left].Comment;
        }

        public void UpdateControl(IConfiguration config)
        {
            // Order matters: the BSA flag is read before UpdateSymbolHeight, whose rebuild of all
            // shapes then applies both the new flag and the new height.
            this.ShowHideOnScreenControls();
            this.PlaceTables(config);
            this._bsaMode = config.PluginConfiguration.Localization.EnableBSA;
            UpdateSymbolHeight();
        }

        protected virtual void UpdateSymbolHeight()
        {
            // RelativeSymbolSize acts as a percentage: 100 keeps SymbolSizeCombined, 50 halves it.
            _toneSymbolHeight = ((float) ToneShape.SymbolSizeCombined * GeneralViewOptions.Instance.RelativeSymbolSize) / 100;
            ToneAudiograms = ToneAudiograms;
        }

        private void ShowHideOnScreenControls()
        {
            // On-screen controls show only if an audiometer exists and is connected and
            // controllable, the view option is on, and it is not in manual entry. Silent mode
            // follows its own option for both sides.
            bool bControlsVisible = (this._audiometer != null) && _audiometer.Connected 
                && _audiometer.DeviceCapabilities.CanBeControlled
                && GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls && !_audiometer.ManualEntry;
            _testModality.AudiometerPanel.ControlsVisible = bControlsVisible;
            _testModality.AudiometerPanel.LeftEnableSilentMode = _testModality.AudiometerPanel.RightEnableSilentMode = GeneralViewOptions.Instance.OnScreenControls.ShowSilenceMode;
        }

        /// <summary>
        /// Converts a score into a rounded percentage of totalCount. Scores above the total are
        /// capped, so 12 of 10 gives "100" and 7 of 10 gives "70". A null score gives "0".
        /// Invariant culture keeps the digits free of local formatting.
        /// </summary>
        public static string SpeechScoreToString(short? score, short totalCount)
        {
            string rString;
            if (score != null)
            {
                if (score > totalCount)
                {
                    score = totalCount;
                }
                rString = Math.Round(((double)score / (double)totalCount) * 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                rString = "0";
            }

            return rString;
        }
        #endregion

        #region IDLIView Members

        /// <summary>
        /// Gets or sets the DLI audiogram objects (map of X*DLI and O*DLI)
        /// </summary>
        /// <value>The DLI audiogram objects.</value>
        public DLIAudiograms DliAudiograms { get; set; }

        /// <summary>
        /// Does nothing unless the audiometer is connected and controllable. Otherwise it asks the
        /// device to delete the chosen ear's point at index, described by that ear's measurement
        /// condition, the device's current tone point and the DLI point. index must lie within that
        /// ear's curve.
        /// </summary>
        private void DeletePoint(int index, EarStates earStates)
        {
            if (!CheckConnection())
            {
                return;
            }

            MeasCond curSisiMeasCond = DliAudiograms[earStates].MeasCond;
            IDLIPoint point = DliAudiograms[earStates].Curve[index];

            IMeasurementSettings measSett;
            _audiometer.GetMeasurementSettings(out measSett);

            MeasurementSettings tmp = new MeasurementSettings(curSisiMeasCond, (TonePoint)measSett.TonePoint, null,
                null, new DLIPoint(point), null);
            _audiometer.DeleteData(tmp);
        }

        /// <summary>
        /// Like DeletePoint, but with no DLI point in the settings, and it calls DeleteCurve to
        /// remove the whole curve for that ear's condition.
        /// </summary>
        private void DeleteCurve(EarStates earStates)
        {
            if (!CheckConnection())
            {
                return;
            }

            MeasCond curSisiMeasCond = DliAudiograms[earStates].MeasCond;

            IMeasurementSettings measSett;
            _audiometer.GetMeasurementSettings(out measSett);

            MeasurementSettings tmp = new MeasurementSettings(curSisiMeasCond, (TonePoint)measSett.TonePoint, null,
                null, null, null);
            _audiometer.DeleteCurve(tmp);
        }

        private bool CheckConnection()
        {
            // Returns true only when the audiometer is both connected and controllable; both
            // delete paths stop on false.
            if (!_audiometer.Connected || (!_audiometer.DeviceCapabilities.CanBeControlled))
            {
                return false;
            }
            return true;
        }

        private void PlaceTables(IConfiguration configuration)
        {
            // With LookPatientInTheEye the red table starts at x 16 and blue follows; otherwise
            // the order is reversed. The gap is 7 pixels scaled by DPI and truncated, so at 144
            // dpi a table ending at 200 puts the next at 210.
            if (configuration.PluginConfiguration.LookPatientInTheEye)
            {
                SetLocation(dliTableRed, new Point(16, 9),"dliTableRed");
                int path = (int)(dliTableRed.Right + 7 * DpiScalingFactorY);
                SetLocation(dliTableBlue, new Point(path, 9),"dliTableBlue");
            }
            else
            {
                SetLocation(dliTableBlue, new Point(16, 9),"dliTableBlue");
                int path = (int)(dliTableBlue.Right + 7 * DpiScalingFactorY);
                SetLocation(dliTableRed, new Point(path, 9),"dliTableRed");
            }

            if (!_placeTablesHasBeenCalled)
            {
                // The panel goes 7 unscaled pixels right of whichever table was placed second.
                var x = (configuration.PluginConfiguration.LookPatientInTheEye
                                    ? dliTableBlue.Right
                                        : dliTableRed.Right) + 7;
                SetLocation(rightSidePanel, new Point(x, rightSidePanel.Location.Y),"rightSidePanel");
                _placeTablesHasBeenCalled = true;
            }
        }

        private float? _dpiScalingFactorY = null;
        /// <summary>
        /// Computed once from the control's vertical DPI relative to 96, so 120 dpi gives 1.25. The
        /// cached value is kept for the control's lifetime.
        /// </summary>
        private float DpiScalingFactorY
        {
            get
            {
                if (_dpiScalingFactorY == null)
                {
                    using (Graphics ggg = this.CreateGraphics())
                    {
                        _dpiScalingFactorY = ggg.DpiY / 96f;
                        ggg.Dispose();
                    }
                }
                return (float)_dpiScalingFactorY;
            }
        }

        private static void SetLocation(Control control, Point p, string debugString = "No debug string")
        {
            control.Location = p;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers the constructor attached. The null check on _testModality
            // covers views built by the designer constructor, which never sets it.
            if (disposing)
            {
                if (_testModality != null)
                {
                    _testModality.AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFrequency_IncreaseEvent, SpinUpDownId.Frequency, true);
                    _testModality.AudiometerPanel.RemoveSpinUpDownEventListener(SpinUpDownFrequency_DecreaseEvent, SpinUpDownId.Frequency, false);
                    _testModality.AudiometerPanel.RemoveButtonEventListener(ButtonStore_Click, ButtonId.Store, ButtonEventType.Click);
                }
                dliTimer.Command -= dliTimer_Command;
                dliTableBlue.SiSiPointDelete -= dliTableBlue_DliPointDelete;
                dliTableRed.SiSiPointDelete -= dliTableRed_DliPointDelete;
                dliTableBlue.SISICurveDelete -= dliTableBlue_DLICurveDelete;
                dliTableRed.SISICurveDelete -= dliTableRed_DLICurveDelete;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel graphPanel;
        private System.Windows.Forms.GroupBox groupBoxThreshold;
        private System.Windows.Forms.Label thresholdLabel;
        private DLITable dliTableRed;
        private DLITable dliTableBlue;
        private System.Windows.Forms.Panel rightSidePanel;
        private DLITimer dliTimer;
        private InfoTable infoTable1;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DLIView));
            this.graphPanel = new System.Windows.Forms.Panel();
            this.groupBoxThreshold = new System.Windows.Forms.GroupBox();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.rightSidePanel = new System.Windows.Forms.Panel();
            this.infoTable1 = new InfoTable();
            this.dliTableBlue = new DLITable("dli.blue");
            this.dliTableRed = new DLITable("dli.red");
            this.dliTimer = new DLITimer();
            this.groupBoxThreshold.SuspendLayout();
            this.rightSidePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // graphPanel
            // 
            this.graphPanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.graphPanel, "graphPanel");
            this.graphPanel.Name = "graphPanel";
            // 
            // groupBoxThreshold
            // 
            resources.ApplyResources(this.groupBoxThreshold, "groupBoxThreshold");
            this.groupBoxThreshold.Controls.Add(this.thresholdLabel);
            this.groupBoxThreshold.Name = "groupBoxThreshold";
            this.groupBoxThreshold.TabStop = false;
            // 
            // thresholdLabel
            // 
            resources.ApplyResources(this.thresholdLabel, "thresholdLabel");
            this.thresholdLabel.Name = "thresholdLabel";
            // 
            // rightSidePanel
            // 
            this.rightSidePanel.Controls.Add(this.dliTimer);
            this.rightSidePanel.Controls.Add(this.graphPanel);
            this.rightSidePanel.Controls.Add(this.groupBoxThreshold);
            resources.ApplyResources(this.rightSidePanel, "rightSidePanel");
            this.rightSidePanel.Name = "rightSidePanel";
            // 
            // infoTable1
            // 
            resources.ApplyResources(this.infoTable1, "infoTable1");
            this.infoTable1.Name = "infoTable1";
            this.infoTable1.Priority = 0;
            this.infoTable1.Type = BoxType.Info;
            // 
            // dliTimer
            // 
            resources.ApplyResources(this.dliTimer, "dliTimer");
            this.dliTimer.Name = "dliTimer";
            // 
            // dliTableBlue
            // 
            this.dliTableBlue.Audiometer = null;
            resources.ApplyResources(this.dliTableBlue, "dliTableBlue");
            this.dliTableBlue.Name = "dliTableBlue";
            this.dliTableBlue.Position = TablePosition.Left;
            // 
            // dliTableRed
            // 
            this.dliTableRed.Audiometer = null;
            resources.ApplyResources(this.dliTableRed, "dliTableRed");
            this.dliTableRed.Name = "dliTableRed";
            this.dliTableRed.Position = TablePosition.Right;
            // 
            // DLIView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.infoTable1);
            this.Controls.Add(this.rightSidePanel);
            this.Controls.Add(this.dliTableBlue);
            this.Controls.Add(this.dliTableRed);
            this.Name = "DLIView";
            this.groupBoxThreshold.ResumeLayout(false);
            this.rightSidePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Shape whose images, hashes and pens all come from the view's static symbol provider; its
        /// symbols are always drawn, and each symbol's offset depends on how crowded its position
        /// is.
        /// </summary>
        internal sealed class SymbolToneShape : ToneShape
        {
            private readonly OverlappingContentsCordinator _overlappingContents;

            internal SymbolToneShape(bool combined, OverlappingContentsCordinator overlappingContents)
            {
                _overlappingContents = overlappingContents;
                Combined = combined;
            }

            protected override Image GetImage(IMeasCond measCond, ITonePoint tonePoint)
            {
                return DLIView.SymbolProvider.GetImage(measCond, tonePoint);
            }

            protected override int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint)
            {
                return DLIView.SymbolProvider.GetSymbolHash(measCond, tonePoint);
            }

            protected override Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
            {
                return DLIView.SymbolProvider.GetPen(measCond, tonePoint);
            }

            protected override bool SymbolVisibile
            {
                get { return true; }
            }

            protected override SizeF GetOffset(IMeasCond measCond, EarStates dispSide, ITonePoint tonePoint, short audidx, SizeF imageSize)
            {
                int otherCount, sameCount;
                // Counts other and same symbols at this side, frequency and intensity. Any other
                // symbol wins, and more than one of the same kind means the point shares its spot,
                // since one of them is itself.
                _overlappingContents.GetContents(dispSide, tonePoint.Freq1, tonePoint.Intensity1, audidx, out otherCount, out sameCount);
                SpaceStatus status = SpaceStatus.Free;
                if (otherCount > 0)
                {
                    status = SpaceStatus.OccupiedByOther;
                }
                else if (sameCount > 1)
                {
                    status = SpaceStatus.OccupiedBySame;
                }
                SizeF factor = DLIView.SymbolProvider.GetOffsetFactor(measCond, tonePoint, status);
                // The provider's factor scales the image size, so a 12×12 image with factor (0.5,
                // 0) is shifted 6 units horizontally.
                return new SizeF(imageSize.Width * factor.Width, imageSize.Height * factor.Height);
            }
        }
    }
}
