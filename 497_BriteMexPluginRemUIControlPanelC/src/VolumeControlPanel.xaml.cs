using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.SoundUtility;
using BriteMex.GuiTools;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf {
    using Visibility = System.Windows.Visibility;
    /// <summary>
    /// Interaction logic for VolumeControlPanel.xaml
    /// </summary>
    public partial class VolumeControlPanel : MeasureControl.MeasureControl, IVolume {

        IVolumeSlider[] volumeSliderList;

        /// <summary>
        /// Creates a new VolumeControlPanel.
        /// </summary>
        public VolumeControlPanel() {
            InitializeComponent();            


            // The list must exist before VolumeFollow is set on the next line, because its setter
            // walks this array. Only left and right are in it, so the master and microphone
            // sliders never link.
            volumeSliderList = new IVolumeSlider[ 2 ];
            volumeSliderList[0] = volumeSliderLeft; volumeSliderList[1] = volumeSliderRight;
            // This unlinks both sliders and clears the checkbox before the follow lists are
            // attached.
            this.VolumeFollow = false;
            // Each channel gets the same two-element list, so a linked move on either side can
            // reach the other.
            volumeSliderLeft.SetFollowList(volumeSliderList);
            volumeSliderRight.SetFollowList(volumeSliderList);

            volumeSliderLeft.PositionChange += new EventHandler(volumeSlider_PositionChange);
            volumeSliderRight.PositionChange += new EventHandler(volumeSlider_PositionChange);
            volumeSliderMaster.PositionChange += new EventHandler(volumeSliderMaster_PositionChange);
            volumeSliderMicSensitivity.PositionChange += new EventHandler(volumeSliderMicSensitivity_PositionChange);

            // Setting IsChecked from code does not raise Click, so the VolumeFollow setter is used
            // to update the checkbox and the sliders' Follow flags together.
            this.VolumeFollow = true;

            // Both groups start disabled and collapsed. They appear only once the host sets
            // VolumeMasterEnabled or VolumeEnabled to true.
            masterPanel.IsEnabled = false;
            panel1.IsEnabled = false;
            masterPanel.Visibility = Visibility.Collapsed;
            panel1.Visibility = Visibility.Collapsed;
        }

        
        /// <summary>
        /// On volume change
        /// </summary>
        public event EventHandler VolumeChange;


        #region IVolume Members

        /// <summary>
        /// On single speaker volume change.
        /// </summary>
        public event EventHandler SingleSpeakerVolumeChange;

        /// <summary>
        /// On microphone sensitivity change.
        /// </summary>
        public event EventHandler MicrophoneChange;

        /// <summary>
        /// Gets/sets the left and right volume
        /// settings.
        /// </summary>
        public Volume Volume {
            get {
                // A new Volume is built from the live slider values on every read. Changing the
                // returned object does not move the sliders.
                return new Volume(volumeSliderLeft.Value, volumeSliderRight.Value);
            }
            set {
                // Left is written before right. With Follow on, the right value written next is
                // the one that stands.
                volumeSliderLeft.Value = value.LeftVolume;
                volumeSliderRight.Value = value.RightVolume;
            }
        }

        /// <summary>
        /// Gets/sets the headset volume
        /// </summary>
        public  double SingleSpeakerVolume 
        {
            get 
            {
                return volumeSliderMaster.Value;
            }
            set 
            {
                volumeSliderMaster.Value = value;
            }
        }

        /// <summary>
        /// Gets/sets the microphone sensitivity.
        /// </summary>
        public double Microphone {
            get {
                return volumeSliderMicSensitivity.Value;
            }
            set {
                volumeSliderMicSensitivity.Value = value;
            }
        }

        /// <summary>
        /// if set on it means that the left and
        /// rigth slider follow simoultaneously
        /// </summary>
        protected bool VolumeFollow {
            get {
                // The cast assumes the checkbox is not three-state. A null IsChecked would throw
                // here.
                if (checkBoxLeftRight != null)
                    return (bool)checkBoxLeftRight.IsChecked;
                return false;
            }
            set {
                this.checkBoxLeftRight.IsChecked = value;

                // The same flag is pushed into every slider in the list, so both channels always
                // agree on Follow.
                foreach (IVolumeSlider volumeSlider in volumeSliderList)
                    volumeSlider.Follow = value;
            }
        }

        /// <summary>
        /// Enables or disables the master
        /// volume settings.
        /// </summary>
        public bool VolumeMasterEnabled {
            get {
                return this.masterPanel.IsEnabled;
            }
            set {
                this.masterPanel.IsEnabled = value;
                volumeSliderMaster.IsEnabled = value;
                // Visibility tracks the enabled state, so a disabled single-speaker row takes no
                // layout space.
                if (value == true)
                    this.masterPanel.Visibility = Visibility.Visible; 
                else 
                    this.masterPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Not used in C# implementation. Visibility
        /// always dependent on screen width.
        /// </summary>
        bool IVolume.CompactMode {
            // The interface member is accepted but ignored. Reads always return false and writes
            // have no effect.
            get {
                return false;
            }
            set {
            }
        }

        /// <summary>
        /// Enables or disables the volume settings.
        /// </summary>
        // The shared IVolume (514) has no Enabled (its member is PanelEnabled): kept as a private
        // member of the panel.
        private bool Enabled {
            get {
                return PanelEnabled;
            }
            set {
                PanelEnabled = value;
            }
        }



        /// <summary>
        /// Gets the microphone slider.
        /// </summary>
        public IVolumeSlider MicrophoneSlider 
        {
            get 
            {
                return this.volumeSliderMicSensitivity;
            }
        }
        
        /// <summary>
        /// Enables or disables the microphone settings.
        /// </summary>
        public bool MicrophoneEnabled 
        {
            get 
            {
                // The label's state stands for the whole microphone row. The setter keeps the
                // label and the slider in step.
                return this.labelMicSensitivity.IsEnabled;
            }
            set 
            {
                labelMicSensitivity.IsEnabled = value;
                volumeSliderMicSensitivity.IsEnabled = value;
            }
        }

        /// <summary>
        /// Enables or disables the panel
        /// </summary>
        public bool PanelEnabled {
            get {
                return this.IsEnabled;
            }
            set {
                this.IsEnabled = value;
            }
        }

        /// <summary>
        /// Sets the the microphone slider
        /// </summary>
        /// <param name="minVal">min value.</param>
        /// <param name="maxVal">max value.</param>
        /// <param name="startVal">start value.</param>
        /// <param name="neutralVal">neutral value meaning
        /// the neurocentric control position.</param>
        /// <param name="stepVal">step value.</param>
        // The shared IVolume (514) declares the two set methods without a result.
        void IVolume.SetMicrophoneSlider(double minVal, double maxVal, double startVal, double neutralVal, double stepVal) {
            SetMicrophoneSlider(minVal, maxVal, startVal, neutralVal, stepVal);
        }

        void IVolume.SetVolumeSliders(double minVal, double maxVal, double startValLeft, double startValRight, double neutralVal, double stepVal, bool isSticky) {
            SetVolumeSliders(minVal, maxVal, startValLeft, startValRight, neutralVal, stepVal, isSticky);
        }

        public bool SetMicrophoneSlider(double minVal, double maxVal, double startVal, double neutralVal, double stepVal) {
            // The microphone slider is always configured non-sticky, whatever the speaker sliders
            // use.
            volumeSliderMicSensitivity.Set(minVal, maxVal, startVal, neutralVal, stepVal, false);
            return true;
        }

        /// <summary>
        /// Sets the volume sliders.
        /// </summary>
        /// <param name="minVal">min value.</param>
        /// <param name="maxVal">max value.</param>
        /// <param name="startValLeft">start value for left speaker</param>
        /// <param name="startValRight">start value for right speaker</param>
        /// <param name="neutralVal">neutral value meaning
        /// the neurocentric control position.</param>
        /// <param name="stepVal">step value.</param>
        /// <param name="isSticky">if set it sticks the middle
        /// when the neutral position is between the minVal and
        /// the maxVal.</param>
        public bool SetVolumeSliders(double minVal, double maxVal, double startValLeft,
                                        double startValRight,
                                        double neutralVal, double stepVal, bool isSticky
                                     ) {
            // The left and right sliders get their own start values. The single-speaker slider
            // uses startValRight as its start value.
            this.volumeSliderLeft.Set(minVal, maxVal, startValLeft, neutralVal, stepVal, isSticky);
            this.volumeSliderRight.Set(minVal, maxVal, startValRight, neutralVal, stepVal, isSticky);
            this.volumeSliderMaster.Set(minVal, maxVal, startValRight, neutralVal, stepVal, isSticky);
            return true;
        }

        /// <summary>
        /// Gets/sets the visibility of the
        /// left/right volume control panel.
        /// </summary>
        public bool SliderLREnabled {
            get {
                // Only the left slider's state is reported. The setter also greys the Volume label
                // of the single-speaker row.
                return this.volumeSliderLeft.IsEnabled;
            }
            set {
                labelMaster.IsEnabled = value;
                labelLeft.IsEnabled = value;
                labelRight.IsEnabled = value;
                volumeSliderLeft.IsEnabled = value;
                volumeSliderRight.IsEnabled = value;
            }
        }

        /// <summary>
        /// Returns true if the VolumeRight
        /// pane is enabled
        /// </summary>
        public bool VolumeEnabled {
            get {
                return this.panel1.IsEnabled;
            }
            set {
                this.panel1.IsEnabled = value;
                if (value == true)
                    this.panel1.Visibility = Visibility.Visible;
                else
                    this.panel1.Visibility = Visibility.Collapsed;
                labelLeft.IsEnabled = value;
                labelRight.IsEnabled = value;
                volumeSliderLeft.IsEnabled = value;
                volumeSliderRight.IsEnabled = value;
                // The link checkbox is disabled together with the pair it controls.
                checkBoxLeftRight.IsEnabled = value;
            }
        }
        #endregion

        /// <summary>
        /// Forces both side of the sliders to follow
        /// in case a checkBox were checked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxLeftRight_Click(object sender, RoutedEventArgs e) {
            // Click fires only for user toggles. This is the path that copies a user's change into
            // each slider's Follow flag.
            foreach (IVolumeSlider volumeSlider in volumeSliderList)
                volumeSlider.Follow = (bool)checkBoxLeftRight.IsChecked;
        }

        /// <summary>
        /// Handles the PositionChange events
        /// on the volume sliders.
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">event arg</param>
        void volumeSlider_PositionChange(object sender, EventArgs e) {
            // Whichever channel moved, the event carries both channel values, read after the move.
            if (VolumeChange != null)
                VolumeChange(this, new EventArgs<Volume>(this.Volume));
        }

        /// <summary>
        /// Implements volume slider change
        /// for single speaker volume.
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">event arg</param>
        void volumeSliderMaster_PositionChange(object sender, EventArgs e) {
            if (SingleSpeakerVolumeChange != null)
                SingleSpeakerVolumeChange(this, new EventArgs<double>(SingleSpeakerVolume));
        }

        /// <summary>
        /// Invokes the microphone change
        /// event.
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">event arg</param>
        void volumeSliderMicSensitivity_PositionChange(object sender, EventArgs e) {
            if (MicrophoneChange != null)
                MicrophoneChange(this, new EventArgs<double>(Microphone));
        }

        /// <summary>
        /// Gets the volume slider for
        /// the left speaker channel.
        /// </summary>
        public IVolumeSlider VolumeLeft {
            get { return volumeSliderLeft; }
        }

        /// <summary>
        /// Gets the volume slider for
        /// the right speaker channel.
        /// </summary>
        public IVolumeSlider VolumeRight {
            get { return volumeSliderRight; }
        }

        /// <summary>
        /// Gets the volume slider for
        /// the single speaker channel.
        /// </summary>
        public IVolumeSlider VolumeMaster {
            get { return volumeSliderMaster; }
        }

        /// <summary>
        /// Increments the volume.
        /// </summary>
        public void VolumeUp() {
            // The left/right pair takes priority when both of its sliders are enabled. The
            // single-speaker slider is stepped only as the fallback.
            if (volumeSliderLeft.IsEnabled && volumeSliderRight.IsEnabled) {
                OdsTrace.Instance.WriteVerbose("Media Keyboard turn up");
                VolumeLeft.IncrementValue();
                // When the channels are linked, stepping left already carries right through the
                // follow list. Stepping right as well would move it twice, for example two steps
                // instead of one.
                if (!VolumeRight.Follow)
                    VolumeRight.IncrementValue();
            }
            else if (volumeSliderMaster.IsEnabled) {
                OdsTrace.Instance.WriteVerbose("Media Keyboard turn up");
                volumeSliderMaster.IncrementValue();
            }
        }

        /// <summary>
        /// Decrements the volume.
        /// </summary>
        public void VolumeDown() {
            // This uses the same priority as VolumeUp: the pair first, then the single-speaker
            // slider.
            if (volumeSliderLeft.IsEnabled && volumeSliderRight.IsEnabled) {
                OdsTrace.Instance.WriteVerbose("Media Keyboard turn down");
                VolumeLeft.DecrementValue();
                // Right is stepped on its own only when it is not following left, so one key press
                // gives one step per channel.
                if (!VolumeRight.Follow)
                    VolumeRight.DecrementValue();
            }
            else if (volumeSliderMaster.IsEnabled) {
                OdsTrace.Instance.WriteVerbose("Media Keyboard turn down");
                volumeSliderMaster.DecrementValue();
            }
        }
    }
}
