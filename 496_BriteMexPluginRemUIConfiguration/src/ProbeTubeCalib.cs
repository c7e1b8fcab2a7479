/*
 * Runs a probe tube calibration through an ITubeCalibration service and plots the live left and
 * right calibration spectra against a filled normative polygon. The constructor stores the
 * service, storage and configuration and subscribes to DataReady, and the graphs are built on the
 * first paint by Init. DataReady events are handed to the UI thread with a flag, so at most one
 * update is pending at a time; each update copies bins 8 to 160 of each ear's calibration data
 * into a curve and shows its VU level. ShowTubeCalib either shows the dialog modally or starts a
 * calibration while hidden and pumps messages until TubeCalibrationComplete clears the running
 * flag. Dispose stops the calibration and unsubscribes from the service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using BriteMex.BaseGraph;

using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Utility;
using BriteMex.MeasureControl;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Rem.UI.ConfigurationCalibration
{
    /// <summary>
    /// Dialog for the probe tube calibration.
    /// </summary>
    public class ProbeTubeCalib : MeasureForm
    {
        #region [Event Handling]
        ///<summary>
        /// Required designer variable.
        ///</summary>
        private Label referenceLevelLeftLabel;
        private Label referenceLevelRightLabel;
        private Label label5;
        private Panel panel1;
        private Panel panel2;
        private Label label7;
        private Button buttonClose;
        private Button buttonStart;
        private Button buttonHelp;
        private CheckBox checkBox1;
        private System.ComponentModel.Container components;
        
        private BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration iTubeCalib;
        private BriteMex.BaseGraph.PolyLineShape liveFftRightCurve;
        private BriteMex.BaseGraph.PolyLineShape liveFftLeftCurve;
        private Label calibStatusLabel;
        private BriteMex.Plugin.Rem.Data.Storage storage;
        private bool auricalHitAvailable;
        private bool autoCalib;
        private CheckBox checkBoxUseAuricalHIT;
        private PictureBox sideBarRight;
        private PictureBox sideBarLeft;

        /// <summary>
        /// AutoCalibration starts right away an ends after usage.
        /// </summary>
        public bool AutoCalib
        {
            // Read by ShowTubeCalib to start the calibration at once, and by
            // TubeCalibrationComplete to close the form after a success; it is reset to false at
            // that point.
            get { return this.autoCalib; }
            set { this.autoCalib = value; }
        }
        private Data.Configuration.TubeNormativeArea tubeNormativeArea;
        private BaseGraph.BaseGraph referenceLevelRightGraph;
        private BaseGraph.BaseGraph referenceLevelLeftGraph;
        private Data.Configuration.Configuration configuration;

        /// <summary>
        /// The two fixed panel positions that UpdatePanelLocation swaps between for the left and
        /// right graphs.
        /// </summary>
        private readonly Point westLocation = new Point(14, 60);
        private readonly Point eastLocation = new Point(262, 60);
        #endregion

        #region [ctor]
        private IFftCurve curve = new FftCurve();

        public ProbeTubeCalib(Shared.Vsm.Logic.ServiceInterface.ITubeCalibration iTubeCalib,
                              Data.Storage storage,
                              Data.Configuration.Configuration configuration,
                              Data.Configuration.TubeNormativeArea tubeNormativeArea,
                              bool auricalHitAvailable)
        {
            // Runs first so that the labels, check boxes and panels used below exist.
            InitializeComponent();

            // The check comes before any field is set or event is hooked, so a rejected service
            // leaves nothing subscribed.
            if (iTubeCalib == null)
            {
                throw new System.ApplicationException("Tube Calibration interface is null. Tube Calibration Dialog is now closing.");
            }

            this.iTubeCalib = iTubeCalib;
            this.storage = storage;
            this.configuration = configuration;
            this.tubeNormativeArea = tubeNormativeArea;
            this.auricalHitAvailable = auricalHitAvailable;
            // The Aurical HIT option is offered only when the caller says the device is available;
            // ShowTubeCalib may also hide it in IMC mode.
            this.checkBoxUseAuricalHIT.Visible = auricalHitAvailable;
            this.iTubeCalib.DataReady += iTubeCalib_DataReady;

            // Both reference labels start at "0" until the first DataReady with a valid ear
            // replaces them.
            this.referenceLevelLeftLabel.Text = String.Format(ResourceStrings.ReferenceLevel, "0");
            this.referenceLevelRightLabel.Text = String.Format(ResourceStrings.ReferenceLevel, "0");
            // The graphs are built on the first paint, not here; ProbeTubeCalib_Paint unhooks
            // itself so that this happens once.
            this.Paint += ProbeTubeCalib_Paint;
            // Destroying the window handle disposes the whole form, which also stops any running
            // calibration.
            HandleDestroyed += ProbeTubeCalib_HandleDestroyed;
            HelpRequested += this.ProbeTube_HelpRequested;

            Bitmap myIcon = new Bitmap(this.GetType(), "res.smap_calibrate_24x24.png");
            Icon = Icon.FromHandle(myIcon.GetHicon());
        }

        private void ProbeTube_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        /// <summary>
        /// Can be reached from the handle being destroyed, from a successful auto calibration, or
        /// from normal form disposal. In each case it stops the service's calibration, unhooks
        /// DataReady and disposes both graphs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteVerbose("ProbeTubeCalib: Dispose");
            OdsTrace.Instance.WriteVerbose(String.Format("StackTrace: {0}", Environment.StackTrace));

            try
            {
                // Any exception from stopping is swallowed so that the cleanup in the finally
                // block and the base disposal still run.
                iTubeCalib.StopCalibration();
            }
            catch
            {
                // Funktion nicht abbrechen
            }
            finally
            {
                if (iTubeCalib != null)
                {
                    // Unhooking stops later service events from reaching a disposed form.
                    iTubeCalib.DataReady -= iTubeCalib_DataReady;
                }
                if (referenceLevelLeftGraph != null)
                {
                    referenceLevelLeftGraph.Dispose();
                }
                if (referenceLevelRightGraph != null)
                {
                    referenceLevelRightGraph.Dispose();
                }
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProbeTubeCalib));
            this.buttonClose = new System.Windows.Forms.Button();
            this.referenceLevelLeftLabel = new System.Windows.Forms.Label();
            this.referenceLevelRightLabel = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.sideBarLeft = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.sideBarRight = new System.Windows.Forms.PictureBox();
            this.calibStatusLabel = new System.Windows.Forms.Label();
            this.checkBoxUseAuricalHIT = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarLeft)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarRight)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // referenceLevelLeftLabel
            // 
            resources.ApplyResources(this.referenceLevelLeftLabel, "referenceLevelLeftLabel");
            this.referenceLevelLeftLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.referenceLevelLeftLabel.Name = "referenceLevelLeftLabel";
            // 
            // referenceLevelRightLabel
            // 
            resources.ApplyResources(this.referenceLevelRightLabel, "referenceLevelRightLabel");
            this.referenceLevelRightLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.referenceLevelRightLabel.Name = "referenceLevelRightLabel";
            // 
            // buttonStart
            // 
            resources.ApplyResources(this.buttonStart, "buttonStart");
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            // 
            // label5
            // 
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label7
            // 
            this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.sideBarLeft);
            this.panel1.Controls.Add(this.referenceLevelLeftLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // sideBarLeft
            // 
            resources.ApplyResources(this.sideBarLeft, "sideBarLeft");
            this.sideBarLeft.BackColor = System.Drawing.Color.Blue;
            this.sideBarLeft.Name = "sideBarLeft";
            this.sideBarLeft.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.sideBarRight);
            this.panel2.Controls.Add(this.referenceLevelRightLabel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // sideBarRight
            // 
            resources.ApplyResources(this.sideBarRight, "sideBarRight");
            this.sideBarRight.BackColor = System.Drawing.Color.Red;
            this.sideBarRight.Name = "sideBarRight";
            this.sideBarRight.TabStop = false;
            // 
            // calibStatusLabel
            // 
            this.calibStatusLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.calibStatusLabel, "calibStatusLabel");
            this.calibStatusLabel.Name = "calibStatusLabel";
            // 
            // checkBoxUseAuricalHIT
            // 
            resources.ApplyResources(this.checkBoxUseAuricalHIT, "checkBoxUseAuricalHIT");
            this.checkBoxUseAuricalHIT.Name = "checkBoxUseAuricalHIT";
            // 
            // ProbeTubeCalib
            // 
            this.AcceptButton = this.buttonStart;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.checkBoxUseAuricalHIT);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.calibStatusLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProbeTubeCalib";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ProbeTubeCalib_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarLeft)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideBarRight)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        public Data.Configuration.Configuration Configuration
        {
            get
            {
                return this.configuration;
            }
        }
        
        /// <summary>
        /// Adds the normative area as a filled polygon, and then the live curve, to one graph. Each
        /// normative point becomes (Frequency, Level), so the polygon has as many vertices as the
        /// area has entries. The fill color comes from the read-only GUI color table. The polygon
        /// is added before the curve, and the axes are fixed: a logarithmic X axis from 125 to
        /// 10000 and a Y axis from -275 to 65.
        /// </summary>
        private void initBaseGraph(BaseGraph.BaseGraph graph, BaseGraph.PolyLineShape pls) 
        {
            var fpg = new BaseGraph.FillPolygonShape();
            fpg.Tag = "Probe Tube Calibration Shape";

            for (int i = 0; i < this.tubeNormativeArea.Count; i++)
            {
                PointF p =
                    new PointF(this.tubeNormativeArea[i].Frequency, this.tubeNormativeArea[i].Level);
                fpg.Points.Add(p);
            }
            fpg.Brush = new SolidBrush(this.configuration.ReadOnly.GuiColors[Data.Configuration.Element.POLYGON_TUBECALIBRATIONFRAME].TheColor);
            graph.Shapes.Add(fpg);
            graph.Shapes.Add(pls);

            graph.XAxis.Maximum = 10000;
            graph.XAxis.Minimum = 125;
            graph.XAxis.Logarithmic = true;
            graph.YAxis.Maximum = 65;
            graph.YAxis.Minimum = -275;
            graph.YAxis.Font = new Font("Microsoft Sans Serif", (float)8.25, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
        }

        #region [Events]
        private void buttonStart_Click(object sender, System.EventArgs e)
        {
            // A calibration starts only if the Aurical HIT box is checked or the speaker (room)
            // calibration is done; otherwise only a warning is shown and nothing starts.
            if (!checkBoxUseAuricalHIT.Checked && !configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated)
            {
                var strCaption = ResourceStrings.strNoRoomCalibration;
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(strCaption, this, MessageBoxButtons.OK);
            }
            else
				StartCalib();
        }

        /// <summary>
        /// Result of the last BeginInvoke for DataReady, kept so it can be ended on a later event
        /// once it has completed.
        /// </summary>
        private IAsyncResult aSyncData;

        // can only be performed sequential
        private int syncData;

        /// <summary>
        /// May be called on a service thread. It first ends the previous completed invoke, then
        /// uses syncData as a gate: 0 means free, 1 means an update is queued or running. If the
        /// gate is already 1, the event is dropped rather than queued.
        /// </summary>
        private void iTubeCalib_DataReady(object sender, DataReadyEventArgs e)
        {
            if (aSyncData != null && aSyncData.IsCompleted)
            {
                EndInvoke(aSyncData);
                aSyncData = null;
            }

            // Only the caller that moves syncData from 0 to 1 schedules an update; DataReady sets
            // it back to 0 in its finally block.
            if (Interlocked.CompareExchange(ref syncData, 1, 0) == 0)
            {
                if (IsHandleCreated)
                {
                    aSyncData = BeginInvoke((SimpleMethod)DataReady);
                }
                else
                {
                    // Without a window handle, BeginInvoke cannot be used, so the update runs on
                    // the calling thread.
                    this.DataReady();
                }
            }
        }

        /// <summary>
        /// Set by ShowTubeCalib's hidden path to keep its wait loop going, and cleared by
        /// TubeCalibrationComplete.
        /// </summary>
        private bool tubeCalibRunning = false;
 
        /// <summary>
        /// Redraws each ear's curve from the stored calibration data and updates its reference
        /// level label. The same 153-point array is refilled for the right side after the left
        /// curve has taken its points. Any exception is shown as a warning, and syncData is always
        /// reset so later events can schedule again.
        /// </summary>
        private void DataReady()
        {
            try
            {
                // 161 - 8 = 153 slots, one for each FFT bin from index 8 to index 160; index i
                // lands in slot i - 8, so bin 8 goes to slot 0 and bin 160 to slot 152.
                PointF[] points = new PointF[161 - 8];
                int val = 0;

                // The code treats a probeStatus of Left as the side that is not calibrating: that
                // curve is cleared and the label shows "--". StartCalib names that side as the
                // missing one.
                if (probeStatus != ProbeStatus.Left)
                {
                    if (liveFftLeftCurve != null)
                    {
                        liveFftLeftCurve.Points.Clear();

                        for (int i = 8; i < 161; ++i)
                        {
                            points[i - 8] =
                                new PointF(this.curve[i].Frequency, this.storage[Ear.Left].Calibration.cB[i]);
                        }

                        liveFftLeftCurve.Points.AddRange(points);

                        // The level is shown only when the VU data marks the left ear, or both
                        // ears, as valid; otherwise the label keeps its previous text.
                        if (storage.VUData.ValidEars == EarStates.Left
                            || storage.VUData.ValidEars == EarStates.Binaural)
                        {
                            val = storage.VUData.VuLeft;
                            // Integer division drops the last digit; a VuLeft of 653, for example,
                            // is shown as 65.
                            val /= 10;
                            referenceLevelLeftLabel.Text = String.Format(ResourceStrings.ReferenceLevel, val.ToString());
                            OdsTrace.Instance.WriteVerbose("reference Level Left " + val.ToString());
                        }
                    }
                }
                else
                {
                    if (liveFftLeftCurve != null)
                    {
                        liveFftLeftCurve.Points.Clear();
                    }
                    referenceLevelLeftLabel.Text = String.Format(ResourceStrings.ReferenceLevel, "--");
                }

                if (probeStatus != ProbeStatus.Right)
                {
                    if (liveFftRightCurve != null)
                    {
                        liveFftRightCurve.Points.Clear();

                        for (int i = 8; i < 161; ++i)
                        {
                            points[i - 8] =
                                new PointF(this.curve[i].Frequency, this.storage[Ear.Right].Calibration.cB[i]);
                        }

                        liveFftRightCurve.Points.AddRange(points);

                        if (storage.VUData.ValidEars == EarStates.Right
                            || storage.VUData.ValidEars == EarStates.Binaural)
                        {
                            // The same tenth-scaling as on the left; a VuRight of 707 is shown as
                            // 70.
                            val = 0;
                            val = storage.VUData.VuRight;
                            val /= 10;
                            referenceLevelRightLabel.Text = String.Format(ResourceStrings.ReferenceLevel, val.ToString());
                            OdsTrace.Instance.WriteVerbose("reference Level Right " + val.ToString());
                        }
                    }
                }
                else
                {
                    if (liveFftRightCurve != null)
                    {
                        liveFftRightCurve.Points.Clear();
                    }
                    referenceLevelRightLabel.Text = String.Format(ResourceStrings.ReferenceLevel, "--");
                }

            }
            catch (Exception exc)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(exc.Message, this, MessageBoxButtons.OK);
            }
            finally
            {
                syncData = 0;
            }
        }

        /// <summary>
        /// In the Switched view, panel1 (the left graph with the blue bar) moves to the east slot
        /// and panel2 moves to the west slot; any other view keeps left on the west and right on
        /// the east.
        /// </summary>
        private void UpdatePanelLocation(Types.DualGraphView dualGraphView)
        {
            if (dualGraphView == Types.DualGraphView.Switched)
            {
                this.panel1.Location = this.eastLocation;
                this.panel2.Location = this.westLocation;
            }
            else
            {
                this.panel1.Location = this.westLocation;
                this.panel2.Location = this.eastLocation;
            }
        }

        #region [Public methods]
        /// <summary>
        /// Main entry point. It places the panels, loads the two check boxes from the ref
        /// arguments, and then either runs a hidden calibration or shows the dialog modally. On
        /// exit it always writes the current check box states back into the ref arguments,
        /// including when nothing ran because the room calibration is missing.
        /// </summary>
        public void ShowTubeCalib(IWin32Window owner, ref bool tubeCalibrationPrompt, ref bool useAuricalHit, bool visible, Types.DualGraphView dualGraphView, bool imcMode)
        {
            this.UpdatePanelLocation(dualGraphView);

            this.checkBox1.Checked = tubeCalibrationPrompt;
            this.checkBoxUseAuricalHIT.Checked = useAuricalHit;

            if (imcMode)
            {
                // IMC mode hides both the prompt box and the Aurical HIT box, whatever was set in
                // the constructor.
                this.checkBoxUseAuricalHIT.Visible = this.checkBox1.Visible = false;
            }

            bool roomCalibrationMissing = false;

            // The room calibration check is made here only for hidden or automatic runs; in an
            // interactive session buttonStart_Click makes the same check.
            if (visible == false || autoCalib)
            {
                if (useAuricalHit == false && configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated == false)
                {
                    BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler.ShowWarningDialog(ErrorCode.ErRemPmmPlotWindowsNotInitialized,
                                                     Guid.Empty,
                                                     ResourceStrings.strNoRoomCalibration,
                                                     owner); 

                    roomCalibrationMissing = true;
                }
            }

            // A missing room calibration skips the whole run, including a modal show, and goes
            // straight to writing back the ref arguments.
            if (!roomCalibrationMissing)
            {
                if (autoCalib)
                {
                    StartCalib();
                }

                if (visible == false)
                {
                    this.tubeCalibRunning = true;

                    int timestep = 10;
                    // 30000 / 10 gives 3000 passes of at least 10 ms each, so the wait lasts about
                    // 30 seconds plus the time spent in DoEvents unless TubeCalibrationComplete
                    // ends it first.
                    int countDown = 30000 / timestep;

                    while (this.tubeCalibRunning
                        && countDown-- > 0)
                    {
                        Thread.Sleep(timestep);
                        // Pumping messages here lets the service's completion and DataReady
                        // updates reach this form while the caller stays blocked in this method.
                        Application.DoEvents();
                    }
                }
                else
                {
                    // A form that is already visible is not shown again.
                    if (Visible == false)
                        ShowDialog(owner);
                }
            }

            tubeCalibrationPrompt = this.checkBox1.Checked;
            useAuricalHit = this.checkBoxUseAuricalHIT.Checked;
        }

        // for post processing after calibration
        public void TubeCalibrationComplete(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult Result)
        {
            // Start is enabled again first; only the NotConnected result below disables it again.
            this.buttonStart.Enabled = true;                       

            try
            {
                iTubeCalib.StopCalibration();                
            }
            catch (Exception exc)
            {                
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(exc.Message, this, MessageBoxButtons.OK);
            }
            finally
            {
                // Runs whether or not stopping failed. It hands the result to the service,
                // releases the hidden wait loop in ShowTubeCalib, and sets the status label from
                // the result.
                iTubeCalib.TubeCalibrationResult = Result;
                this.tubeCalibRunning = false;
                switch (Result)
                {
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.NotConnected:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeCalibDisconnected;
                        // When the device is not connected, Start stays disabled because a retry
                        // cannot succeed.
                        this.buttonStart.Enabled = false;
                        // Update forces the label to repaint now, so the new text is visible even
                        // while the UI thread stays busy.
                        this.calibStatusLabel.Update();
                        break;

                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.Success:
                        this.calibStatusLabel.ForeColor = Color.Black;
                        this.calibStatusLabel.Text = ResourceStrings.strCalibSuccess;
                        this.calibStatusLabel.Update();
                        if (this.autoCalib == true)
                        {
                            // On an automatic run, the success text stays on screen for two
                            // seconds before the form disposes itself, which blocks the UI thread
                            // for that time.
                            System.Threading.Thread.Sleep(2000);
                            this.autoCalib = false;
                            this.Dispose();
                        }
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.SoundLevelTooHigh:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeCalibSoundLevelTooHigh;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.SoundLevelTooLow:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeCalibSoundLevelTooLow;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.SoundLevelUnstable:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeCalibSoundLevelUnstable;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.TubeCalibrationUnsuccessful:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeCalibUnsuccessful;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.TubeGainTooLowLeft:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeGainOutsideLimitLeftProbe;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.TubeGainOutsideLimitRight:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeGainOutsideLimitRightProbe;
                        this.calibStatusLabel.Update();
                        break;
                    case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.TubeCalibrationResult.TubeGainTooLowLeftAndRight:
                        this.calibStatusLabel.ForeColor = Color.Red;
                        this.calibStatusLabel.Text = ResourceStrings.strTubeGainOutsideLimitBothProbes;
                        this.calibStatusLabel.Update();
                        break;
                    // Results not listed here leave the label's previous text and color unchanged.
                    default:
                        break;
                }
                // The label text is stored as the service's error description for every result,
                // including Success.
                iTubeCalib.LastErrorDescription = this.calibStatusLabel.Text;
            }
        }
        #endregion

        /// <summary>
        /// The button's Cancel dialog result closes the form; this handler only stops the service
        /// and shows any error from doing so.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            try
            {
                iTubeCalib.StopCalibration();
            }
            catch (Exception exc)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(exc.Message, this, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Starts a binaural calibration and sets the status label from the probe status it
        /// returns. Start is disabled on either path so that a second run cannot begin before
        /// TubeCalibrationComplete re-enables it.
        /// </summary>
        private void StartCalib()
        {
            try
            {
                // The feature is recorded as "AuricalHIT" or "FreeFit" from the check box, even
                // when the HIT device is not available.
                Diagnostics.TrackingAnalyst.Instance.TrackFeature(String.Format("PmmProbeTubeCalibrationDevice.{0}", checkBoxUseAuricalHIT.Checked ? "AuricalHIT" : "FreeFit"));

                // Aurical HIT is requested only when it is both available and checked.
                probeStatus = iTubeCalib.StartCalibration(EarStates.Binaural, auricalHitAvailable && checkBoxUseAuricalHIT.Checked);

                // Both and None are shown as a normal calibration; only a single-side status gives
                // the orange partial message.
                if (probeStatus == ProbeStatus.Both || probeStatus == ProbeStatus.None)
                {
                    calibStatusLabel.ForeColor = Color.Black;
                    calibStatusLabel.Text = ResourceStrings.strCalibrating;
                    this.buttonStart.Enabled = false;
                }
                else
                {
                    calibStatusLabel.ForeColor = Color.Orange;
                    var strCalibratingOneInvalidCaption = ResourceStrings.strCalibratingOneInvalid;
                    // The status names the missing side and the text names the other side; with
                    // Left, for example, the format gets Right as {0} and Left as {1}.
                    var strMissingCaption = probeStatus == ProbeStatus.Left ? ResourceStrings.strLeft : ResourceStrings.strRight;
                    var strCalibratingCaption = probeStatus == ProbeStatus.Left ? ResourceStrings.strRight : ResourceStrings.strLeft;
                    calibStatusLabel.Text = String.Format(strCalibratingOneInvalidCaption, strCalibratingCaption, strMissingCaption);
                    this.buttonStart.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                // On failure Start is enabled again so the user can retry, and the label turns
                // red.
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(exc.Message, this, MessageBoxButtons.OK);
                buttonStart.Enabled = true;
                calibStatusLabel.ForeColor = Color.Red;
                calibStatusLabel.Text = ResourceStrings.strCalibFailed;
                calibStatusLabel.Update();
            }
        }
        #endregion
        
        private void ProbeTubeCalib_Load(object sender, EventArgs e)
        {
            this.Init();
        }

        private void ProbeTubeCalib_Paint(object sender, PaintEventArgs e)
        {
            // The handler unhooks itself before building the graphs, so later repaints do not
            // create them again.
            this.Paint -= ProbeTubeCalib_Paint;
            this.Init();
        }

        /// <summary>
        /// Creates the two live curves and two graphs, docks each graph into its panel, and gives
        /// the curves blue and red pens to match the colored side bars of panel1 and panel2.
        /// initBaseGraph then adds the normative polygon and the curve. DataReady skips drawing
        /// while the curves are still null.
        /// </summary>
        private void Init()
        {
            this.liveFftRightCurve = new PolyLineShape();
            this.liveFftRightCurve.Tag = "Live Fft Right Curve";

            this.liveFftLeftCurve = new PolyLineShape();
            this.liveFftLeftCurve.Tag = "Live Fft Left Curve";

            this.referenceLevelLeftGraph = new BaseGraph.BaseGraph();
            this.referenceLevelLeftGraph.Parent = panel1;
            this.referenceLevelLeftGraph.Dock = DockStyle.Fill;
            this.referenceLevelLeftGraph.Margin = new Padding(8, 26, 0, 0);
            this.referenceLevelLeftGraph.Show();

            this.referenceLevelRightGraph = new BaseGraph.BaseGraph();
            this.referenceLevelRightGraph.Parent = panel2;
            this.referenceLevelRightGraph.Dock = DockStyle.Fill;
            this.referenceLevelRightGraph.Margin = new Padding(8, 26, 0, 0);
            this.referenceLevelRightGraph.Show();

            this.liveFftLeftCurve.Pen = new Pen(Color.Blue);
            this.initBaseGraph(this.referenceLevelLeftGraph, this.liveFftLeftCurve);
            
            this.liveFftRightCurve.Pen = new Pen(Color.Red);
            this.initBaseGraph(this.referenceLevelRightGraph, this.liveFftRightCurve);
        }

        /// <summary>
        /// A null event argument tells HelpLogger that the request came from the button and not
        /// from F1.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp(null);
        }

        private void ProbeTubeCalib_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp(hlpevent);
        }

        private void ShowHelp(HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent);
        }

        private string helpNamespace;
        [System.ComponentModel.Category("Misc")]
        [System.ComponentModel.Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get
            {
                return this.helpNamespace;
            }
            set
            {
                this.helpNamespace = value;
            }
        }

        private string helpKeyword;
        [System.ComponentModel.Category("Misc")]
        [System.ComponentModel.Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get
            {
                return this.helpKeyword;
            }
            set
            {
                this.helpKeyword = value;
            }
        }

        /// <summary>
        /// Disposes the form as soon as its window handle goes away; Dispose then stops the
        /// calibration and releases the graphs.
        /// </summary>
        private void ProbeTubeCalib_HandleDestroyed(object sender, EventArgs e)
        {
            this.Dispose();
        }
        
        private delegate void SimpleMethod();

        /// <summary>
        /// Returned by StartCalibration and read by DataReady to decide which ear's curve to draw
        /// and which to clear.
        /// </summary>
        private ProbeStatus probeStatus;
    }

}
