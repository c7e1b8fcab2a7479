/*
 * Dialog that shows and edits the audiometric properties of a measurement: tester, test date,
 * device serial number, calibration date and the air-conduction transducers for tone and speech.
 * The constructor enables controls from the configuration first and then fills them from the
 * measurement, so the fill step can disable the calibration picker again. The caller reads the
 * results through the read-only properties after the dialog closes. The calibration date is held
 * in a separate field, kept current by the checkbox and picker handlers, with DateTime.MinValue
 * meaning no date.
 */
namespace BriteMex.Plugin.Aud.UI {
    using NorsaVel.BinarySerializer;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class AudiometricProperties : MeasureForm {
        /// <summary>
        /// DateTime.MinValue here means no calibration date; otherwise it mirrors the picker's
        /// value.
        /// </summary>
        private DateTime calibDateTime;
        private IConfiguration config = null;
        private IContainer components;
        private OTOTextBox textBoxSpeechACThr;
        private OTOTextBox textBoxToneACThr;
        private Label labelSpeechACThr;
        private OTOTextBox textBoxSN;
        private OTODateTimePicker dateTimePickerCalibDate;
        private Label labelCalibDate;
        private Label labelSN;
        private OTODateTimePicker dateTimePickerTestDate;
        private Button buttonCancel;
        private Button buttonOk;
        private Label transducerText1;
        private OTOTextBox textBoxTester;
        private Label labelToneACThr;
        private Label labelTestDate;
        private Label labelTester;
        private CheckBox checkBoxCalibDate;

        public AudiometricProperties(IConfiguration config, IAudioMeasurement audioMeasurement, IMeasurementDevice device) {
            InitializeComponent();
            // config must be stored before UpdateControls, because setting the checkbox there can
            // fire checkBoxCalibDate_CheckedChanged, which reads config.
            this.config = config;
            EnableControls(config);
            UpdateControls(audioMeasurement, device);
        }

        public string Tester {
            get {
                return textBoxTester.Text;
            }
        }

        public DateTime TestDate {
            get {
                return dateTimePickerTestDate.Value;
            }
        }

        public string SerialNumber {
            get {
                return textBoxSN.Text;
            }
        }

        public bool UseCalibrationDate {
            get {
                return checkBoxCalibDate.Checked;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue while the checkbox is cleared, even if the picker still holds
        /// a date.
        /// </summary>
        public DateTime CalibrationDate {
            get {
                return calibDateTime;
            }
        }

        private void EnableControls(IConfiguration config) {
            // Tester and test date need only an opened port. Serial number and the calibration
            // controls also need manual entry to be switched on.
            textBoxTester.Enabled = dateTimePickerTestDate.Enabled = config.RuntimeState.ConnectionState   == ConnectionState.PortOpened;
            textBoxSN.Enabled = dateTimePickerCalibDate.Enabled = checkBoxCalibDate.Enabled =
                config.RuntimeState.ConnectionState == ConnectionState.PortOpened && config.GeneralMeasurementSettings.ManualEntry;
        }

        /// <summary>
        /// With a null measurement, the text fields keep their designer defaults and only the
        /// calibration controls are reset to the empty state.
        /// </summary>
        private void UpdateControls(IAudioMeasurement audioMeasurement, IMeasurementDevice device) {
            if (audioMeasurement != null) {
                textBoxTester.Text = audioMeasurement.AudiometricProperty.Tester;
                // DateTime.MinValue marks an unset test date, so the picker keeps its default
                // instead of showing that minimum.
                if(audioMeasurement.AudiometricProperty.DateTestPerformed != DateTime.MinValue) {
                    dateTimePickerTestDate.Value = audioMeasurement.AudiometricProperty.DateTestPerformed;
                }

                EnumTypeConverter converter = new LocalEnumTypeConverter();

                // Each transducer box is filled only when the measurement has an air-conduction
                // transducer for that test type. Otherwise it stays empty.
                if(AudioMeasurementHelper.ContainACTransducer(TM.TONE, audioMeasurement)) {
                    textBoxToneACThr.Text = converter.ConvertToString(typeof(ACTransducers4View), AudioMeasurementHelper.GetACTransducers4View(TM.TONE, audioMeasurement));
                }

                if(AudioMeasurementHelper.ContainACTransducer(TM.SPEECH, audioMeasurement)) {
                    textBoxSpeechACThr.Text = converter.ConvertToString(typeof(ACTransducers4View), AudioMeasurementHelper.GetACTransducers4View(TM.SPEECH, audioMeasurement));
                }

                textBoxSN.Text = audioMeasurement.Tone.DeviceInfo.SerialNumber;
            }

            if(audioMeasurement != null && audioMeasurement.Tone.DeviceInfo.DateOfLastCalibration != DateTime.MinValue) {
                dateTimePickerCalibDate.Format = DateTimePickerFormat.Long;
                // Setting Checked runs the CheckedChanged handler, which copies the picker's old
                // value. The next line then replaces both the value and the field.
                checkBoxCalibDate.Checked = true;
                dateTimePickerCalibDate.Value = calibDateTime = audioMeasurement.Tone.DeviceInfo.DateOfLastCalibration;
            } else {
                // Disables the picker even when EnableControls enabled it, because there is no
                // date to edit.
                dateTimePickerCalibDate.Enabled = false;
                calibDateTime = DateTime.MinValue;
                dateTimePickerCalibDate.Format = DateTimePickerFormat.Custom;
                // A custom format of a single space makes the picker look empty while it still
                // holds a DateTime.
                dateTimePickerCalibDate.CustomFormat = " ";
                checkBoxCalibDate.Checked = false;
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometricProperties));
            this.textBoxSpeechACThr = new OTOTextBox();
            this.textBoxToneACThr = new OTOTextBox();
            this.labelSpeechACThr = new System.Windows.Forms.Label();
            this.textBoxSN = new OTOTextBox();
            this.dateTimePickerCalibDate = new OTODateTimePicker();
            this.labelCalibDate = new System.Windows.Forms.Label();
            this.labelSN = new System.Windows.Forms.Label();
            this.dateTimePickerTestDate = new OTODateTimePicker();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.transducerText1 = new System.Windows.Forms.Label();
            this.textBoxTester = new OTOTextBox();
            this.labelToneACThr = new System.Windows.Forms.Label();
            this.labelTestDate = new System.Windows.Forms.Label();
            this.labelTester = new System.Windows.Forms.Label();
            this.checkBoxCalibDate = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // textBoxSpeechACThr
            // 
            resources.ApplyResources(this.textBoxSpeechACThr, "textBoxSpeechACThr");
            this.textBoxSpeechACThr.Name = "textBoxSpeechACThr";
            // 
            // textBoxToneACThr
            // 
            resources.ApplyResources(this.textBoxToneACThr, "textBoxToneACThr");
            this.textBoxToneACThr.Name = "textBoxToneACThr";
            // 
            // labelSpeechACThr
            // 
            resources.ApplyResources(this.labelSpeechACThr, "labelSpeechACThr");
            this.labelSpeechACThr.Name = "labelSpeechACThr";
            // 
            // textBoxSN
            // 
            resources.ApplyResources(this.textBoxSN, "textBoxSN");
            this.textBoxSN.Name = "textBoxSN";
            // 
            // dateTimePickerCalibDate
            // 
            resources.ApplyResources(this.dateTimePickerCalibDate, "dateTimePickerCalibDate");
            this.dateTimePickerCalibDate.Name = "dateTimePickerCalibDate";
            this.dateTimePickerCalibDate.ValueChanged += new System.EventHandler(this.dateTimePickerCalibDate_ValueChanged);
            // 
            // labelCalibDate
            // 
            resources.ApplyResources(this.labelCalibDate, "labelCalibDate");
            this.labelCalibDate.Name = "labelCalibDate";
            // 
            // labelSN
            // 
            resources.ApplyResources(this.labelSN, "labelSN");
            this.labelSN.Name = "labelSN";
            // 
            // dateTimePickerTestDate
            // 
            resources.ApplyResources(this.dateTimePickerTestDate, "dateTimePickerTestDate");
            this.dateTimePickerTestDate.Name = "dateTimePickerTestDate";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // transducerText1
            // 
            resources.ApplyResources(this.transducerText1, "transducerText1");
            this.transducerText1.MinimumSize = new System.Drawing.Size(250, 16);
            this.transducerText1.Name = "transducerText1";
            // 
            // textBoxTester
            // 
            resources.ApplyResources(this.textBoxTester, "textBoxTester");
            this.textBoxTester.Name = "textBoxTester";
            // 
            // labelToneACThr
            // 
            resources.ApplyResources(this.labelToneACThr, "labelToneACThr");
            this.labelToneACThr.Name = "labelToneACThr";
            // 
            // labelTestDate
            // 
            resources.ApplyResources(this.labelTestDate, "labelTestDate");
            this.labelTestDate.Name = "labelTestDate";
            // 
            // labelTester
            // 
            resources.ApplyResources(this.labelTester, "labelTester");
            this.labelTester.Name = "labelTester";
            // 
            // checkBoxCalibDate
            // 
            resources.ApplyResources(this.checkBoxCalibDate, "checkBoxCalibDate");
            this.checkBoxCalibDate.Name = "checkBoxCalibDate";
            this.checkBoxCalibDate.UseVisualStyleBackColor = true;
            this.checkBoxCalibDate.CheckedChanged += new System.EventHandler(this.checkBoxCalibDate_CheckedChanged);
            // 
            // AudiometricProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxCalibDate);
            this.Controls.Add(this.textBoxSpeechACThr);
            this.Controls.Add(this.textBoxToneACThr);
            this.Controls.Add(this.labelSpeechACThr);
            this.Controls.Add(this.textBoxSN);
            this.Controls.Add(this.dateTimePickerCalibDate);
            this.Controls.Add(this.labelCalibDate);
            this.Controls.Add(this.labelSN);
            this.Controls.Add(this.dateTimePickerTestDate);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.transducerText1);
            this.Controls.Add(this.textBoxTester);
            this.Controls.Add(this.labelToneACThr);
            this.Controls.Add(this.labelTestDate);
            this.Controls.Add(this.labelTester);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AudiometricProperties";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Checking restores the visible date and takes the picker's current value as the
        /// calibration date. Clearing it blanks and locks the picker and resets the field to
        /// DateTime.MinValue.
        /// </summary>
        private void checkBoxCalibDate_CheckedChanged(object sender, EventArgs e) {
            if(checkBoxCalibDate.Checked) {
                dateTimePickerCalibDate.Format = DateTimePickerFormat.Long;
                // Uses the same condition as EnableControls, so checking the box never unlocks the
                // picker when manual entry or the port would not allow it.
                if(config.RuntimeState.ConnectionState == ConnectionState.PortOpened && config.GeneralMeasurementSettings.ManualEntry) {
                    dateTimePickerCalibDate.Enabled = true;
                    dateTimePickerCalibDate.CustomFormat = null;
                }
                calibDateTime = dateTimePickerCalibDate.Value;
            } else {
                calibDateTime = DateTime.MinValue;
                dateTimePickerCalibDate.Format = DateTimePickerFormat.Custom;
                dateTimePickerCalibDate.CustomFormat = " ";
                dateTimePickerCalibDate.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps the field in step with edits. It also runs when UpdateControls assigns the value.
        /// </summary>
        private void dateTimePickerCalibDate_ValueChanged(object sender, EventArgs e) {
            calibDateTime = dateTimePickerCalibDate.Value;
        }
    }
}
