/*
 * Shows a diagnostic window that mirrors live equalizer values, per-ear measurement results and
 * stored calibration spectra as rows of 21 numbers, and lets the user start speaker, probe and
 * chirp calibration runs. The constructor builds the number rows and groups each ear's controls in
 * a dictionary. It then fetches the player, equalizer and logger services from LogicSingleton,
 * loads configuration values, and only then subscribes to equalizer and logger events. Equalizer
 * changes are batched by a one-shot 50 ms timer before the EQ group is redrawn, while logger
 * results fill the results group and end the current measurement mode. A start button sets the
 * logger mode and raises a public event, the buttons stay disabled while the sound control reports
 * playing, and closing the form unsubscribes and stops the logger.
 */
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.SoundUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Process
{
	/// <summary>
	/// SignalDebugger.
	/// </summary>
	public partial class SignalDebugger : Form
	{
        #region Members

            private EqualizerWrapper eqw;
            private RemSoundControl sc;
            private PlayerControl pc;
            /// <summary>
            /// Logger that takes the measurement mode from the start buttons and delivers per-ear
            /// results through its ResultsUpdated event.
            /// </summary>
            private ISpeechLinkLogger sll;
            /// <summary>
            /// Folder scanned by UpdateFileListBox, built in the constructor from the installation
            /// base directory and the language-specific default sound path.
            /// </summary>
            private string soundFileDirectory;
            private string[] fileExtensions;
            /// <summary>
            /// One-shot timer that delays EQ redraws; the constructor sets its interval, AutoReset
            /// and synchronizing object.
            /// </summary>
            private System.Timers.Timer eqTimer;
            /// <summary>
            /// Per-ear control groups, filled once in the constructor with one entry per value of
            /// Types.EarValues; every per-ear update looks its controls up here, so a missing ear
            /// would throw KeyNotFoundException.
            /// </summary>
            private Dictionary<Ear, SideControls> sideControls;
            /// <summary>
            /// Row editors created by InitVectorEditor in the constructor; the _L and _R pairs are
            /// also reached through sideControls.
            /// </summary>
            private Vector21Editor veRefSC;
            private Vector21Editor veRefPC_L;
            private Vector21Editor veRefPC_R;
            private Vector21Editor veRefCC;
            private Vector21Editor veVEC;
            private Vector21Editor veRC_L;
            private Vector21Editor veRC_R;
            private Vector21Editor veVol_L;
            private Vector21Editor veVol_R;
            private Vector21Editor veLTASSref_L;
            private Vector21Editor veLTASSref_R;
            private Vector21Editor veLTASSprobe_L;
            private Vector21Editor veLTASSprobe_R;
            /// <summary>
            /// Win32 message that turns redrawing of a window off or on; sent around bulk updates
            /// of the EQ and results groups.
            /// </summary>
            private const int WM_SETREDRAW = 0x000B;

            private IContainer components;
            private GroupBox groupEQ;
            private Label labelSCCaption;
            private Label labelEQSideBallanceCaption;
            private Label labelEQSideCaption;
            private TextBox textEQSC_L;
            private TextBox textEQBL_L;
            private TextBox textEQBL_R;
            private TextBox textEQSC_R;
            private Label labelRoomCalibration;
            private Label labelEQCorrection;
            private Label labelVolume;
            private Panel panelFreq;
            private Label lf100;
            private Label lf160;
            private Label lf125;
            private Label lf1250;
            private Label lf315;
            private Label lf630;
            private Label lf1000;
            private Label lf250;
            private Label lf500;
            private Label lf800;
            private Label lf200;
            private Label lf400;
            private Label lf10000;
            private Label lf6300;
            private Label lf2500;
            private Label lf4000;
            private Label lf1600;
            private Label lf8000;
            private Label lf5000;
            private Label lf2000;
            private Label lf3150;
            private Label labelSide;
            private CheckBox chLog;
            private RadioButton rbVUAWeight;
            private RadioButton rbVUTimeData;
            private Button bPath;
            private Panel panelSide;
            private Label label1;
            private TextBox textEQOverall_R;
            private TextBox textEQOverall_L;
            private ComboBox comboBoxTitle;
            private ComboBox comboBoxIntensity;
            private CheckBox chPlay;
            private Button bCustomMeasurement;
            private GroupBox groupResults;
            private TextBox textVuMeas_R;
            private TextBox textVuCalc_L;
            private Label labelVU;
            private Label labelLTASSRef;
            private TabControl tabMode;
            private TabPage tabPageRoom;
            private TabPage tabPageProbe;
            private TabPage tabPageChirp;
            private TabPage tabPageCustom;
            private TextBox textVuMeas_L;
            private TextBox textVuCalc_R;
            private Label labelLTASSProbe;
            private CheckBox chSide_R;
            private CheckBox chSide_L;
            private Button bClose;
            private Button bSpeakerCalib;
            private Button bProbeCalib;
            private Button bChirpCalib;
            private Label labelRoomCalibrationRefSpectrum;
            private Label labelProbeCalibration;
            private Label label2;

            /// <summary>
            /// The bool wParam is marshalled as a Win32 BOOL, so false stops and true restarts
            /// redrawing when sent with WM_SETREDRAW.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
            public static extern int SendMessage(IntPtr hWnd, Int32 wMsg, bool wParam, Int32 lParam);

            /// <summary>
            /// Holds the controls of one ear so loops over Types.EarValues can update or hide them
            /// without branching; although this is a struct, every field is a control reference, so
            /// setting a property through a copy read from the dictionary still changes the real
            /// control.
            /// </summary>
            internal struct SideControls
            {
                internal TextBox EQsc;
                internal TextBox EQbl;
                internal TextBox EQoverall;
                internal Vector21Editor EQrc;
                internal Vector21Editor EQvol;
                internal TextBox ResultVuMeas;
                internal TextBox ResultVuCalc;
                internal Vector21Editor ResultLTASSref;
                internal Vector21Editor ResultLTASSprobe;
                internal Vector21Editor ProbeCalibration;
            }

        #endregion Members

        #region Constructors

            /// <summary>
            /// Constructor.
            /// </summary>
            public SignalDebugger()
            {
                InitializeComponent();
                // The Custom tab is taken out right after the designer adds it, so its play,
                // title, intensity and VU controls are still created and filled below but never
                // shown.
                tabMode.Controls.Remove(tabPageCustom);

                // vector editors
                InitVectorEditor(out veRefSC, this.tabPageRoom, Ear.Left, 0, 30, false, false);
                // Probe calibration rows are read-only and side-coloured; UpdateProbeCalibration
                // fills them later from the tube calibration data.
                InitVectorEditor(out veRefPC_L, this.tabPageProbe, Ear.Left, 0, 30, false, true);
                InitVectorEditor(out veRefPC_R, this.tabPageProbe, Ear.Right, 0, 55, false, true);
                InitVectorEditor(out veRefCC, this.tabPageChirp, Ear.Left, 5, 30, false, false);
                // Only the vocal effort and room calibration rows are editable; the volume and
                // result rows only display values.
                InitVectorEditor(out veVEC, this.groupEQ, Ear.Left, 5, 165, true, false);
                InitVectorEditor(out veRC_L, this.groupEQ, Ear.Left, 5, 205, true, true);
                InitVectorEditor(out veRC_R, this.groupEQ, Ear.Right, 5, 230, true, true);
                InitVectorEditor(out veVol_L, this.groupEQ, Ear.Left, 5, 275, false, true);
                InitVectorEditor(out veVol_R, this.groupEQ, Ear.Right, 5, 300, false, true);
                InitVectorEditor(out veLTASSref_L, this.groupResults, Ear.Left, 5, 32, false, true);
                InitVectorEditor(out veLTASSref_R, this.groupResults, Ear.Right, 5, 57, false, true);
                InitVectorEditor(out veLTASSprobe_L, this.groupResults, Ear.Left, 5, 102, false, true);
                InitVectorEditor(out veLTASSprobe_R, this.groupResults, Ear.Right, 5, 127, false, true);

                // side controls
                sideControls = new Dictionary<Ear, SideControls>();
                // Each ear gets its own SideControls entry, taking the _L controls for Ear.Left
                // and the _R controls for any other value.
                foreach (Ear ear in Types.EarValues)
                {
                    SideControls c = new SideControls();
                    c.EQsc = (ear == Ear.Left) ? textEQSC_L : textEQSC_R;
                    c.EQbl = (ear == Ear.Left) ? textEQBL_L : textEQBL_R;
                    c.EQoverall = (ear == Ear.Left) ? textEQOverall_L : textEQOverall_R;
                    c.EQrc = (ear == Ear.Left) ? veRC_L : veRC_R;
                    c.EQvol = (ear == Ear.Left) ? veVol_L : veVol_R;
                    c.ResultVuMeas = (ear == Ear.Left) ? textVuMeas_L : textVuMeas_R;
                    c.ResultVuCalc = (ear == Ear.Left) ? textVuCalc_L : textVuCalc_R;
                    c.ResultLTASSref = (ear == Ear.Left) ? veLTASSref_L : veLTASSref_R;
                    c.ResultLTASSprobe = (ear == Ear.Left) ? veLTASSprobe_L : veLTASSprobe_R;
                    c.ProbeCalibration = (ear == Ear.Left) ? veRefPC_L : veRefPC_R;
                    sideControls[ear] = c;
                }

                // The play-state handler is attached here, before any other setup, so the buttons
                // follow playback from the start.
                pc = LogicSingleton.ServiceInterface.PlayerControl;
                sc = pc.SoundControl;
                sc.PlayStateChangedCommon += sc_PlayStateChanged;
                sll = LogicSingleton.ServiceInterface.SpeechLinkLogger;
                sll.PersistedConfiguration = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration;
                // Logging is switched on for the lifetime of the window;
                // SignalDebugger_FormClosing switches it off again.
                sll.LoggingActive = true;
                eqw = sc.EQWrapper;
                // The window cannot work without an equalizer wrapper and a logger, so
                // construction fails with an exception instead of returning a half-built form.
                if (eqw == null || sll == null) throw new Exception("Can't open");

                soundFileDirectory = System.IO.Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory,
                    BriteMex.Plugin.Rem.Data.Configuration.ReadOnly.Instance.LanguageSpecific.DefaultSoundPath);
                fileExtensions = new string[] { ".mcf" }; // always keep sorted for CaseInsensitiveComparer!

                // These calls rely on sideControls and soundFileDirectory being set above; the
                // intensity list preselects 65 and the title list, given no file, selects its
                // first entry.
                UpdateSideControlsVisibility();
                UpdateIntensityListBox(65);
                UpdateFileListBox(null);

                // read from configuration
                Data.Configuration.ReadOnly cf = LogicSingleton.ServiceInterface.Configuration.ReadOnly;
                // Reference spectra are read once from the read-only configuration and are not
                // refreshed while the window is open.
                veRefSC.Values = cf.Calibration.RoomCalibrationReferenceSpeakerCalibration.Data;
                veRefCC.Values = cf.Calibration.ChirpCalibrationReferenceSpectrum.Data;
                // UpdateProbeCalibration calls sll.Convert161To21, so it has to run after sll has
                // been assigned.
                UpdateProbeCalibration();
                // Setting chLog.Checked here can raise chLog_CheckedChanged, which writes the same
                // flag back to the persisted configuration.
                SetLogParams();

                // Handlers are attached only after every control holds its initial value, and
                // StartListening comes last so results arrive into a ready form.
                eqw.ValuesUpdated += eqw_ValuesUpdated;
                sll.ResultsUpdated += sll_ResultsUpdated;
                sll.StartListening();
                // AutoReset false makes the timer fire once per Start, and SynchronizingObject
                // makes Elapsed run on this form's UI thread, so UpdateEQValues may touch controls
                // directly.
                eqTimer = new System.Timers.Timer(50.0);
                eqTimer.Enabled = false;
                eqTimer.AutoReset = false;
                eqTimer.SynchronizingObject = this;
                eqTimer.Elapsed += eqTimer_Elapsed;
            }

        #endregion Constructors

        #region Public Event

            /// <summary>
            /// Raised with null EventArgs by the matching start button after the logger mode has
            /// been set; nothing is raised when no handler is attached.
            /// </summary>
            public event EventHandler speakerCalibration;
            public event EventHandler probeCalibration;
            public event EventHandler chirpCalibration;

        #endregion Public Event

        #region Private Methods

            /// <summary>
            /// Creates one row editor, adds it to par and places it five pixels from par's left
            /// edge at the given top.
            /// </summary>
            private void InitVectorEditor(out Vector21Editor ve,
                                          Control par,
                                          Ear ear,
                                          int left,
                                          int top,
                                          bool editable,
                                          bool sideDependent)
            {
                ve = new Vector21Editor();
                par.Controls.Add(ve);
                ve.Location = new Point(5, top);
                ve.Editable = editable;

                // Only per-ear rows are tinted, matching the form's own side text boxes:
                // DodgerBlue or IndianRed when editable, RoyalBlue or Firebrick when read-only,
                // blue for Ear.Left and red otherwise; shared rows keep the default colour.
                if (sideDependent)
                {
                    if (editable)
                        ve.ValueColor = (ear == Ear.Left) ? Color.DodgerBlue : Color.IndianRed;
                    else
                        ve.ValueColor = (ear == Ear.Left) ? Color.RoyalBlue : Color.Firebrick;
                }
            }

            /// <summary>
            /// Batches bursts: the first ValuesUpdated starts the 50 ms timer and later ones are
            /// ignored until it has fired, so ten updates within 50 ms cause a single redraw.
            /// </summary>
            private void eqw_ValuesUpdated(object sender, EventArgs e)
            {
                if (!eqTimer.Enabled) eqTimer.Start();
            }

            /// <summary>
            /// Runs on the UI thread because the timer's SynchronizingObject is this form.
            /// </summary>
            private void eqTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                UpdateEQValues();
            }

            private void sll_ResultsUpdated(Dictionary<Ear, LoggerResult> result)
            {
                UpdateResults(result);
            }

            /// <summary>
            /// Shows a nullable level as text, with X for null, the same marker Vector21Editor uses
            /// for invalid cells; a value of 72 shows as 72.
            /// </summary>
            private static void UpdateSingleValue(TextBox tb, int? value)
            {
                tb.Text = (value != null) ? value.ToString() : "X";
            }

            /// <summary>
            /// Builds two 161-entry arrays from the tube calibration data and reduces each to 21
            /// values with sll.Convert161To21 for the probe calibration rows.
            /// </summary>
            private void UpdateProbeCalibration()
            {
                Data.Configuration.TubeCalibration tc = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.TubeCalibration;
                int[] l161 = new int[161];
                int[] r161 = new int[161];
                for (int bandL161 = 0; bandL161 < 161; bandL161++)
                {
                    // The first eight entries read every eighth index from 8 upward instead of
                    // their own index: entry 0 takes Data[8], entry 3 takes Data[32], entry 7
                    // takes Data[64]. From entry 8 on, entry n takes Data[n] up to Data[160], so
                    // each tube calibration array needs at least 161 entries.
                    l161[bandL161] = (bandL161 < 8) ? tc.TubeCalibrationLeft.Data[(bandL161 + 1) * 8] : tc.TubeCalibrationLeft.Data[bandL161];
                    r161[bandL161] = (bandL161 < 8) ? tc.TubeCalibrationRight.Data[(bandL161 + 1) * 8] : tc.TubeCalibrationRight.Data[bandL161];
                }

                int[] l21 = new int[21];
                int[] r21 = new int[21];

                // Convert161To21 fills the supplied 21-entry arrays, which are then handed to the
                // editors as their value arrays.
                sll.Convert161To21(l161, l21);
                sll.Convert161To21(r161, r21);

                veRefPC_L.Values = l21;
                veRefPC_R.Values = r21;
            }

            private void UpdateEQValues()
            {
                if (eqw == null) return;

                // lock drawing
                SendMessage(this.groupEQ.Handle, WM_SETREDRAW, false, 0);

                // Drawing of groupEQ is already off here, so the vocal effort row and both ears'
                // values appear together instead of cell by cell.
                veVEC.Values = eqw.GetVocalEffort();
                foreach (Ear ear in Types.EarValues)
                {
                    // Goes through UpdateSingleValue, so a null overall value appears as X.
                    UpdateSingleValue(sideControls[ear].EQoverall, eqw.GetSideOverall(ear));
                    sideControls[ear].EQvol.Values = eqw.GetVolume(ear);
                }

                // unlock drawing
                SendMessage(this.groupEQ.Handle, WM_SETREDRAW, true, 0);
                // Turning redraw back on does not repaint by itself, so Refresh forces the group
                // to draw the new values.
                groupEQ.Refresh();
            }

            /// <summary>
            /// Fills the results group from one logger result per ear, then ends the measurement by
            /// enabling the buttons and setting the logger mode back to Disabled; result must hold
            /// an entry for every ear in Types.EarValues.
            /// </summary>
            private void UpdateResults(Dictionary<Ear, LoggerResult> result)
            {
                // lock drawing
                SendMessage(this.groupResults.Handle, WM_SETREDRAW, false, 0);

                foreach (Ear ear in Types.EarValues)
                {
                    // A null LTASS array shows as a row of X; a non-null array is kept by
                    // reference and must have at least 21 entries.
                    sideControls[ear].ResultLTASSref.Values = result[ear].ltassRef;
                    sideControls[ear].ResultLTASSprobe.Values = result[ear].ltassProbe;
                    UpdateSingleValue(sideControls[ear].ResultVuMeas, result[ear].vuMeasured);
                    UpdateSingleValue(sideControls[ear].ResultVuCalc, result[ear].vuCalculated);
                }

                // unlock drawing
                SendMessage(this.groupResults.Handle, WM_SETREDRAW, true, 0);
                groupResults.Refresh();

                // This is where a started calibration is treated as finished, whatever the current
                // play state is.
                UpdateControls(true);
                sll.Mode = LoggerMode.Disabled;
            }

            /// <summary>
            /// Shows or hides every per-ear control from that ear's View side check box; both boxes
            /// start checked, so unchecking Left hides the left EQ, result and probe calibration
            /// controls while the shared rows stay visible.
            /// </summary>
            private void UpdateSideControlsVisibility()
            {
                foreach (Ear ear in Types.EarValues)
                {
                    bool visible = (ear == Ear.Left) ? chSide_L.Checked : chSide_R.Checked;
                    sideControls[ear].EQsc.Visible = visible;
                    sideControls[ear].EQbl.Visible = visible;
                    sideControls[ear].EQoverall.Visible = visible;
                    sideControls[ear].EQrc.Visible = visible;
                    sideControls[ear].EQvol.Visible = visible;
                    sideControls[ear].ResultLTASSref.Visible = visible;
                    sideControls[ear].ResultLTASSprobe.Visible = visible;
                    sideControls[ear].ResultVuMeas.Visible = visible;
                    sideControls[ear].ResultVuCalc.Visible = visible;
                    sideControls[ear].ProbeCalibration.Visible = visible;
                }
            }

            /// <summary>
            /// Switches all start buttons, the log check box and the path button together; true
            /// enables them.
            /// </summary>
            private void UpdateControls(bool state)
            {
                bSpeakerCalib.Enabled = state;
                bProbeCalib.Enabled = state;
                bChirpCalib.Enabled = state;
                bCustomMeasurement.Enabled = state;
                chLog.Enabled = state;
                bPath.Enabled = state;
            }

            /// <summary>
            /// Copies the log flag and path from the persisted configuration into the controls; it
            /// is called again after each change so the controls mirror the configuration.
            /// </summary>
            private void SetLogParams()
            {
                chLog.Checked = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.DebuggerLog;
                bPath.Text = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.DebuggerLogPath;
            }

            /// <summary>
            /// Opens the folder dialog at the current log path when that folder exists, otherwise
            /// at the user's Personal folder; only an OK result stores the new path.
            /// </summary>
            private void bPath_Click(object sender, EventArgs e)
            {
                FolderBrowserDialog fd = new FolderBrowserDialog();
                if (System.IO.Directory.Exists(bPath.Text))
                {
                    fd.SelectedPath = bPath.Text;
                }
                else
                {
                    fd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                DialogResult result = fd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.DebuggerLogPath = fd.SelectedPath;
                    SetLogParams();
                }
            }

            /// <summary>
            /// Removes the play-state and results handlers before closing, and FormClosing then
            /// handles the equalizer handler and the logger; bClose is also the CancelButton, so
            /// pressing Escape takes this path too.
            /// </summary>
            private void bClose_Click(object sender, EventArgs e)
            {
                sc.PlayStateChangedCommon -= sc_PlayStateChanged;
                sll.ResultsUpdated -= sll_ResultsUpdated;
                Close();
            }

            /// <summary>The calibration and measurement buttons are usable only while the sound control does not play.</summary>
            private void sc_PlayStateChanged(object sender, EventArgs<PlayState> e)
            {
                // Any state other than PlayState.Play re-enables the controls.
                UpdateControls(e.Value != PlayState.Play);
            }

            /// <summary>
            /// The mode is set before the event is raised, so it is already in place when
            /// subscribers react.
            /// </summary>
            private void bSpeakerCalib_Click(object sender, EventArgs e)
            {
                sll.Mode = LoggerMode.Speaker;
                if (speakerCalibration != null) speakerCalibration(this, null);
            }

            private void bProbeCalib_Click(object sender, EventArgs e)
            {
                sll.Mode = LoggerMode.Probe;
                if (probeCalibration != null) probeCalibration(this, null);
            }

            private void bChirpCalib_Click(object sender, EventArgs e)
            {
                sll.Mode = LoggerMode.Chirp;
                if (chirpCalibration != null) chirpCalibration(this, null);
            }

            private void bCustomMeasurement_Click(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Stores the new check state in the persisted configuration; SetLogParams then assigns
            /// Checked the value it already has, which raises no further CheckedChanged.
            /// </summary>
            private void chLog_CheckedChanged(object sender, EventArgs e)
            {
                LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.DebuggerLog = chLog.Checked;
                SetLogParams();
            }

            /// <summary>
            /// Wired to CheckedChanged of both side check boxes.
            /// </summary>
            private void chSide_Click(object sender, EventArgs e)
            {
                UpdateSideControlsVisibility();
            }

            /// <summary>
            /// Runs on every close path, including the title bar button: it removes the equalizer
            /// handler, switches logging off and stops listening.
            /// </summary>
            private void SignalDebugger_FormClosing(object sender, FormClosingEventArgs e)
            {
                if (eqw != null) eqw.ValuesUpdated -= this.eqw_ValuesUpdated;
                if (sll != null)
                {
                    sll.LoggingActive = false;
                    sll.StopListening();
                }
            }

            #region Dispose
            /// <summary>
            /// The base Form disposes the child controls, including the row editors added by
            /// InitVectorEditor.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            #endregion

            #region InitializeComponent
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.groupEQ = new System.Windows.Forms.GroupBox();
                this.panelFreq = new System.Windows.Forms.Panel();
                this.lf10000 = new System.Windows.Forms.Label();
                this.lf6300 = new System.Windows.Forms.Label();
                this.lf2500 = new System.Windows.Forms.Label();
                this.lf4000 = new System.Windows.Forms.Label();
                this.lf1600 = new System.Windows.Forms.Label();
                this.lf8000 = new System.Windows.Forms.Label();
                this.lf5000 = new System.Windows.Forms.Label();
                this.lf2000 = new System.Windows.Forms.Label();
                this.lf3150 = new System.Windows.Forms.Label();
                this.lf1250 = new System.Windows.Forms.Label();
                this.lf315 = new System.Windows.Forms.Label();
                this.lf630 = new System.Windows.Forms.Label();
                this.lf160 = new System.Windows.Forms.Label();
                this.lf1000 = new System.Windows.Forms.Label();
                this.lf250 = new System.Windows.Forms.Label();
                this.lf500 = new System.Windows.Forms.Label();
                this.lf125 = new System.Windows.Forms.Label();
                this.lf800 = new System.Windows.Forms.Label();
                this.lf200 = new System.Windows.Forms.Label();
                this.lf400 = new System.Windows.Forms.Label();
                this.lf100 = new System.Windows.Forms.Label();
                this.labelEQCorrection = new System.Windows.Forms.Label();
                this.label1 = new System.Windows.Forms.Label();
                this.labelRoomCalibration = new System.Windows.Forms.Label();
                this.panelSide = new System.Windows.Forms.Panel();
                this.chSide_R = new System.Windows.Forms.CheckBox();
                this.chSide_L = new System.Windows.Forms.CheckBox();
                this.labelSide = new System.Windows.Forms.Label();
                this.textEQOverall_R = new System.Windows.Forms.TextBox();
                this.textEQBL_R = new System.Windows.Forms.TextBox();
                this.textEQSC_R = new System.Windows.Forms.TextBox();
                this.textEQOverall_L = new System.Windows.Forms.TextBox();
                this.textEQBL_L = new System.Windows.Forms.TextBox();
                this.textEQSC_L = new System.Windows.Forms.TextBox();
                this.labelVolume = new System.Windows.Forms.Label();
                this.labelEQSideCaption = new System.Windows.Forms.Label();
                this.labelEQSideBallanceCaption = new System.Windows.Forms.Label();
                this.labelSCCaption = new System.Windows.Forms.Label();
                this.rbVUTimeData = new System.Windows.Forms.RadioButton();
                this.rbVUAWeight = new System.Windows.Forms.RadioButton();
                this.bPath = new System.Windows.Forms.Button();
                this.chLog = new System.Windows.Forms.CheckBox();
                this.comboBoxTitle = new System.Windows.Forms.ComboBox();
                this.comboBoxIntensity = new System.Windows.Forms.ComboBox();
                this.chPlay = new System.Windows.Forms.CheckBox();
                this.bCustomMeasurement = new System.Windows.Forms.Button();
                this.groupResults = new System.Windows.Forms.GroupBox();
                this.labelVU = new System.Windows.Forms.Label();
                this.textVuCalc_R = new System.Windows.Forms.TextBox();
                this.textVuMeas_R = new System.Windows.Forms.TextBox();
                this.textVuMeas_L = new System.Windows.Forms.TextBox();
                this.labelLTASSProbe = new System.Windows.Forms.Label();
                this.textVuCalc_L = new System.Windows.Forms.TextBox();
                this.labelLTASSRef = new System.Windows.Forms.Label();
                this.tabMode = new System.Windows.Forms.TabControl();
                this.tabPageRoom = new System.Windows.Forms.TabPage();
                this.labelRoomCalibrationRefSpectrum = new System.Windows.Forms.Label();
                this.bSpeakerCalib = new System.Windows.Forms.Button();
                this.tabPageProbe = new System.Windows.Forms.TabPage();
                this.labelProbeCalibration = new System.Windows.Forms.Label();
                this.bProbeCalib = new System.Windows.Forms.Button();
                this.tabPageChirp = new System.Windows.Forms.TabPage();
                this.label2 = new System.Windows.Forms.Label();
                this.bChirpCalib = new System.Windows.Forms.Button();
                this.tabPageCustom = new System.Windows.Forms.TabPage();
                this.bClose = new System.Windows.Forms.Button();
                this.groupEQ.SuspendLayout();
                this.panelFreq.SuspendLayout();
                this.panelSide.SuspendLayout();
                this.groupResults.SuspendLayout();
                this.tabMode.SuspendLayout();
                this.tabPageRoom.SuspendLayout();
                this.tabPageProbe.SuspendLayout();
                this.tabPageChirp.SuspendLayout();
                this.tabPageCustom.SuspendLayout();
                this.SuspendLayout();
                // 
                // groupEQ
                // 
                this.groupEQ.Controls.Add(this.panelFreq);
                this.groupEQ.Controls.Add(this.labelEQCorrection);
                this.groupEQ.Controls.Add(this.label1);
                this.groupEQ.Controls.Add(this.labelRoomCalibration);
                this.groupEQ.Controls.Add(this.panelSide);
                this.groupEQ.Controls.Add(this.textEQOverall_R);
                this.groupEQ.Controls.Add(this.textEQBL_R);
                this.groupEQ.Controls.Add(this.textEQSC_R);
                this.groupEQ.Controls.Add(this.textEQOverall_L);
                this.groupEQ.Controls.Add(this.textEQBL_L);
                this.groupEQ.Controls.Add(this.textEQSC_L);
                this.groupEQ.Controls.Add(this.labelVolume);
                this.groupEQ.Controls.Add(this.labelEQSideCaption);
                this.groupEQ.Controls.Add(this.labelEQSideBallanceCaption);
                this.groupEQ.Controls.Add(this.labelSCCaption);
                this.groupEQ.Location = new System.Drawing.Point(12, 12);
                this.groupEQ.Name = "groupEQ";
                this.groupEQ.Size = new System.Drawing.Size(670, 365);
                this.groupEQ.TabIndex = 1;
                this.groupEQ.TabStop = false;
                this.groupEQ.Text = "EQ settings";
                // 
                // panelFreq
                // 
                this.panelFreq.BackColor = System.Drawing.Color.White;
                this.panelFreq.Controls.Add(this.lf10000);
                this.panelFreq.Controls.Add(this.lf6300);
                this.panelFreq.Controls.Add(this.lf2500);
                this.panelFreq.Controls.Add(this.lf4000);
                this.panelFreq.Controls.Add(this.lf1600);
                this.panelFreq.Controls.Add(this.lf8000);
                this.panelFreq.Controls.Add(this.lf5000);
                this.panelFreq.Controls.Add(this.lf2000);
                this.panelFreq.Controls.Add(this.lf3150);
                this.panelFreq.Controls.Add(this.lf1250);
                this.panelFreq.Controls.Add(this.lf315);
                this.panelFreq.Controls.Add(this.lf630);
                this.panelFreq.Controls.Add(this.lf160);
                this.panelFreq.Controls.Add(this.lf1000);
                this.panelFreq.Controls.Add(this.lf250);
                this.panelFreq.Controls.Add(this.lf500);
                this.panelFreq.Controls.Add(this.lf125);
                this.panelFreq.Controls.Add(this.lf800);
                this.panelFreq.Controls.Add(this.lf200);
                this.panelFreq.Controls.Add(this.lf400);
                this.panelFreq.Controls.Add(this.lf100);
                this.panelFreq.Location = new System.Drawing.Point(4, 92);
                this.panelFreq.Name = "panelFreq";
                this.panelFreq.Size = new System.Drawing.Size(660, 17);
                this.panelFreq.TabIndex = 15;

                this.lf10000.Location = new System.Drawing.Point(627, 1);
                this.lf10000.Name = "lf10000";
                this.lf10000.Size = new System.Drawing.Size(30, 15);
                this.lf10000.TabIndex = 0;
                this.lf10000.Text = "10k";
                this.lf10000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf6300.Location = new System.Drawing.Point(565, 1);
                this.lf6300.Name = "lf6300";
                this.lf6300.Size = new System.Drawing.Size(30, 15);
                this.lf6300.TabIndex = 0;
                this.lf6300.Text = "6.3k";
                this.lf6300.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf2500.Location = new System.Drawing.Point(441, 1);
                this.lf2500.Name = "lf2500";
                this.lf2500.Size = new System.Drawing.Size(30, 15);
                this.lf2500.TabIndex = 0;
                this.lf2500.Text = "2.5k";
                this.lf2500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf4000.Location = new System.Drawing.Point(503, 1);
                this.lf4000.Name = "lf4000";
                this.lf4000.Size = new System.Drawing.Size(30, 15);
                this.lf4000.TabIndex = 0;
                this.lf4000.Text = "4k";
                this.lf4000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf1600.Location = new System.Drawing.Point(379, 1);
                this.lf1600.Name = "lf1600";
                this.lf1600.Size = new System.Drawing.Size(30, 15);
                this.lf1600.TabIndex = 0;
                this.lf1600.Text = "1.6k";
                this.lf1600.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf8000.Location = new System.Drawing.Point(596, 1);
                this.lf8000.Name = "lf8000";
                this.lf8000.Size = new System.Drawing.Size(30, 15);
                this.lf8000.TabIndex = 0;
                this.lf8000.Text = "8k";
                this.lf8000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf5000.Location = new System.Drawing.Point(534, 1);
                this.lf5000.Name = "lf5000";
                this.lf5000.Size = new System.Drawing.Size(30, 15);
                this.lf5000.TabIndex = 0;
                this.lf5000.Text = "5k";
                this.lf5000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf2000.Location = new System.Drawing.Point(410, 1);
                this.lf2000.Name = "lf2000";
                this.lf2000.Size = new System.Drawing.Size(30, 15);
                this.lf2000.TabIndex = 0;
                this.lf2000.Text = "2k";
                this.lf2000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf3150.Location = new System.Drawing.Point(472, 1);
                this.lf3150.Name = "lf3150";
                this.lf3150.Size = new System.Drawing.Size(30, 15);
                this.lf3150.TabIndex = 0;
                this.lf3150.Text = "3.1k";
                this.lf3150.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf1250.Location = new System.Drawing.Point(348, 1);
                this.lf1250.Name = "lf1250";
                this.lf1250.Size = new System.Drawing.Size(30, 15);
                this.lf1250.TabIndex = 0;
                this.lf1250.Text = "1.2k";
                this.lf1250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf315.Location = new System.Drawing.Point(156, 1);
                this.lf315.Name = "lf315";
                this.lf315.Size = new System.Drawing.Size(30, 15);
                this.lf315.TabIndex = 0;
                this.lf315.Text = "315";
                this.lf315.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf630.Location = new System.Drawing.Point(249, 1);
                this.lf630.Name = "lf630";
                this.lf630.Size = new System.Drawing.Size(30, 15);
                this.lf630.TabIndex = 0;
                this.lf630.Text = "630";
                this.lf630.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf160.Location = new System.Drawing.Point(63, 1);
                this.lf160.Name = "lf160";
                this.lf160.Size = new System.Drawing.Size(30, 15);
                this.lf160.TabIndex = 0;
                this.lf160.Text = "160";
                this.lf160.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf1000.Location = new System.Drawing.Point(314, 1);
                this.lf1000.Name = "lf1000";
                this.lf1000.Size = new System.Drawing.Size(30, 15);
                this.lf1000.TabIndex = 0;
                this.lf1000.Text = "1k";
                this.lf1000.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf250.Location = new System.Drawing.Point(125, 1);
                this.lf250.Name = "lf250";
                this.lf250.Size = new System.Drawing.Size(30, 15);
                this.lf250.TabIndex = 0;
                this.lf250.Text = "250";
                this.lf250.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf500.Location = new System.Drawing.Point(218, 1);
                this.lf500.Name = "lf500";
                this.lf500.Size = new System.Drawing.Size(30, 15);
                this.lf500.TabIndex = 0;
                this.lf500.Text = "500";
                this.lf500.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf125.Location = new System.Drawing.Point(32, 1);
                this.lf125.Name = "lf125";
                this.lf125.Size = new System.Drawing.Size(30, 15);
                this.lf125.TabIndex = 0;
                this.lf125.Text = "125";
                this.lf125.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf800.Location = new System.Drawing.Point(280, 1);
                this.lf800.Name = "lf800";
                this.lf800.Size = new System.Drawing.Size(30, 15);
                this.lf800.TabIndex = 0;
                this.lf800.Text = "800";
                this.lf800.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf200.Location = new System.Drawing.Point(94, 1);
                this.lf200.Name = "lf200";
                this.lf200.Size = new System.Drawing.Size(30, 15);
                this.lf200.TabIndex = 0;
                this.lf200.Text = "200";
                this.lf200.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf400.Location = new System.Drawing.Point(187, 1);
                this.lf400.Name = "lf400";
                this.lf400.Size = new System.Drawing.Size(30, 15);
                this.lf400.TabIndex = 0;
                this.lf400.Text = "400";
                this.lf400.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.lf100.Location = new System.Drawing.Point(1, 1);
                this.lf100.Name = "lf100";
                this.lf100.Size = new System.Drawing.Size(30, 15);
                this.lf100.TabIndex = 0;
                this.lf100.Text = "100";
                this.lf100.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // labelEQCorrection
                // 
                this.labelEQCorrection.AutoSize = true;
                this.labelEQCorrection.Location = new System.Drawing.Point(297, 112);
                this.labelEQCorrection.Name = "labelEQCorrection";
                this.labelEQCorrection.Size = new System.Drawing.Size(72, 13);
                this.labelEQCorrection.TabIndex = 14;
                this.labelEQCorrection.Text = "EQ correction";
                // 
                // label1
                // 
                this.label1.AutoSize = true;
                this.label1.Location = new System.Drawing.Point(276, 152);
                this.label1.Name = "label1";
                this.label1.Size = new System.Drawing.Size(111, 13);
                this.label1.TabIndex = 14;
                this.label1.Text = "Vocal effort correction";
                // 
                // labelRoomCalibration
                // 
                this.labelRoomCalibration.AutoSize = true;
                this.labelRoomCalibration.Location = new System.Drawing.Point(290, 192);
                this.labelRoomCalibration.Name = "labelRoomCalibration";
                this.labelRoomCalibration.Size = new System.Drawing.Size(86, 13);
                this.labelRoomCalibration.TabIndex = 14;
                this.labelRoomCalibration.Text = "Room calibration";
                // 
                // panelSide
                // 
                this.panelSide.Controls.Add(this.chSide_R);
                this.panelSide.Controls.Add(this.chSide_L);
                this.panelSide.Controls.Add(this.labelSide);
                this.panelSide.Location = new System.Drawing.Point(469, 16);
                this.panelSide.Name = "panelSide";
                this.panelSide.Size = new System.Drawing.Size(193, 26);
                this.panelSide.TabIndex = 12;
                // 
                // chSide_R
                // 
                this.chSide_R.AutoSize = true;
                this.chSide_R.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.chSide_R.Checked = true;
                this.chSide_R.CheckState = System.Windows.Forms.CheckState.Checked;
                this.chSide_R.Location = new System.Drawing.Point(135, 8);
                this.chSide_R.Name = "chSide_R";
                this.chSide_R.Size = new System.Drawing.Size(51, 17);
                this.chSide_R.TabIndex = 2;
                this.chSide_R.Text = "Right";
                this.chSide_R.UseVisualStyleBackColor = true;
                this.chSide_R.CheckedChanged += new System.EventHandler(this.chSide_Click);
                // 
                // chSide_L
                // 
                this.chSide_L.AutoSize = true;
                this.chSide_L.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.chSide_L.Checked = true;
                this.chSide_L.CheckState = System.Windows.Forms.CheckState.Checked;
                this.chSide_L.Location = new System.Drawing.Point(85, 8);
                this.chSide_L.Name = "chSide_L";
                this.chSide_L.Size = new System.Drawing.Size(44, 17);
                this.chSide_L.TabIndex = 1;
                this.chSide_L.Text = "Left";
                this.chSide_L.UseVisualStyleBackColor = true;
                this.chSide_L.CheckedChanged += new System.EventHandler(this.chSide_Click);
                // 
                // labelSide
                // 
                this.labelSide.AutoSize = true;
                this.labelSide.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.labelSide.Location = new System.Drawing.Point(14, 9);
                this.labelSide.Name = "labelSide";
                this.labelSide.Size = new System.Drawing.Size(55, 13);
                this.labelSide.TabIndex = 0;
                this.labelSide.Text = "View side:";
                // 
                // textEQOverall_R
                // 
                this.textEQOverall_R.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textEQOverall_R.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQOverall_R.ForeColor = System.Drawing.Color.Firebrick;
                this.textEQOverall_R.Location = new System.Drawing.Point(384, 66);
                this.textEQOverall_R.Name = "textEQOverall_R";
                this.textEQOverall_R.ReadOnly = true;
                this.textEQOverall_R.Size = new System.Drawing.Size(40, 20);
                this.textEQOverall_R.TabIndex = 12;
                this.textEQOverall_R.Text = "0";
                this.textEQOverall_R.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textEQBL_R
                // 
                this.textEQBL_R.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQBL_R.ForeColor = System.Drawing.Color.IndianRed;
                this.textEQBL_R.Location = new System.Drawing.Point(384, 44);
                this.textEQBL_R.Name = "textEQBL_R";
                this.textEQBL_R.Size = new System.Drawing.Size(40, 20);
                this.textEQBL_R.TabIndex = 12;
                this.textEQBL_R.Text = "0";
                this.textEQBL_R.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textEQSC_R
                // 
                this.textEQSC_R.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQSC_R.ForeColor = System.Drawing.Color.IndianRed;
                this.textEQSC_R.Location = new System.Drawing.Point(384, 22);
                this.textEQSC_R.Name = "textEQSC_R";
                this.textEQSC_R.Size = new System.Drawing.Size(40, 20);
                this.textEQSC_R.TabIndex = 12;
                this.textEQSC_R.Text = "0";
                this.textEQSC_R.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textEQOverall_L
                // 
                this.textEQOverall_L.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textEQOverall_L.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQOverall_L.ForeColor = System.Drawing.Color.RoyalBlue;
                this.textEQOverall_L.Location = new System.Drawing.Point(244, 66);
                this.textEQOverall_L.Name = "textEQOverall_L";
                this.textEQOverall_L.ReadOnly = true;
                this.textEQOverall_L.Size = new System.Drawing.Size(40, 20);
                this.textEQOverall_L.TabIndex = 12;
                this.textEQOverall_L.Text = "0";
                this.textEQOverall_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textEQBL_L
                // 
                this.textEQBL_L.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQBL_L.ForeColor = System.Drawing.Color.DodgerBlue;
                this.textEQBL_L.Location = new System.Drawing.Point(244, 44);
                this.textEQBL_L.Name = "textEQBL_L";
                this.textEQBL_L.Size = new System.Drawing.Size(40, 20);
                this.textEQBL_L.TabIndex = 12;
                this.textEQBL_L.Text = "0";
                this.textEQBL_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textEQSC_L
                // 
                this.textEQSC_L.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textEQSC_L.ForeColor = System.Drawing.Color.DodgerBlue;
                this.textEQSC_L.Location = new System.Drawing.Point(244, 22);
                this.textEQSC_L.Name = "textEQSC_L";
                this.textEQSC_L.Size = new System.Drawing.Size(40, 20);
                this.textEQSC_L.TabIndex = 12;
                this.textEQSC_L.Text = "0";
                this.textEQSC_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // labelVolume
                // 
                this.labelVolume.AutoSize = true;
                this.labelVolume.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.labelVolume.Location = new System.Drawing.Point(310, 262);
                this.labelVolume.Name = "labelVolume";
                this.labelVolume.Size = new System.Drawing.Size(48, 13);
                this.labelVolume.TabIndex = 10;
                this.labelVolume.Text = "Volume";
                // 
                // labelEQSideCaption
                // 
                this.labelEQSideCaption.AutoSize = true;
                this.labelEQSideCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.labelEQSideCaption.Location = new System.Drawing.Point(74, 69);
                this.labelEQSideCaption.Name = "labelEQSideCaption";
                this.labelEQSideCaption.Size = new System.Drawing.Size(78, 13);
                this.labelEQSideCaption.TabIndex = 10;
                this.labelEQSideCaption.Text = "Side overall:";
                // 
                // labelEQSideBallanceCaption
                // 
                this.labelEQSideBallanceCaption.AutoSize = true;
                this.labelEQSideBallanceCaption.Location = new System.Drawing.Point(74, 47);
                this.labelEQSideBallanceCaption.Name = "labelEQSideBallanceCaption";
                this.labelEQSideBallanceCaption.Size = new System.Drawing.Size(68, 13);
                this.labelEQSideBallanceCaption.TabIndex = 10;
                this.labelEQSideBallanceCaption.Text = "Side volume:";
                // 
                // labelSCCaption
                // 
                this.labelSCCaption.AutoSize = true;
                this.labelSCCaption.Location = new System.Drawing.Point(74, 25);
                this.labelSCCaption.Name = "labelSCCaption";
                this.labelSCCaption.Size = new System.Drawing.Size(101, 13);
                this.labelSCCaption.TabIndex = 10;
                this.labelSCCaption.Text = "Speaker calibration:";
                // 
                // rbVUTimeData
                // 
                this.rbVUTimeData.AutoSize = true;
                this.rbVUTimeData.Checked = true;
                this.rbVUTimeData.Location = new System.Drawing.Point(7, 8);
                this.rbVUTimeData.Name = "rbVUTimeData";
                this.rbVUTimeData.Size = new System.Drawing.Size(109, 17);
                this.rbVUTimeData.TabIndex = 1;
                this.rbVUTimeData.TabStop = true;
                this.rbVUTimeData.Text = "Non-weighted VU";
                this.rbVUTimeData.UseVisualStyleBackColor = true;
                // 
                // rbVUAWeight
                // 
                this.rbVUAWeight.AutoSize = true;
                this.rbVUAWeight.Location = new System.Drawing.Point(7, 35);
                this.rbVUAWeight.Name = "rbVUAWeight";
                this.rbVUAWeight.Size = new System.Drawing.Size(96, 17);
                this.rbVUAWeight.TabIndex = 2;
                this.rbVUAWeight.Text = "A-weighted VU";
                this.rbVUAWeight.UseVisualStyleBackColor = true;
                // 
                // bPath
                // 
                this.bPath.Location = new System.Drawing.Point(101, 660);
                this.bPath.Name = "bPath";
                this.bPath.Size = new System.Drawing.Size(440, 23);
                this.bPath.TabIndex = 11;
                this.bPath.Text = "Path";
                this.bPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.bPath.UseVisualStyleBackColor = true;
                this.bPath.Click += new System.EventHandler(this.bPath_Click);
                // 
                // chLog
                // 
                this.chLog.AutoSize = true;
                this.chLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.chLog.Location = new System.Drawing.Point(12, 664);
                this.chLog.Name = "chLog";
                this.chLog.Size = new System.Drawing.Size(83, 17);
                this.chLog.TabIndex = 9;
                this.chLog.Text = "Log to file";
                this.chLog.UseVisualStyleBackColor = true;
                this.chLog.CheckedChanged += new System.EventHandler(this.chLog_CheckedChanged);
                // 
                // comboBoxTitle
                // 
                this.comboBoxTitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxTitle.FormattingEnabled = true;
                this.comboBoxTitle.Location = new System.Drawing.Point(206, 34);
                this.comboBoxTitle.Name = "comboBoxTitle";
                this.comboBoxTitle.Size = new System.Drawing.Size(184, 21);
                this.comboBoxTitle.TabIndex = 5;
                // 
                // comboBoxIntensity
                // 
                this.comboBoxIntensity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxIntensity.FormattingEnabled = true;
                this.comboBoxIntensity.Location = new System.Drawing.Point(300, 7);
                this.comboBoxIntensity.Name = "comboBoxIntensity";
                this.comboBoxIntensity.Size = new System.Drawing.Size(90, 21);
                this.comboBoxIntensity.TabIndex = 4;
                // 
                // chPlay
                // 
                this.chPlay.AutoSize = true;
                this.chPlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.chPlay.Location = new System.Drawing.Point(206, 9);
                this.chPlay.Name = "chPlay";
                this.chPlay.Size = new System.Drawing.Size(88, 17);
                this.chPlay.TabIndex = 3;
                this.chPlay.Text = "Play sound";
                this.chPlay.UseVisualStyleBackColor = true;
                // 
                // bCustomMeasurement
                // 
                this.bCustomMeasurement.Anchor = System.Windows.Forms.AnchorStyles.Top;
                this.bCustomMeasurement.Location = new System.Drawing.Point(602, 6);
                this.bCustomMeasurement.Name = "bCustomMeasurement";
                this.bCustomMeasurement.Size = new System.Drawing.Size(58, 23);
                this.bCustomMeasurement.TabIndex = 0;
                this.bCustomMeasurement.Text = "Start";
                this.bCustomMeasurement.UseVisualStyleBackColor = true;
                this.bCustomMeasurement.Click += new System.EventHandler(this.bCustomMeasurement_Click);
                // 
                // groupResults
                // 
                this.groupResults.Controls.Add(this.labelVU);
                this.groupResults.Controls.Add(this.textVuCalc_R);
                this.groupResults.Controls.Add(this.textVuMeas_R);
                this.groupResults.Controls.Add(this.textVuMeas_L);
                this.groupResults.Controls.Add(this.labelLTASSProbe);
                this.groupResults.Controls.Add(this.textVuCalc_L);
                this.groupResults.Controls.Add(this.labelLTASSRef);
                this.groupResults.Location = new System.Drawing.Point(12, 489);
                this.groupResults.Name = "groupResults";
                this.groupResults.Size = new System.Drawing.Size(670, 165);
                this.groupResults.TabIndex = 5;
                this.groupResults.TabStop = false;
                this.groupResults.Text = "Results";
                // 
                // labelVU
                // 
                this.labelVU.AutoSize = true;
                this.labelVU.Location = new System.Drawing.Point(8, 13);
                this.labelVU.Name = "labelVU";
                this.labelVU.Size = new System.Drawing.Size(140, 13);
                this.labelVU.TabIndex = 15;
                this.labelVU.Text = "VU (measured / calculated):";
                // 
                // textVuCalc_R
                // 
                this.textVuCalc_R.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textVuCalc_R.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textVuCalc_R.ForeColor = System.Drawing.Color.Firebrick;
                this.textVuCalc_R.Location = new System.Drawing.Point(429, 10);
                this.textVuCalc_R.Name = "textVuCalc_R";
                this.textVuCalc_R.ReadOnly = true;
                this.textVuCalc_R.Size = new System.Drawing.Size(40, 20);
                this.textVuCalc_R.TabIndex = 13;
                this.textVuCalc_R.Text = "0";
                this.textVuCalc_R.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textVuMeas_R
                // 
                this.textVuMeas_R.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textVuMeas_R.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textVuMeas_R.ForeColor = System.Drawing.Color.Firebrick;
                this.textVuMeas_R.Location = new System.Drawing.Point(384, 10);
                this.textVuMeas_R.Name = "textVuMeas_R";
                this.textVuMeas_R.ReadOnly = true;
                this.textVuMeas_R.Size = new System.Drawing.Size(40, 20);
                this.textVuMeas_R.TabIndex = 13;
                this.textVuMeas_R.Text = "0";
                this.textVuMeas_R.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // textVuMeas_L
                // 
                this.textVuMeas_L.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textVuMeas_L.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textVuMeas_L.ForeColor = System.Drawing.Color.RoyalBlue;
                this.textVuMeas_L.Location = new System.Drawing.Point(198, 10);
                this.textVuMeas_L.Name = "textVuMeas_L";
                this.textVuMeas_L.ReadOnly = true;
                this.textVuMeas_L.Size = new System.Drawing.Size(40, 20);
                this.textVuMeas_L.TabIndex = 13;
                this.textVuMeas_L.Text = "0";
                this.textVuMeas_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // labelLTASSProbe
                // 
                this.labelLTASSProbe.Location = new System.Drawing.Point(585, 89);
                this.labelLTASSProbe.Name = "labelLTASSProbe";
                this.labelLTASSProbe.Size = new System.Drawing.Size(80, 13);
                this.labelLTASSProbe.TabIndex = 0;
                this.labelLTASSProbe.Text = "Probe LTASS";
                this.labelLTASSProbe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                // 
                // textVuCalc_L
                // 
                this.textVuCalc_L.BackColor = System.Drawing.Color.WhiteSmoke;
                this.textVuCalc_L.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                this.textVuCalc_L.ForeColor = System.Drawing.Color.RoyalBlue;
                this.textVuCalc_L.Location = new System.Drawing.Point(244, 10);
                this.textVuCalc_L.Name = "textVuCalc_L";
                this.textVuCalc_L.ReadOnly = true;
                this.textVuCalc_L.Size = new System.Drawing.Size(40, 20);
                this.textVuCalc_L.TabIndex = 13;
                this.textVuCalc_L.Text = "0";
                this.textVuCalc_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                // 
                // labelLTASSRef
                // 
                this.labelLTASSRef.Location = new System.Drawing.Point(585, 19);
                this.labelLTASSRef.Name = "labelLTASSRef";
                this.labelLTASSRef.Size = new System.Drawing.Size(80, 13);
                this.labelLTASSRef.TabIndex = 0;
                this.labelLTASSRef.Text = "RefMic LTASS";
                this.labelLTASSRef.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                // 
                // tabMode
                // 
                this.tabMode.Controls.Add(this.tabPageRoom);
                this.tabMode.Controls.Add(this.tabPageProbe);
                this.tabMode.Controls.Add(this.tabPageChirp);
                this.tabMode.Controls.Add(this.tabPageCustom);
                this.tabMode.Location = new System.Drawing.Point(10, 383);
                this.tabMode.Name = "tabMode";
                this.tabMode.SelectedIndex = 0;
                this.tabMode.Size = new System.Drawing.Size(674, 106);
                this.tabMode.TabIndex = 6;
                // 
                // tabPageRoom
                // 
                this.tabPageRoom.Controls.Add(this.labelRoomCalibrationRefSpectrum);
                this.tabPageRoom.Controls.Add(this.bSpeakerCalib);
                this.tabPageRoom.Location = new System.Drawing.Point(4, 22);
                this.tabPageRoom.Name = "tabPageRoom";
                this.tabPageRoom.Padding = new System.Windows.Forms.Padding(3);
                this.tabPageRoom.Size = new System.Drawing.Size(664, 84);
                this.tabPageRoom.TabIndex = 0;
                this.tabPageRoom.Text = "Speaker+Room";
                this.tabPageRoom.UseVisualStyleBackColor = true;
                // 
                // labelRoomCalibrationRefSpectrum
                // 
                this.labelRoomCalibrationRefSpectrum.AutoSize = true;
                this.labelRoomCalibrationRefSpectrum.Location = new System.Drawing.Point(6, 11);
                this.labelRoomCalibrationRefSpectrum.Name = "labelRoomCalibrationRefSpectrum";
                this.labelRoomCalibrationRefSpectrum.Size = new System.Drawing.Size(180, 13);
                this.labelRoomCalibrationRefSpectrum.TabIndex = 15;
                this.labelRoomCalibrationRefSpectrum.Text = "Room calibration reference spectrum";
                // 
                // bSpeakerCalib
                // 
                this.bSpeakerCalib.Anchor = System.Windows.Forms.AnchorStyles.Top;
                this.bSpeakerCalib.Location = new System.Drawing.Point(600, 6);
                this.bSpeakerCalib.Name = "bSpeakerCalib";
                this.bSpeakerCalib.Size = new System.Drawing.Size(58, 23);
                this.bSpeakerCalib.TabIndex = 4;
                this.bSpeakerCalib.Text = "Start";
                this.bSpeakerCalib.UseVisualStyleBackColor = true;
                this.bSpeakerCalib.Click += new System.EventHandler(this.bSpeakerCalib_Click);
                // 
                // tabPageProbe
                // 
                this.tabPageProbe.Controls.Add(this.labelProbeCalibration);
                this.tabPageProbe.Controls.Add(this.bProbeCalib);
                this.tabPageProbe.Location = new System.Drawing.Point(4, 22);
                this.tabPageProbe.Name = "tabPageProbe";
                this.tabPageProbe.Padding = new System.Windows.Forms.Padding(3);
                this.tabPageProbe.Size = new System.Drawing.Size(664, 84);
                this.tabPageProbe.TabIndex = 1;
                this.tabPageProbe.Text = "Probe";
                this.tabPageProbe.UseVisualStyleBackColor = true;
                // 
                // labelProbeCalibration
                // 
                this.labelProbeCalibration.AutoSize = true;
                this.labelProbeCalibration.Location = new System.Drawing.Point(6, 11);
                this.labelProbeCalibration.Name = "labelProbeCalibration";
                this.labelProbeCalibration.Size = new System.Drawing.Size(86, 13);
                this.labelProbeCalibration.TabIndex = 15;
                this.labelProbeCalibration.Text = "Probe calibration";
                // 
                // bProbeCalib
                // 
                this.bProbeCalib.Anchor = System.Windows.Forms.AnchorStyles.Top;
                this.bProbeCalib.Location = new System.Drawing.Point(601, 6);
                this.bProbeCalib.Name = "bProbeCalib";
                this.bProbeCalib.Size = new System.Drawing.Size(58, 23);
                this.bProbeCalib.TabIndex = 4;
                this.bProbeCalib.Text = "Start";
                this.bProbeCalib.UseVisualStyleBackColor = true;
                this.bProbeCalib.Click += new System.EventHandler(this.bProbeCalib_Click);
                // 
                // tabPageChirp
                // 
                this.tabPageChirp.Controls.Add(this.label2);
                this.tabPageChirp.Controls.Add(this.bChirpCalib);
                this.tabPageChirp.Location = new System.Drawing.Point(4, 22);
                this.tabPageChirp.Name = "tabPageChirp";
                this.tabPageChirp.Size = new System.Drawing.Size(664, 84);
                this.tabPageChirp.TabIndex = 2;
                this.tabPageChirp.Text = "Chirp";
                this.tabPageChirp.UseVisualStyleBackColor = true;
                // 
                // label2
                // 
                this.label2.AutoSize = true;
                this.label2.Location = new System.Drawing.Point(3, 11);
                this.label2.Name = "label2";
                this.label2.Size = new System.Drawing.Size(176, 13);
                this.label2.TabIndex = 15;
                this.label2.Text = "Chirp calibration reference spectrum";
                // 
                // bChirpCalib
                // 
                this.bChirpCalib.Anchor = System.Windows.Forms.AnchorStyles.Top;
                this.bChirpCalib.Location = new System.Drawing.Point(601, 6);
                this.bChirpCalib.Name = "bChirpCalib";
                this.bChirpCalib.Size = new System.Drawing.Size(58, 23);
                this.bChirpCalib.TabIndex = 4;
                this.bChirpCalib.Text = "Start";
                this.bChirpCalib.UseVisualStyleBackColor = true;
                this.bChirpCalib.Click += new System.EventHandler(this.bChirpCalib_Click);
                // 
                // tabPageCustom
                // 
                this.tabPageCustom.Controls.Add(this.chPlay);
                this.tabPageCustom.Controls.Add(this.comboBoxTitle);
                this.tabPageCustom.Controls.Add(this.bCustomMeasurement);
                this.tabPageCustom.Controls.Add(this.rbVUAWeight);
                this.tabPageCustom.Controls.Add(this.rbVUTimeData);
                this.tabPageCustom.Controls.Add(this.comboBoxIntensity);
                this.tabPageCustom.Location = new System.Drawing.Point(4, 22);
                this.tabPageCustom.Name = "tabPageCustom";
                this.tabPageCustom.Size = new System.Drawing.Size(666, 80);
                this.tabPageCustom.TabIndex = 3;
                this.tabPageCustom.Text = "Custom";
                this.tabPageCustom.UseVisualStyleBackColor = true;
                // 
                // bClose
                // 
                this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.bClose.Location = new System.Drawing.Point(547, 660);
                this.bClose.Name = "bClose";
                this.bClose.Size = new System.Drawing.Size(135, 23);
                this.bClose.TabIndex = 12;
                this.bClose.Text = "Close";
                this.bClose.UseVisualStyleBackColor = true;
                this.bClose.Click += new System.EventHandler(this.bClose_Click);
                // 
                // SignalDebugger
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.CancelButton = this.bClose;
                this.ClientSize = new System.Drawing.Size(693, 693);
                this.Controls.Add(this.bClose);
                this.Controls.Add(this.tabMode);
                this.Controls.Add(this.groupResults);
                this.Controls.Add(this.bPath);
                this.Controls.Add(this.groupEQ);
                this.Controls.Add(this.chLog);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "SignalDebugger";
                this.ShowIcon = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = "SignalDebugger";
                this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SignalDebugger_FormClosing);
                this.groupEQ.ResumeLayout(false);
                this.groupEQ.PerformLayout();
                this.panelFreq.ResumeLayout(false);
                this.panelSide.ResumeLayout(false);
                this.panelSide.PerformLayout();
                this.groupResults.ResumeLayout(false);
                this.groupResults.PerformLayout();
                this.tabMode.ResumeLayout(false);
                this.tabPageRoom.ResumeLayout(false);
                this.tabPageRoom.PerformLayout();
                this.tabPageProbe.ResumeLayout(false);
                this.tabPageProbe.PerformLayout();
                this.tabPageChirp.ResumeLayout(false);
                this.tabPageChirp.PerformLayout();
                this.tabPageCustom.ResumeLayout(false);
                this.tabPageCustom.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }
            #endregion

            /// <summary>
            /// Updates intensity list box items.
            /// </summary>
            /// <param name="level">Start playback intensity.</param>
            private void UpdateIntensityListBox(int level)
            {
                // Clearing first keeps repeated calls from stacking duplicate entries.
                comboBoxIntensity.Items.Clear();

                comboBoxIntensity.SuspendLayout();

                IntensityListBoxItem item;

                // Eleven levels from 40 to 90 in steps of 5; the display text comes from
                // StringResource and Value holds the number used for selection.
                item = new IntensityListBoxItem(StringResource._40_dB, 40);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._45_dB, 45);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._50_dB, 50);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._55_dB, 55);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._60_dB, 60);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._65_dB, 65);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._70_dB, 70);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._75_dB, 75);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._80_dB, 80);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._85_dB, 85);
                comboBoxIntensity.Items.Add(item);
                item = new IntensityListBoxItem(StringResource._90_dB, 90);
                comboBoxIntensity.Items.Add(item);

                // Selects the first item whose Value equals level, so 65 selects index 5; a level
                // not in the list leaves nothing selected.
                for (int i = 0; i < comboBoxIntensity.Items.Count; ++i)
                {
                    item = (comboBoxIntensity.Items[i] as IntensityListBoxItem);
                    if (item.Value == level)
                    {
                        comboBoxIntensity.SelectedIndex = i;
                        break;
                    }
                }

                comboBoxIntensity.ResumeLayout(false);
            }

            /// <summary>
            /// Updates file list box items.
            /// </summary> 
            /// <param name="selectedFile">Selected file.</param>
            private void UpdateFileListBox(string selectedFile)
            {
                // Lists the files in soundFileDirectory whose extension is in fileExtensions,
                // sorted by display name, and selects selectedFile when it is given or otherwise
                // the first entry.
                comboBoxTitle.Items.Clear();

                comboBoxTitle.SuspendLayout();

                if (soundFileDirectory != null)
                {
                    System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(soundFileDirectory);

                    IComparer comparer = new CaseInsensitiveComparer();

                    // A ComboBox that is never shown, with Sorted set, does the sorting by each
                    // item's ToString, which is the file name without extension; its sorted items
                    // are then copied into comboBoxTitle.
                    ComboBox temp = new ComboBox();
                    temp.Sorted = true;

                    foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles())
                    {
                        // The match ignores case, so a file ending in .MCF is listed like one
                        // ending in .mcf.
                        if (Array.BinarySearch(fileExtensions, fileInfo.Extension, comparer) >= 0)
                        {
                            FileListBoxItem newItem = new FileListBoxItem(fileInfo.FullName);
                            temp.Items.Add(newItem);
                        }
                    }

                    for (int i = 0; i < temp.Items.Count; ++i)
                    {
                        comboBoxTitle.Items.Add(temp.Items[i]);
                        // The comparison uses full, lower-cased paths, so a relative or
                        // differently cased selectedFile still matches its entry; null or an empty
                        // string skips matching.
                        if ((selectedFile != null) && (selectedFile != ""))
                            if (System.IO.Path.GetFullPath(selectedFile).ToLower() == (comboBoxTitle.Items[i] as FileListBoxItem).File.ToLower())
                            {
                                comboBoxTitle.SelectedItem = comboBoxTitle.Items[i] as FileListBoxItem;
                            }
                    }
                }

                // With no match the first entry is selected; this runs before the placeholder is
                // added, so the placeholder is never selected.
                if ((comboBoxTitle.Items.Count > 0) && (comboBoxTitle.SelectedItem == null))
                {
                    comboBoxTitle.SelectedIndex = 0;
                }

                if (comboBoxTitle.Items.Count <= 0)
                {
                    // An empty folder leaves a single placeholder item that shows
                    // StringResource.strEmptyList and whose File is null.
                    comboBoxTitle.Items.Add(new FileListBoxItem(true, false));
                }

                comboBoxTitle.ResumeLayout(false);
            }

            /// <summary>
            /// Intensity list box item class.
            /// </summary>
            public class IntensityListBoxItem
            {
                /// <summary>
                /// The combo box displays this text through ToString, while Value carries the
                /// number used for selection.
                /// </summary>
                private readonly string text;
                private readonly int value;

                /// <summary>
                /// Constructor.
                /// </summary>
                /// <param name="Text">Text field.</param>
                /// <param name="Value">Value field.</param>
                public IntensityListBoxItem(String Text, int Value)
                {
                    text = Text;
                    value = Value;
                }

                /// <summary>
                /// ToString function.
                /// </summary>
                /// <returns>Text.</returns>
                public override String ToString()
                {
                    return text;
                }

                /// <summary>
                /// Text field property.
                /// </summary>
                public String Text
                {
                    get { return text; }
                }

                /// <summary>
                /// Value field property.
                /// </summary>
                public int Value
                {
                    get { return value; }
                }
            }

            /// <summary>
            /// File list box item class.
            /// </summary>
            public class FileListBoxItem
            {
                /// <summary>
                /// An item either wraps a full file path or is a marker (Empty or Browse) that has
                /// no path.
                /// </summary>
                private readonly string file;
                public readonly bool Empty;
                public readonly bool Browse;

                /// <summary>
                /// Constructor.
                /// </summary>
                /// <param name="file">File field.</param>
                public FileListBoxItem(String file)
                {
                    this.file = file;
                }

                /// <summary>
                /// Constructor.
                /// </summary>
                /// <param name="empty">Empty flag.</param>
                /// <param name="browse">Browse flag.</param>
                public FileListBoxItem(bool empty, bool browse)
                {
                    // Empty wins when both flags are passed, and a marker item never carries a
                    // path, so IsLegal is false for it.
                    if (empty)
                    {
                        this.Empty = true;
                    }
                    else if (browse)
                    {
                        this.Browse = true;
                    }
                }

                /// <summary>
                /// ToString function.
                /// </summary>
                /// <returns>File.</returns>
                public override String ToString()
                {
                    if (Empty)
                    {
                        return StringResource.strEmptyList;
                    }
                    else if (Browse)
                    {
                        return StringResource.strBrowseDrives;
                    }
                    else
                    {
                        // Shows the file name without folder and extension; a path ending in
                        // song.mcf shows as song.
                        return System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(File, null));
                    }
                }

                /// <summary>
                /// File field property.
                /// </summary>
                public String File
                {
                    get
                    {
                        // File, FileName and Directory all return null for marker items or an
                        // empty path, so callers must check for null.
                        if (!IsLegal)
                        {
                            return null;
                        }

                        return file;
                    }
                }

                /// <summary>
                /// File name field property.
                /// </summary>
                public String FileName
                {
                    get
                    {
                        if (!IsLegal)
                        {
                            return null;
                        }

                        return System.IO.Path.GetFileName(file);
                    }
                }

                /// <summary>
                /// Directory field property.
                /// </summary>
                public string Directory
                {
                    get
                    {
                        if (!IsLegal)
                        {
                            return null;
                        }

                        return System.IO.Path.GetDirectoryName(file);
                    }
                }

                /// <summary>
                /// Is legal flag.
                /// </summary>
                public bool IsLegal
                {
                    get
                    {
                        // Legal means a real item with a non-empty path; the file's existence is
                        // not checked.
                        if (Browse || Empty)
                        {
                            return false;
                        }

                        if ((file == null) || (file.Length < 1))
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }

        #endregion Private Methods

        #region Internal Class Vector21Editor

            /// <summary>
            /// Row of 21 text boxes, one per frequency from 100 to 10k, that displays an int array;
            /// any cell whose value equals InvalidLevel shows X.
            /// </summary>
            internal class Vector21Editor : UserControl
            {
                #region Members

                    /// <summary>
                    /// Marker for a missing value; UpdateValueCells shows it as X.
                    /// </summary>
                    private const int InvalidLevel = -32767;
                    /// <summary>
                    /// Cells in the order of the values array: index 0 is t100 and index 20 is
                    /// t10000.
                    /// </summary>
                    private List<TextBox> valueCells;
                    private int[] values;
                    private TextBox t100;
                    private TextBox t125;
                    private TextBox t200;
                    private TextBox t160;
                    private TextBox t500;
                    private TextBox t400;
                    private TextBox t315;
                    private TextBox t250;
                    private TextBox t3150;
                    private TextBox t2500;
                    private TextBox t2000;
                    private TextBox t1600;
                    private TextBox t1250;
                    private TextBox t1000;
                    private TextBox t800;
                    private TextBox t630;
                    private TextBox t4000;
                    private TextBox t6300;
                    private TextBox t5000;
                    private TextBox t8000;
                    private TextBox t10000;
                    private Panel panelLevels;

                #endregion Members

                #region Constructors
                
                    /// <summary>
                    /// Order matters: the text boxes must exist before AssignValueCells lists them,
                    /// and values must exist before UpdateValueCells reads them; the result
                    /// replaces the designer text 888 with X in every cell.
                    /// </summary>
                    public Vector21Editor()
                    {
                        InitializeComponent();
                        AssignValueCells();
                        CreateInvalidValues();
                        UpdateValueCells();
                    }

                #endregion Constructors

                #region Private Methods

                    private void CreateInvalidValues()
                    {
                        values = new int[21];
                        for (int i = 0; i < 21; ++i)
                            values[i] = InvalidLevel;
                    }

                    private void AssignValueCells()
                    {
                        valueCells = new List<TextBox>();
                        // This list, not the order in which the designer adds the boxes to the
                        // panel, decides which array index goes to which cell.
                        valueCells.Add(t100); valueCells.Add(t125); valueCells.Add(t160); valueCells.Add(t200);
                        valueCells.Add(t250); valueCells.Add(t315); valueCells.Add(t400); valueCells.Add(t500);
                        valueCells.Add(t630); valueCells.Add(t800); valueCells.Add(t1000); valueCells.Add(t1250);
                        valueCells.Add(t1600); valueCells.Add(t2000); valueCells.Add(t2500); valueCells.Add(t3150);
                        valueCells.Add(t4000); valueCells.Add(t5000); valueCells.Add(t6300); valueCells.Add(t8000);
                        valueCells.Add(t10000);
                    }

                    private void UpdateValueCells()
                    {
                        // Reads values[i] for each of the 21 cells, so the array must hold at
                        // least 21 entries; any extra entries are ignored.
                        for (int i = 0; i < valueCells.Count; ++i)
                        {
                            valueCells[i].Text = (values[i] != InvalidLevel)
                                ? values[i].ToString() : "X";
                        }
                    }

                #endregion Private Methods

                #region Public Methods

                    /// <summary>
                    /// The setter keeps the caller's array itself and redraws, and null resets
                    /// every cell to InvalidLevel; the getter returns that same array, so changes
                    /// made to it show only after the next set.
                    /// </summary>
                    public int[] Values
                    {
                        get
                        {
                            return values;
                        }
                        set
                        {
                            if (value == null)
                                CreateInvalidValues();
                            else
                                values = value;
                            UpdateValueCells();
                        }
                    }
                
                    /// <summary>
                    /// The getter reads the first cell's colour, and the setter writes the colour
                    /// to every cell.
                    /// </summary>
                    public Color ValueColor
                    {
                        get { return valueCells[0].ForeColor; }
                        set
                        {
                            foreach (TextBox tb in valueCells)
                            {
                                tb.ForeColor = value;
                            }
                        }
                    }

                    public bool Editable
                    {
                        set
                        {
                            // When a row becomes read-only, each cell also gets a WhiteSmoke
                            // background, matching the form's read-only text boxes.
                            const bool VisibleNummbersAreDarker = true;

                            foreach (TextBox tb in valueCells)
                            {
                                tb.ReadOnly = !value;

                                if ((VisibleNummbersAreDarker) && (!value))
                                {
                                    tb.BackColor = Color.WhiteSmoke;
                                }
                            }
                        }
                    }

                #endregion Public Methods

                #region Dispose
                /// <summary>
                /// Only forwards to UserControl, which disposes the panel and text boxes.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                    base.Dispose(disposing);
                }
                #endregion

                #region InitializeComponent
                /// <summary>
                /// Required method for Designer support - do not modify
                /// the contents of this method with the code editor.
                /// </summary>
                private void InitializeComponent()
                {
                    this.t100 = new System.Windows.Forms.TextBox();
                    this.t125 = new System.Windows.Forms.TextBox();
                    this.t160 = new System.Windows.Forms.TextBox();
                    this.t200 = new System.Windows.Forms.TextBox();
                    this.t250 = new System.Windows.Forms.TextBox();
                    this.t315 = new System.Windows.Forms.TextBox();
                    this.t400 = new System.Windows.Forms.TextBox();
                    this.t500 = new System.Windows.Forms.TextBox();
                    this.t630 = new System.Windows.Forms.TextBox();
                    this.t800 = new System.Windows.Forms.TextBox();
                    this.t1000 = new System.Windows.Forms.TextBox();
                    this.t1250 = new System.Windows.Forms.TextBox();
                    this.t1600 = new System.Windows.Forms.TextBox();
                    this.t2000 = new System.Windows.Forms.TextBox();
                    this.t2500 = new System.Windows.Forms.TextBox();
                    this.t3150 = new System.Windows.Forms.TextBox();
                    this.t4000 = new System.Windows.Forms.TextBox();
                    this.t5000 = new System.Windows.Forms.TextBox();
                    this.t6300 = new System.Windows.Forms.TextBox();
                    this.t8000 = new System.Windows.Forms.TextBox();
                    this.t10000 = new System.Windows.Forms.TextBox();
                    this.panelLevels = new System.Windows.Forms.Panel();
                    this.panelLevels.SuspendLayout();
                    this.SuspendLayout();
                    // 
                    // t100
                    // 
                    this.t100.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t100.Location = new System.Drawing.Point(1, 2);
                    this.t100.Name = "t100";
                    this.t100.Size = new System.Drawing.Size(30, 20);
                    this.t100.TabIndex = 0;
                    this.t100.Tag = "100";
                    this.t100.Text = "888";
                    this.t100.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t125
                    // 
                    this.t125.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t125.Location = new System.Drawing.Point(32, 2);
                    this.t125.Name = "t125";
                    this.t125.Size = new System.Drawing.Size(30, 20);
                    this.t125.TabIndex = 1;
                    this.t125.Tag = "125";
                    this.t125.Text = "888";
                    this.t125.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t160
                    // 
                    this.t160.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t160.Location = new System.Drawing.Point(63, 2);
                    this.t160.Name = "t160";
                    this.t160.Size = new System.Drawing.Size(30, 20);
                    this.t160.TabIndex = 2;
                    this.t160.Tag = "160";
                    this.t160.Text = "888";
                    this.t160.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t200
                    // 
                    this.t200.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t200.Location = new System.Drawing.Point(94, 2);
                    this.t200.Name = "t200";
                    this.t200.Size = new System.Drawing.Size(30, 20);
                    this.t200.TabIndex = 3;
                    this.t200.Tag = "200";
                    this.t200.Text = "888";
                    this.t200.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t250
                    // 
                    this.t250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t250.Location = new System.Drawing.Point(125, 2);
                    this.t250.Name = "t250";
                    this.t250.Size = new System.Drawing.Size(30, 20);
                    this.t250.TabIndex = 4;
                    this.t250.Tag = "250";
                    this.t250.Text = "888";
                    this.t250.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t315
                    // 
                    this.t315.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t315.Location = new System.Drawing.Point(156, 2);
                    this.t315.Name = "t315";
                    this.t315.Size = new System.Drawing.Size(30, 20);
                    this.t315.TabIndex = 5;
                    this.t315.Tag = "315";
                    this.t315.Text = "888";
                    this.t315.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t400
                    // 
                    this.t400.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t400.Location = new System.Drawing.Point(187, 2);
                    this.t400.Name = "t400";
                    this.t400.Size = new System.Drawing.Size(30, 20);
                    this.t400.TabIndex = 6;
                    this.t400.Tag = "400";
                    this.t400.Text = "888";
                    this.t400.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t500
                    // 
                    this.t500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t500.Location = new System.Drawing.Point(218, 2);
                    this.t500.Name = "t500";
                    this.t500.Size = new System.Drawing.Size(30, 20);
                    this.t500.TabIndex = 7;
                    this.t500.Tag = "500";
                    this.t500.Text = "888";
                    this.t500.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t630
                    // 
                    this.t630.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t630.Location = new System.Drawing.Point(249, 2);
                    this.t630.Name = "t630";
                    this.t630.Size = new System.Drawing.Size(30, 20);
                    this.t630.TabIndex = 8;
                    this.t630.Tag = "630";
                    this.t630.Text = "888";
                    this.t630.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t800
                    // 
                    this.t800.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t800.Location = new System.Drawing.Point(280, 2);
                    this.t800.Name = "t800";
                    this.t800.Size = new System.Drawing.Size(30, 20);
                    this.t800.TabIndex = 9;
                    this.t800.Tag = "800";
                    this.t800.Text = "888";
                    this.t800.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t1000
                    // 
                    this.t1000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t1000.Location = new System.Drawing.Point(314, 2);
                    this.t1000.Name = "t1000";
                    this.t1000.Size = new System.Drawing.Size(30, 20);
                    this.t1000.TabIndex = 10;
                    this.t1000.Tag = "1000";
                    this.t1000.Text = "888";
                    this.t1000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t1250
                    // 
                    this.t1250.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t1250.Location = new System.Drawing.Point(348, 2);
                    this.t1250.Name = "t1250";
                    this.t1250.Size = new System.Drawing.Size(30, 20);
                    this.t1250.TabIndex = 11;
                    this.t1250.Tag = "1250";
                    this.t1250.Text = "888";
                    this.t1250.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t1600
                    // 
                    this.t1600.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t1600.Location = new System.Drawing.Point(379, 2);
                    this.t1600.Name = "t1600";
                    this.t1600.Size = new System.Drawing.Size(30, 20);
                    this.t1600.TabIndex = 12;
                    this.t1600.Tag = "1600";
                    this.t1600.Text = "888";
                    this.t1600.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t2000
                    // 
                    this.t2000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t2000.Location = new System.Drawing.Point(410, 2);
                    this.t2000.Name = "t2000";
                    this.t2000.Size = new System.Drawing.Size(30, 20);
                    this.t2000.TabIndex = 13;
                    this.t2000.Tag = "2000";
                    this.t2000.Text = "888";
                    this.t2000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t2500
                    // 
                    this.t2500.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t2500.Location = new System.Drawing.Point(441, 2);
                    this.t2500.Name = "t2500";
                    this.t2500.Size = new System.Drawing.Size(30, 20);
                    this.t2500.TabIndex = 14;
                    this.t2500.Tag = "2500";
                    this.t2500.Text = "888";
                    this.t2500.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t3150
                    // 
                    this.t3150.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t3150.Location = new System.Drawing.Point(472, 2);
                    this.t3150.Name = "t3150";
                    this.t3150.Size = new System.Drawing.Size(30, 20);
                    this.t3150.TabIndex = 15;
                    this.t3150.Tag = "3150";
                    this.t3150.Text = "888";
                    this.t3150.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t4000
                    // 
                    this.t4000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t4000.Location = new System.Drawing.Point(503, 2);
                    this.t4000.Name = "t4000";
                    this.t4000.Size = new System.Drawing.Size(30, 20);
                    this.t4000.TabIndex = 12;
                    this.t4000.Tag = "4000";
                    this.t4000.Text = "888";
                    this.t4000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t5000
                    // 
                    this.t5000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t5000.Location = new System.Drawing.Point(534, 2);
                    this.t5000.Name = "t5000";
                    this.t5000.Size = new System.Drawing.Size(30, 20);
                    this.t5000.TabIndex = 13;
                    this.t5000.Tag = "5000";
                    this.t5000.Text = "888";
                    this.t5000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t6300
                    // 
                    this.t6300.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t6300.Location = new System.Drawing.Point(565, 2);
                    this.t6300.Name = "t6300";
                    this.t6300.Size = new System.Drawing.Size(30, 20);
                    this.t6300.TabIndex = 14;
                    this.t6300.Tag = "6300";
                    this.t6300.Text = "888";
                    this.t6300.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t8000
                    // 
                    this.t8000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t8000.Location = new System.Drawing.Point(596, 2);
                    this.t8000.Name = "t8000";
                    this.t8000.Size = new System.Drawing.Size(30, 20);
                    this.t8000.TabIndex = 15;
                    this.t8000.Tag = "8000";
                    this.t8000.Text = "888";
                    this.t8000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // t10000
                    // 
                    this.t10000.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                    this.t10000.Location = new System.Drawing.Point(627, 2);
                    this.t10000.Name = "t10000";
                    this.t10000.Size = new System.Drawing.Size(30, 20);
                    this.t10000.TabIndex = 14;
                    this.t10000.Tag = "10000";
                    this.t10000.Text = "888";
                    this.t10000.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                    // 
                    // panelLevels
                    // 
                    this.panelLevels.Controls.Add(this.t100);
                    this.panelLevels.Controls.Add(this.t125);
                    this.panelLevels.Controls.Add(this.t8000);
                    this.panelLevels.Controls.Add(this.t160);
                    this.panelLevels.Controls.Add(this.t3150);
                    this.panelLevels.Controls.Add(this.t200);
                    this.panelLevels.Controls.Add(this.t10000);
                    this.panelLevels.Controls.Add(this.t250);
                    this.panelLevels.Controls.Add(this.t6300);
                    this.panelLevels.Controls.Add(this.t315);
                    this.panelLevels.Controls.Add(this.t2500);
                    this.panelLevels.Controls.Add(this.t400);
                    this.panelLevels.Controls.Add(this.t5000);
                    this.panelLevels.Controls.Add(this.t500);
                    this.panelLevels.Controls.Add(this.t2000);
                    this.panelLevels.Controls.Add(this.t630);
                    this.panelLevels.Controls.Add(this.t4000);
                    this.panelLevels.Controls.Add(this.t800);
                    this.panelLevels.Controls.Add(this.t1600);
                    this.panelLevels.Controls.Add(this.t1000);
                    this.panelLevels.Controls.Add(this.t1250);
                    this.panelLevels.Dock = System.Windows.Forms.DockStyle.Top;
                    this.panelLevels.Location = new System.Drawing.Point(0, 20);
                    this.panelLevels.Name = "panelLevels";
                    this.panelLevels.Size = new System.Drawing.Size(660, 25);
                    this.panelLevels.TabIndex = 17;
                    // 
                    // Vector21Editor
                    // 
                    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    this.Controls.Add(this.panelLevels);
                    this.Name = "Vector21Editor";
                    this.Size = new System.Drawing.Size(660, 25);
                    this.panelLevels.ResumeLayout(false);
                    this.panelLevels.PerformLayout();
                    this.ResumeLayout(false);
                }
                #endregion
            }

        #endregion Internal Class Vector21Editor

        #region Private Delegates

            private delegate void BoolDelegate(bool value);

            private delegate void VoidDelegate();

        #endregion Private Delegates
    }
}
