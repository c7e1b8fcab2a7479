/*
 * Runs a dialog for listening at the eardrum or in the coupler. The user picks a source (live
 * microphone, sound file or recording), an ear, a file intensity and a level, and the dialog
 * drives an injected monitoring object through start, pause, resume and stop. The three source
 * checkboxes act as one exclusive group, and each one sets the monitoring object's SoundSource.
 * When the source is a file, the dialog also loads the chosen file into the shared sound control
 * and computes its attenuation, and it plays or stops that control alongside the monitoring
 * object. The currentState field records the play state, and StopPlaying puts both sides back to a
 * consistent stopped state.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Rem.Data.StateStore;
using SoundControl = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using MediaConfiguration = IxbeVel.MediaConfiguration;

//Probe Tube Monitoring

namespace BriteMex.Plugin.Rem.UI.Process
{
    public class ProbeTubeMonitoring : MeasureForm
    {
        #region Main.Elements
        /// <summary>
        /// Every play, pause, resume, stop, source, side and volume change made in this dialog is
        /// forwarded to this object.
        /// </summary>
        private Logic.IProbeTubeMonitoring ptm = null;
        /// <summary>
        /// This is the dialog's own record of the play state, kept apart from soundControl.State.
        /// btnPlay_Click branches on it, and StopPlaying sets it back to Stopped.
        /// </summary>
        SoundUtility.PlayState currentState = SoundUtility.PlayState.Stopped;
        #endregion

        internal class Signal
        {
            #region Classes
            /// <summary>
            /// Pairs the displayed text with a level value, and ToString returns the text so the
            /// combo box shows it. A negative Value marks the soft, average or loud variant of that
            /// absolute level, and SetVolume decodes it.
            /// </summary>
            public class IntensityListBoxItem
            {
                private readonly string text;
                private readonly int value;

                public IntensityListBoxItem(string Text, int Value)
                {
                    this.text = Text;
                    this.value = Value;
                }

                public override string ToString()
                {
                    return text;
                }

                public string Text { get { return text; } }
                public int Value { get { return value; } }
            }
            /// <summary>
            /// Holds either a file path or a placeholder row. The placeholder is the empty-list or
            /// browse-drives row, and it carries no path.
            /// </summary>
            public class FileListBoxItem
            {
                private readonly string file = null;
                public readonly bool Empty = false;
                public readonly bool Browse = false;

                public FileListBoxItem(String file)
                {
                    this.file = file;
                }
                /// <summary>
                /// If both flags are true, the item is the empty placeholder. If both are false,
                /// the item has no path and IsLegal reports false.
                /// </summary>
                public FileListBoxItem(bool empty, bool browse)
                {
                    if (empty)
                    {
                        Empty = true;
                    }
                    else if (browse)
                    {
                        Browse = true;
                    }
                }

                public override string ToString()
                {
                    if (Empty) return StringResource.strEmptyList;
                    if (Browse) return StringResource.strBrowseDrives;

                    // Takes the extension off first and then the directory, so "sounds/speech.mcf"
                    // is shown as "speech".
                    return Path.GetFileName(Path.ChangeExtension(File, null));
                }

                /// <summary>
                /// File, FileName and Directory all return null for a placeholder or an empty path,
                /// so callers must be ready for null.
                /// </summary>
                public string File
                {
                    get
                    {
                        if (!IsLegal)
                            return null;
                        else
                            return file;
                    }
                }
                public string FileName
                {
                    get
                    {
                        if (!IsLegal)
                            return null;
                        else
                            return Path.GetFileName(file);
                    }
                }
                public string Directory
                {
                    get
                    {
                        if (!IsLegal)
                            return null;
                        else
                            return Path.GetDirectoryName(file);
                    }
                }
                /// <summary>
                /// An item is legal only when it is not a placeholder and its path is a non-empty
                /// string.
                /// </summary>
                public bool IsLegal
                {
                    get
                    {
                        if (Browse || Empty) return false;
                        if (file == null || file.Length < 1) return false;
                        return true;
                    }
                }
            }
            #endregion
        }

        private string tcOn = null;
        private string tcOff = null;
        private string soundFileDirectory = null;
        /// <summary>
        /// Array.BinarySearch searches this array, so it must stay sorted under the
        /// case-insensitive comparer if more extensions are added.
        /// </summary>
        private string[] fileExtensions = null;
        private IContainer components;
        private System.Windows.Forms.Button btnPlay;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ImageList imageListPlayPause;
        private System.Windows.Forms.ImageList imageListStop;
        private System.Windows.Forms.Label labelEar;
        private System.Windows.Forms.ComboBox comboBoxEar;
        private System.Windows.Forms.Timer timerPause;
        private System.Windows.Forms.ComboBox comboBoxIntensity;
        private Label labelIntensity;
        private Label labelTitle;
        private ComboBox comboBoxTitle;
        private Label labelDuration;
        private TrackBar trackBarLevel;
        private Label label1;
        private ImageList imageListSource;
        private CheckBox buttonSourceLive;
        private CheckBox buttonSourceFile;
        private CheckBox buttonSourceRec;
        private ToolTip toolTip;
        private Label labelRecording;
        private Button closeButton;
        /// <summary>
        /// InitSoundControl sets currentSignalType and currentSoundLevelRMS from the interpreted
        /// media file, and SetVolume reads them. Until a file has been interpreted, both hold their
        /// default values.
        /// </summary>
        private MediaConfiguration.SignalType currentSignalType;
        private int currentSoundLevelRMS;
        /// <summary>
        /// When true, the ear combo box must stay locked. This happens in coupler mode or when only
        /// one ear has a valid probe, and every re-enabling branch checks this flag.
        /// </summary>
        private bool oneEarOnly = false;
        /// <summary>
        /// Set when neither ear has a usable probe. The Shown handler then closes the dialog.
        /// </summary>
        private bool noValidProbe = false;
        /// <summary>
        /// The shared sound control from PlayerControl. The constructor switches it to the
        /// Probetube context before anything else uses it.
        /// </summary>
        Logic.SoundControl.RemSoundControl soundControl;
        FittingMode fittingMode;

        /// <summary>
        /// The device configuration is handed to the monitoring object first. InitializeComponent
        /// must run before any control is touched.
        /// </summary>
        public ProbeTubeMonitoring(Logic.IProbeTubeMonitoring ptm, FittingMode fittingMode)
        {
            ptm.DeviceConfiguration = LogicSingleton.ServiceInterface.PlayerControl.GetValidatedDeviceConfiguration();
            this.ptm = ptm;
            this.ptm.OnPlaybackStopped += soundControl_PlayingAutoStopped;

            soundControl = LogicSingleton.ServiceInterface.PlayerControl.SoundControl;
            soundControl.CurrentContext = Logic.SoundControl.RemSoundControl.Context.Probetube;
            this.fittingMode = fittingMode;

            InitializeComponent();

            if (fittingMode == FittingMode.EardrumFitting)
            {
                this.Text = StringResource.strListenAtTheEardrum;

                // Probe validity is read once, at construction. It is not checked again if
                // calibration changes while the dialog is open.
                var hasLeft = CheckProbe(EarStates.Left);
                var hasRight = CheckProbe(EarStates.Right);

                if (hasLeft == false && hasRight == false)
                {
                    LogicSingleton.ShowWarningDialog(ErrorCode.NoValidProbeFoundInTheSelectedEar,
                                                     "No valid probes found",
                                                     MessageBoxButtons.OK);
                    noValidProbe = true;
                    // This early return skips the rest of the set-up, including the list filling
                    // and the source selection. The dialog is only kept alive until the Shown
                    // handler closes it.
                    return;
                }
                // If only one ear is valid, Side is forced to that ear. If both are valid, the
                // side already held by the monitoring object is kept.
                if (hasLeft == false)
                {
                    ptm.Side = Ear.Right;
                }
                if (hasRight == false)
                {
                    ptm.Side = Ear.Left;
                }

                comboBoxEar.Enabled = hasLeft & hasRight;
                oneEarOnly = !comboBoxEar.Enabled;
            }
            else if (fittingMode == FittingMode.CouplerFitting)
            {
                this.Text = StringResource.strListenInTheCoupler;
                comboBoxEar.Visible = false;
                labelEar.Visible = false;
                oneEarOnly = true;
            }

            labelRecording.Visible = false;

            LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionStateChanged += ConnectionStateChanged; 

            tcOn = StringResource.tcOn;
            tcOff = StringResource.tcOff;

            soundFileDirectory = Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory,
                Data.Configuration.ReadOnly.Instance.LanguageSpecific.DefaultSoundPath);
            fileExtensions = new string[] { ".mcf" };

            // The value 65 selects the plain 65 dB item and not the 65 dB average item, whose
            // Value is -65.
            UpdateIntensityListBox(65);
            // With no file preselected, the first file found is selected, or the empty placeholder
            // if the directory has no matching file.
            UpdateFileListBox(null);

            // Setting Checked raises buttonSourceLive_CheckedChanged. That handler stops playback,
            // disables the file controls and sets the source to Microphone.
            buttonSourceLive.Checked = true;

            Diagnostics.TrackingAnalyst.Instance.TrackFeature( string.Format("PmmProbeMonitoring.{0}", fittingMode.ToString()));
        }

        /// <summary>
        /// Casts the service interface to the tube calibration interface and accepts a probe only
        /// when its extended status is StatusOK. Any ear value other than Left or Right throws.
        /// </summary>
        bool CheckProbe(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                case EarStates.Right:
                    // Only a probe whose extended status is StatusOK counts as usable.
                    if (((Shared.Vsm.Logic.ServiceInterface.ITubeCalibration)LogicSingleton.ServiceInterface).GetProbeCalibration(ear).ProbeStatusExt == ProbeStatusExt.StatusOK)
                    {
                        return true;
                    }
                    return false;
                default:
                    throw new Exception("CheckProbe: invalid side param");
            }
        }

        private void ProbeMonitoring_Load(object sender, EventArgs e)
        {
            // The Ear enum value is used directly as the item index, so the item order in
            // comboBoxEar must match the order of the enum. The handler is attached only after
            // this assignment, so the initial selection is not written back to the monitoring
            // object.
            comboBoxEar.SelectedIndex = (int)ptm.Side;
            comboBoxEar.SelectedIndexChanged += new EventHandler(comboboxEarSide_SelectedIndexChanged);
            // Puts the buttons, the timer and the Rec availability into their stopped state before
            // the first user action.
            StopPlaying();
        }
        
        private void ProbeMonitoring_FormClosing(object sender, EventArgs e)
        {
            if (currentState != SoundUtility.PlayState.Stopped)
            {
                StopPlaying();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Playback is stopped before the monitoring object is closed and its recording
            // deleted. The base OnClosed runs last.
            StopPlaying();
            ptm.Close();
            ptm.DeleteRecording();
            base.OnClosed(e);
        }

        /// <summary>
        /// One button cycles the states. From Stopped it starts playback, from Paused it resumes,
        /// and from Playing it pauses. The ifs run in sequence on a state that has not changed yet,
        /// so the Paused and Stopped branches both go on into the "not Playing" block, where start
        /// decides the outcome. A resume leaves start true.
        /// </summary>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            bool start = true;
            SoundUtility.PlayState previousState = currentState;

            if (currentState == SoundUtility.PlayState.Paused)
            {
                if (ptm.SoundSource == SoundControl.SoundSource.File)
                {
                    SoundControl_Play();
                }
                ptm.Resume();
            }

            if (currentState == SoundUtility.PlayState.Stopped)
            {
                if (ptm.SoundSource == SoundControl.SoundSource.File)
                {
                    // For a file source the sound control starts before the monitoring object
                    // does. If Start then returns false, the failure branch below stops the sound
                    // control again.
                    SoundControl_Play();
                }
                start = ptm.Start();
            }

            if (currentState != SoundUtility.PlayState.Playing)
            {
                if (start)
                {
                    if (ptm.SoundSource == SoundControl.SoundSource.Record)
                    {
                        ptm.OnPlaybackStopped += soundControl_PlayingAutoStopped;
                    }

                    currentState = SoundUtility.PlayState.Playing;

                    btnPlay.ImageIndex = 1;

                    timerPause.Enabled = false;
                    timerPause.Stop();

                    labelRecording.Visible = (ptm.SoundSource != SoundControl.SoundSource.Record);

                    // Only a fresh start locks the ear and enables Stop. Resuming from a pause
                    // leaves those controls as they were.
                    if (previousState == SoundUtility.PlayState.Stopped)
                    {
                        comboBoxEar.Enabled = false;
                        btnStop.Enabled = true;
                    }
                }
                else
                {
                    // Start failed, so both sides are rolled back and currentState stays Stopped.
                    ptm.Stop();

                    if (soundControl.State != SoundUtility.PlayState.Stopped)
                    {
                        SoundControl_Stop();
                    }
                }
            }
            else
            {
                ptm.Pause();

                if (ptm.SoundSource == SoundControl.SoundSource.File)
                {
                    soundControl.Pause();
                }

                // While paused, the timer makes the play button image blink. timer1_Tick toggles
                // the image.
                timerPause.Enabled = true;
                timerPause.Start();

                btnPlay.ImageIndex = 1;
                currentState = SoundUtility.PlayState.Paused;

                labelRecording.Visible = false;
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StopPlaying();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void comboboxEarSide_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is cast straight to Ear, which matches the mapping used in Load.
            ptm.Side = (Ear)comboBoxEar.SelectedIndex;
        }

        private void comboBoxIntensity_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Intensity affects only file playback. For the other sources a change is ignored
            // until the File source is chosen, and InitSoundControl then applies it through
            // SetVolume.
            if (ptm.SoundSource != SoundControl.SoundSource.File)
                return;

            SetVolume();
        }

        private void comboBoxTitle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ptm.SoundSource != SoundControl.SoundSource.File)
            {
                return;
            }
            else if (currentState != SoundUtility.PlayState.Stopped)
            {
                // A new title cannot be swapped in while playing. Playback is stopped first, and
                // the new file is then interpreted and loaded.
                StopPlaying();                
            }

            InitSoundControl();
        }

        private void trackBarLevel_ValueChanged(object sender, System.EventArgs e)
        {
            // The raw trackbar position goes to the monitoring object as its volume, with no
            // scaling here.
            ptm.Volume = trackBarLevel.Value;
        }

        private delegate void TimeSpanDelegate(TimeSpan ts);

        /// <summary>
        /// This event can arrive off the UI thread, so Invoke moves the label update onto it.
        /// Invoke needs a window handle, which is why IsHandleCreated is checked first. Any
        /// exception from the call is traced and not thrown again.
        /// </summary>
        void soundControl_RemainingTimeChanged(object sender, BriteMex.Plugin.EventArgs<TimeSpan> e)
        {
            try
            {
                if (this.IsHandleCreated)
                {
                    this.Invoke(new TimeSpanDelegate(UpdateDuration), e.Value);
                }
            }
            catch (Exception ex)
            {
                Diagnostics.OdsTrace.Instance.TraceException(ex, false);
            }
        }

        private delegate void VoidDelegate();

        /// <summary>
        /// This one handler serves both the monitoring object's OnPlaybackStopped event and the
        /// sound control's PlayingAutoStopped event. Either event runs StopPlaying on the UI
        /// thread.
        /// </summary>
        void soundControl_PlayingAutoStopped(object sender, EventArgs e)
        {
            try
            {
                if (this.IsHandleCreated)
                {
                    this.Invoke(new VoidDelegate(StopPlaying));
                }
            }
            catch (Exception ex)
            {
                Diagnostics.OdsTrace.Instance.TraceException(ex, false);
            }
        }

        void RuntimeState_DeviceConnectionStateChanged(MeasurementDevice measurementDevice, Shared.Vsm.Types.ConnectionState connectionState)
        {
            // A disconnected device closes the dialog. OnClosed then stops playback and releases
            // the monitoring object.
            if (connectionState == Shared.Vsm.Types.ConnectionState.Disconnected)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Each source handler returns at once when its box is being unchecked. Because of this,
        /// clearing the other two boxes re-enters their handlers without doing anything, and the
        /// boxes behave like radio buttons.
        /// </summary>
        private void buttonSourceLive_CheckedChanged(object sender, EventArgs e)
        {
            if (!buttonSourceLive.Checked)
                return;

            StopPlaying();

            buttonSourceFile.Checked = false;
            buttonSourceRec.Checked = false;

            comboBoxIntensity.Enabled = false;
            comboBoxTitle.Enabled = false;

            if (!comboBoxEar.Enabled && !oneEarOnly)
            {
                comboBoxEar.Enabled = true;
            }

            // The SoundSource is set last, after playback has been stopped under the old source.
            ptm.SoundSource = SoundControl.SoundSource.Microphone;
        }

        private void buttonSourceFile_CheckedChanged(object sender, EventArgs e)
        {
            if (!buttonSourceFile.Checked)
                return;

            // The selected file is interpreted and loaded into the sound control before the source
            // is switched, so the file is ready when Play is pressed.
            InitSoundControl();

            if (currentState != SoundUtility.PlayState.Stopped)
            {
                StopPlaying();
            }

            buttonSourceLive.Checked = false;
            buttonSourceRec.Checked = false;
            
            comboBoxIntensity.Enabled = true;
            comboBoxTitle.Enabled = true;

            if (!comboBoxEar.Enabled && !oneEarOnly)
            {
                comboBoxEar.Enabled = true;
            }
            
            ptm.SoundSource = SoundControl.SoundSource.File;
        }

        private void buttonSourceRec_CheckedChanged(object sender, EventArgs e)
        {
            if (!buttonSourceRec.Checked)
                return;
            
            StopPlaying();

            buttonSourceLive.Checked = false;
            buttonSourceFile.Checked = false;
            
            // Recording playback takes neither intensity, title nor ear. All three controls are
            // locked while this source is selected.
            comboBoxIntensity.Enabled = false;
            
            comboBoxTitle.Enabled = false;
            if (comboBoxEar.Enabled)
            {
                comboBoxEar.Enabled = false;
            }

            ptm.SoundSource = SoundControl.SoundSource.Record;
        }

        private void UpdateRecSourceAvailability()
        {
            // The Rec source can be chosen only when the monitoring object reports that a
            // recording exists. This is refreshed at the end of each StopPlaying.
            buttonSourceRec.Enabled = ptm.IsRecordingAvailable;
        }

        /// <summary>
        /// Formats the time as minutes:seconds with two-digit seconds, so 65 s gives "1:05" and 72
        /// s gives "1:12". Only the Minutes component is used, so 1 h 2 min 3 s shows as "2:03".
        /// </summary>
        private void UpdateDuration(TimeSpan ts)
        {
            if (ts.Seconds < 10)
            {
                labelDuration.Text = ts.Minutes + ":0" + ts.Seconds;
            }
            else
            {
                labelDuration.Text = ts.Minutes + ":" + ts.Seconds;
            }
        }

        void SoundControl_Play()
        {
            soundControl.Play();

            // The context event handlers are added on each play and removed by SoundControl_Stop.
            soundControl.ContextEvents.PlayingAutoStopped += soundControl_PlayingAutoStopped;
            soundControl.ContextEvents.RemainingTimeChanged += soundControl_RemainingTimeChanged;
        }

        void SoundControl_Stop()
        {
            // The handlers are detached before Stop is called, so events raised from then on no
            // longer reach the dialog.
            soundControl.ContextEvents.PlayingAutoStopped -= soundControl_PlayingAutoStopped;
            soundControl.ContextEvents.RemainingTimeChanged -= soundControl_RemainingTimeChanged;

            soundControl.Stop();
        }

        /// <summary>
        /// Can be called in any state. It stops the sound control only if that control is running,
        /// and it stops the monitoring object only if the dialog thinks it is playing or paused. It
        /// then resets the buttons, the blink timer, the ear lock, the state and the Rec
        /// availability.
        /// </summary>
        private void StopPlaying()
        {
            if (soundControl.State != SoundUtility.PlayState.Stopped)
            {
                SoundControl_Stop();
            }
            if (currentState != SoundUtility.PlayState.Stopped)
            {
                ptm.Stop();

                if (ptm.SoundSource == SoundControl.SoundSource.Record)
                {
                    ptm.OnPlaybackStopped += soundControl_PlayingAutoStopped;
                }

                labelRecording.Visible = false;
            }

            // Image 0 is the play icon, and Stop is disabled because nothing is running.
            btnPlay.ImageIndex = 0;
            btnStop.Enabled = false;

            timerPause.Stop();
            timerPause.Enabled = false;

            if (!comboBoxEar.Enabled && !oneEarOnly)
            {
                comboBoxEar.Enabled = true;
            }

            currentState = SoundUtility.PlayState.Stopped;

            UpdateRecSourceAvailability();
        }

        /// <summary>
        /// Rebuilds a fixed list. Value 0 means off, and a negative value marks the soft, average
        /// or loud variant of that level. The first item whose Value equals level is selected. If
        /// none matches, the cleared combo box is left with no selection.
        /// </summary>
        private void UpdateIntensityListBox(int level)
        {
            int i;

            comboBoxIntensity.Items.Clear();
            comboBoxIntensity.SuspendLayout();

            Signal.IntensityListBoxItem item;

            item = new Signal.IntensityListBoxItem(StringResource.tcOff, (int)0);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._40_dB, (int)40);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._45_dB, (int)45);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._50_dB, (int)50);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._50_dB_Soft, (int)-50);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._55_dB, (int)55);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._55_dB_Soft, (int)-55);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._60_dB, (int)60);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._60_dB_Average, (int)-60);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._65_dB, (int)65);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._65_dB_Average, (int)-65);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._70_dB, (int)70);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._70_dB_Loud, (int)-70);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._75_dB, (int)75);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._75_dB_Loud, (int)-75);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._80_dB, (int)80);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._85_dB, (int)85);
            comboBoxIntensity.Items.Add(item);

            item = new Signal.IntensityListBoxItem(StringResource._90_dB, (int)90);
            comboBoxIntensity.Items.Add(item);

            for (i = 0; i < comboBoxIntensity.Items.Count; i++)
            {
                item = comboBoxIntensity.Items[i] as Signal.IntensityListBoxItem;
                if (item.Value == level)
                {
                    comboBoxIntensity.SelectedIndex = i;
                    break;
                }
            }

            comboBoxIntensity.ResumeLayout(false);
        }

        /// <summary>
        /// Reads soundFileDirectory, keeps the files whose extension is in fileExtensions and sorts
        /// them through a hidden sorted ComboBox, which sorts by ToString, meaning by name without
        /// extension. It then copies them into comboBoxTitle and selects the entry whose full path
        /// matches selectedFile, ignoring case.
        /// </summary>
        private void UpdateFileListBox(string selectedFile)
        {
            int i;
            comboBoxTitle.Items.Clear();
            comboBoxTitle.SuspendLayout();

            if (soundFileDirectory != null)
            {
                DirectoryInfo di = new DirectoryInfo(soundFileDirectory);
                IComparer myComparer = new CaseInsensitiveComparer();

                ComboBox listBoxss = new ComboBox();
                listBoxss.Sorted = true;

                foreach (FileInfo fi in di.GetFiles())
                {
                    // The comparer makes the extension test ignore case, so ".MCF" counts as
                    // ".mcf". A result of 0 or more means the extension was found.
                    if (Array.BinarySearch(fileExtensions, fi.Extension, myComparer) >= 0)
                    {
                        Signal.FileListBoxItem listItem = new Signal.FileListBoxItem(fi.FullName);
                        listBoxss.Items.Add(listItem);
                    }
                }

                for (i = 0; i < listBoxss.Items.Count; i++)
                {
                    comboBoxTitle.Items.Add(listBoxss.Items[i]);

                    string fileName = selectedFile;
                    if (fileName != null && fileName != "")
                    {
                        if (Path.GetFullPath(fileName).ToLower() == ((Signal.FileListBoxItem)comboBoxTitle.Items[i]).File.ToLower())
                        {
                            comboBoxTitle.SelectedItem = (Signal.FileListBoxItem)comboBoxTitle.Items[i];
                        }
                    }
                }
            }

            // When no entry matched selectedFile, the first entry is selected instead. This raises
            // comboBoxTitle_SelectedIndexChanged, which does nothing unless the source is File.
            if ((comboBoxTitle.Items.Count > 0) && (comboBoxTitle.SelectedItem == null))
            {
                comboBoxTitle.SelectedIndex = 0;
            }

            if (comboBoxTitle.Items.Count <= 0)
            {
                // The placeholder row is not legal, so its File is null.
                comboBoxTitle.Items.Add(new Signal.FileListBoxItem(true, false));
            }

            comboBoxTitle.ResumeLayout(false);
        }

        private void ConnectionStateChanged(
           MeasurementDevice measurementDevice,
           Shared.Vsm.Types.ConnectionState connectionState)
        {
          if(connectionState == Shared.Vsm.Types.ConnectionState.Disconnected)
          {
                this.Close();
          }

        }
        /// <summary>
        /// Interprets the selected media file and configures the sound control for file playback.
        /// Nothing is set up when no title is selected.
        /// </summary>
        void InitSoundControl()
        {
            PersistedConfiguration pc = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration;
            PlayerControl pc2 = LogicSingleton.ServiceInterface.PlayerControl;

            SoundControl.DeviceConfiguration deviceConfiguration = pc2.GetValidatedDeviceConfiguration();
            var measurementSettings = LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings;

            SpeakerCalibrationOneEar lSpeakerCalib = pc.SpeakerCalibration.SpeakerCalibrationLeft;
            SpeakerCalibrationOneEar rSpeakerCalib = pc.SpeakerCalibration.SpeakerCalibrationRight;
            SoundUtility.Volume lcalibOffset = new SoundUtility.Volume(lSpeakerCalib.CalibrationOffset, rSpeakerCalib.CalibrationOffset);

            if (comboBoxTitle.SelectedItem == null)
                return;
            String fileName = ((Signal.FileListBoxItem)comboBoxTitle.SelectedItem).File;

            var sound = pc2.InterpreteMediaConfigurationFile(fileName);
            // Both values must be stored before SetVolume runs, because SetVolume computes the
            // attenuation from them.
            currentSignalType = sound.SignalType;
            currentSoundLevelRMS = sound.LevelRMS;

            soundControl.UseInputAttenuation = false;
            SetVolume();

            // In coupler mode the output goes to both sides, and otherwise to LeftOrUndefined. The
            // volume SetVolume has just computed is passed in.
            soundControl.ChangeSetup(
                SoundControl.SoundSource.File,
                (fittingMode == FittingMode.CouplerFitting) ? Shared.Vsm.Types.OutputSelection.Both : Shared.Vsm.Types.OutputSelection.LeftOrUndefined,
                sound.File,
                soundControl.CurrentVolume,
                0);
        }

        /// <summary>
        /// Turns the selected intensity into an attenuation for the file. A negative level is made
        /// positive. A vocal-effort correction is computed only for the three voice signal types,
        /// and every other type keeps the default IntVector21. For example, -65 with LiveVoice_Male
        /// gives a correction for 65 and a level of 65, while -65 with any other type gives a level
        /// of 65 and no correction.
        /// </summary>
        void SetVolume()
        {
            var pc = LogicSingleton.ServiceInterface.Configuration.ReadOnly;
            var pc2 = LogicSingleton.ServiceInterface.PlayerControl;

            int level = (((Signal.IntensityListBoxItem)comboBoxIntensity.SelectedItem).Value);
            IntVector21 vocalEffortCorrectionValues = new IntVector21();
            if (level < 0)
            {
                if ((currentSignalType == MediaConfiguration.SignalType.LiveVoice_Female) || 
                    (currentSignalType == MediaConfiguration.SignalType.LiveVoice_Male) || 
                    (currentSignalType == MediaConfiguration.SignalType.Simulated_Voice))
                {
                    vocalEffortCorrectionValues = VocalEffortCalc.CalcVocalEffortCorrection(Math.Abs(level));
                }
                level = Math.Abs(level);
            }

            // The attenuation comes from the calibrated full-scale RMS, the file's own RMS level
            // and the chosen level, and the same value is applied to both channels. The off item
            // passes a level of 0.
            double wavAttenuationDB = Logic.ServiceInterface.PlayerControl.CalcFileInputAtt(pc.Calibration.FullScaleLevelRMS, currentSoundLevelRMS, level);
            SoundUtility.Volume dtmfAnlyserVolume = new SoundUtility.Volume(wavAttenuationDB, wavAttenuationDB);

            soundControl.VocalEffortCorrectionValues = vocalEffortCorrectionValues;
            soundControl.CurrentVolume = dtmfAnlyserVolume;
        }
        /// <summary>
        /// Lets callers outside the dialog read the play state.
        /// </summary>
        public SoundUtility.PlayState CurrentState
        {
            get
            {
                return currentState;
            }
        }

        /// <summary>
        /// Fires every 440 ms while paused. It switches the play button between image 1 and image
        /// -1 (no image), so the button blinks.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (btnPlay.ImageIndex == 1)
            {
                btnPlay.ImageIndex = -1;
            }
            else
            {
                btnPlay.ImageIndex = 1;
            }
        }

        private void ProbeTubeMonitoring_Shown(object sender, EventArgs e)
        {
            // Closing here, after the dialog is shown, ends the dialog that the constructor left
            // half set up when no probe was valid.
            if (noValidProbe)
            {
                this.Close();
            }
            LogicSingleton.ServiceInterface.RuntimeState.DeviceConnectionStateChanged += RuntimeState_DeviceConnectionStateChanged;
        }
        #region Component Designer generated code
        /// <summary>
        /// Disposing the designer container also disposes the image lists, the timer and the
        /// tooltip created in it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. It wires the Load, Shown, source, play, stop and list handlers, but
        /// comboBoxEar is wired in Load. The list items loaded from resources are replaced by the
        /// Update methods. The close button returns OK and is also the CancelButton, so pressing
        /// Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProbeTubeMonitoring));
            this.imageListPlayPause = new System.Windows.Forms.ImageList(this.components);
            this.imageListStop = new System.Windows.Forms.ImageList(this.components);
            this.labelEar = new System.Windows.Forms.Label();
            this.comboBoxEar = new System.Windows.Forms.ComboBox();
            this.imageListSource = new System.Windows.Forms.ImageList(this.components);
            this.timerPause = new System.Windows.Forms.Timer(this.components);
            this.comboBoxIntensity = new System.Windows.Forms.ComboBox();
            this.labelIntensity = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.comboBoxTitle = new System.Windows.Forms.ComboBox();
            this.labelDuration = new System.Windows.Forms.Label();
            this.trackBarLevel = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonSourceLive = new System.Windows.Forms.CheckBox();
            this.buttonSourceFile = new System.Windows.Forms.CheckBox();
            this.buttonSourceRec = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnPlay = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.labelRecording = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListPlayPause
            // 
            this.imageListPlayPause.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListPlayPause.ImageStream")));
            this.imageListPlayPause.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListPlayPause.Images.SetKeyName(0, "buttons_play_32x32.png");
            this.imageListPlayPause.Images.SetKeyName(1, "buttons_pause_32x32.png");
            this.imageListPlayPause.Images.SetKeyName(2, "snapshop_take_32x32.PNG");
            // 
            // imageListStop
            // 
            this.imageListStop.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStop.ImageStream")));
            this.imageListStop.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStop.Images.SetKeyName(0, "buttons_stop_32x32.png");
            // 
            // labelEar
            // 
            resources.ApplyResources(this.labelEar, "labelEar");
            this.labelEar.Name = "labelEar";
            // 
            // comboBoxEar
            // 
            this.comboBoxEar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEar.FormattingEnabled = true;
            this.comboBoxEar.Items.AddRange(new object[] {
            resources.GetString("comboBoxEar.Items"),
            resources.GetString("comboBoxEar.Items1")});
            resources.ApplyResources(this.comboBoxEar, "comboBoxEar");
            this.comboBoxEar.Name = "comboBoxEar";
            // 
            // imageListSource
            // 
            this.imageListSource.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSource.ImageStream")));
            this.imageListSource.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSource.Images.SetKeyName(0, "cp_live_button_32x32.png");
            this.imageListSource.Images.SetKeyName(1, "cp_file_button_32x32.png");
            this.imageListSource.Images.SetKeyName(2, "cp_rec_button_32x32.png");
            // 
            // timerPause
            // 
            this.timerPause.Interval = 440;
            this.timerPause.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // comboBoxIntensity
            // 
            this.comboBoxIntensity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIntensity.FormattingEnabled = true;
            this.comboBoxIntensity.Items.AddRange(new object[] {
            resources.GetString("comboBoxIntensity.Items"),
            resources.GetString("comboBoxIntensity.Items1")});
            resources.ApplyResources(this.comboBoxIntensity, "comboBoxIntensity");
            this.comboBoxIntensity.Name = "comboBoxIntensity";
            this.comboBoxIntensity.SelectedIndexChanged += new System.EventHandler(this.comboBoxIntensity_SelectedIndexChanged);
            // 
            // labelIntensity
            // 
            resources.ApplyResources(this.labelIntensity, "labelIntensity");
            this.labelIntensity.Name = "labelIntensity";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // comboBoxTitle
            // 
            this.comboBoxTitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTitle.FormattingEnabled = true;
            this.comboBoxTitle.Items.AddRange(new object[] {
            resources.GetString("comboBoxTitle.Items"),
            resources.GetString("comboBoxTitle.Items1")});
            resources.ApplyResources(this.comboBoxTitle, "comboBoxTitle");
            this.comboBoxTitle.Name = "comboBoxTitle";
            this.comboBoxTitle.SelectedIndexChanged += new System.EventHandler(this.comboBoxTitle_SelectedIndexChanged);
            // 
            // labelDuration
            // 
            resources.ApplyResources(this.labelDuration, "labelDuration");
            this.labelDuration.Name = "labelDuration";
            // 
            // trackBarLevel
            // 
            resources.ApplyResources(this.trackBarLevel, "trackBarLevel");
            this.trackBarLevel.Name = "trackBarLevel";
            this.trackBarLevel.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarLevel.Value = 5;
            this.trackBarLevel.ValueChanged += new System.EventHandler(this.trackBarLevel_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonSourceLive
            // 
            resources.ApplyResources(this.buttonSourceLive, "buttonSourceLive");
            this.buttonSourceLive.ImageList = this.imageListSource;
            this.buttonSourceLive.Name = "buttonSourceLive";
            this.toolTip.SetToolTip(this.buttonSourceLive, resources.GetString("buttonSourceLive.ToolTip"));
            this.buttonSourceLive.UseVisualStyleBackColor = true;
            this.buttonSourceLive.CheckedChanged += new System.EventHandler(this.buttonSourceLive_CheckedChanged);
            // 
            // buttonSourceFile
            // 
            resources.ApplyResources(this.buttonSourceFile, "buttonSourceFile");
            this.buttonSourceFile.ImageList = this.imageListSource;
            this.buttonSourceFile.Name = "buttonSourceFile";
            this.toolTip.SetToolTip(this.buttonSourceFile, resources.GetString("buttonSourceFile.ToolTip"));
            this.buttonSourceFile.UseVisualStyleBackColor = true;
            this.buttonSourceFile.CheckedChanged += new System.EventHandler(this.buttonSourceFile_CheckedChanged);
            // 
            // buttonSourceRec
            // 
            resources.ApplyResources(this.buttonSourceRec, "buttonSourceRec");
            this.buttonSourceRec.ImageList = this.imageListSource;
            this.buttonSourceRec.Name = "buttonSourceRec";
            this.toolTip.SetToolTip(this.buttonSourceRec, resources.GetString("buttonSourceRec.ToolTip"));
            this.buttonSourceRec.UseVisualStyleBackColor = true;
            this.buttonSourceRec.CheckedChanged += new System.EventHandler(this.buttonSourceRec_CheckedChanged);
            // 
            // btnPlay
            // 
            resources.ApplyResources(this.btnPlay, "btnPlay");
            this.btnPlay.ImageList = this.imageListPlayPause;
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.UseVisualStyleBackColor = true;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnStop
            // 
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.ImageList = this.imageListStop;
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // labelRecording
            // 
            this.labelRecording.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelRecording, "labelRecording");
            this.labelRecording.Name = "labelRecording";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // ProbeTubeMonitoring
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.closeButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.labelRecording);
            this.Controls.Add(this.buttonSourceRec);
            this.Controls.Add(this.buttonSourceFile);
            this.Controls.Add(this.buttonSourceLive);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackBarLevel);
            this.Controls.Add(this.labelDuration);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.comboBoxTitle);
            this.Controls.Add(this.labelIntensity);
            this.Controls.Add(this.comboBoxIntensity);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.labelEar);
            this.Controls.Add(this.comboBoxEar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProbeTubeMonitoring";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ProbeMonitoring_Load);
            this.Shown += new System.EventHandler(this.ProbeTubeMonitoring_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarLevel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
