namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// This class implements the notification of the Find with the Rinne values
    /// </summary>
    internal sealed class SetRinneCommandNotification : AudioCommandNotificationBase
    {
        /// <summary>
        /// Holds a reference to the change rather than a copy. Compare the snapshot taken by the
        /// audiometric-properties command.
        /// </summary>
        private readonly IRinneChange rinneChange;

        /// <summary>
        /// Creates an instance of the class SetRinneCommandNotification
        /// </summary>
        /// <param name="rinneChange">The new Rinne values</param>
        public SetRinneCommandNotification(IRinneChange rinneChange)
            : base(ResourceStrings.Rinne)
        {
            // The argument is rejected before anything is stored, so no instance can exist without
            // a change to apply.
            if (rinneChange == null)
            {
                throw new System.ArgumentNullException("ReliabilityChange");
            }

            this.rinneChange = rinneChange;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The values are read from the change object when the command runs, not when it is
            // built, so edits made to that object in between are what gets applied.
            audioMeasurement.Rinne.Left = this.rinneChange.RinneObj.Left;
            audioMeasurement.Rinne.Right = this.rinneChange.RinneObj.Right;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the tone decay values
    /// </summary>
    internal sealed class SetToneDecayCommandNotification : AudioCommandNotificationBase
    {
        /// <summary>
        /// Holds the change by reference, so its values are read when the command runs.
        /// </summary>
        private readonly IToneDecayChange tonedecayChange;

        /// <summary>
        /// Creates an instance of the class SetToneDecayCommandNotification
        /// </summary>
        /// <param name="tonedecayChange">The new Tone decay values</param>
        public SetToneDecayCommandNotification(IToneDecayChange tonedecayChange)
            : base(ResourceStrings.ToneDecay)
        {
            if (tonedecayChange == null)
            {
                throw new System.ArgumentNullException("ToneDecayChange");
            }

            this.tonedecayChange = tonedecayChange;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The values are read at run time, as in the Rinne command. All six cells (0.5, 1 and
            // 2 kHz for each ear) are overwritten, including any that the change left at a default
            // value.
            audioMeasurement.ToneDecay.Left05KHZ = this.tonedecayChange.ToneDecayObj.Left05KHZ;
            audioMeasurement.ToneDecay.Left1KHZ = this.tonedecayChange.ToneDecayObj.Left1KHZ;
            audioMeasurement.ToneDecay.Left2KHZ = this.tonedecayChange.ToneDecayObj.Left2KHZ;
            audioMeasurement.ToneDecay.Right05KHZ = this.tonedecayChange.ToneDecayObj.Right05KHZ;
            audioMeasurement.ToneDecay.Right1KHZ = this.tonedecayChange.ToneDecayObj.Right1KHZ;
            audioMeasurement.ToneDecay.Right2KHZ = this.tonedecayChange.ToneDecayObj.Right2KHZ;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the data of the audiometric properties
    /// </summary>
    internal sealed class SetAudiometricPropertiesCommandNotification : AudioCommandNotificationBase
    {
        /// <summary>
        /// The field is initialised here so the constructor can copy into it instead of keeping the
        /// caller's object.
        /// </summary>
        private IAudiometricPropertiesChange audiometricDataChange = new AudiometricPropertiesChange();

        /// <summary>
        /// Creates an instance of the class SetAudiometricPropertiesCommandNotification
        /// </summary>
        /// <param name="dataChange">The new audiometric properties</param>
        public SetAudiometricPropertiesCommandNotification(IAudiometricPropertiesChange dataChange)
            : base(ResourceStrings.StoreSpeech)
        {

            // This check runs before any member is read, so a null argument never becomes a
            // NullReferenceException.
            if (dataChange == null)
            {
                throw new System.ArgumentNullException("AudiometricPropertyChange");
            }

            // Tester and Date are copied into a private instance at construction. Later changes to
            // the caller's object therefore do not alter what this command writes.
            this.audiometricDataChange.Tester = dataChange.Tester;
            this.audiometricDataChange.Date = dataChange.Date;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Only the test date and the tester are written. Other audiometric properties on the
            // record keep their values.
            audioMeasurement.AudiometricProperty.DateTestPerformed = this.audiometricDataChange.Date;
            audioMeasurement.AudiometricProperty.Tester = this.audiometricDataChange.Tester;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the data of the audiometer serial number
    /// </summary>
    internal sealed class SetAudiomerSNCommandNotification : AudioCommandNotificationBase
    {
        private string serialNumber;

        /// <summary>
        /// Creates an instance of the class SetAudiomerSNCommandNotification
        /// </summary>
        /// <param name="dataChange">The new audiometer serial number value</param>
        public SetAudiomerSNCommandNotification(IAudiometerSNChange dataChange)
            : base(ResourceStrings.SetAudiometerSerialNumber)
        {
            if (dataChange == null)
            {
                throw new System.ArgumentNullException("AudiometerSNChange");
            }

            // The serial number is taken at construction, so later changes to the source object
            // are ignored.
            this.serialNumber = dataChange.SerialNumber;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The same serial number goes to both the tone and the speech device info, so the two
            // always agree after this command runs.
            audioMeasurement.Tone.DeviceInfo.SerialNumber = audioMeasurement.Speech.DeviceInfo.SerialNumber = this.serialNumber;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the name of the tester
    /// </summary>
    internal sealed class SetAudiometricPropertiesTesterCommandNotification : AudioCommandNotificationBase
    {
        private string tester;

        /// <summary>
        /// Creates an instance of the class SetAudiometricPropertiesTesterCommandNotification
        /// </summary>
        /// <param name="dataChange">The new tester</param>
        public SetAudiometricPropertiesTesterCommandNotification(IAudiometricPropertiesTesterChange dataChange)
            : base(ResourceStrings.SetAudiometerSerialNumber)
        {
            if (dataChange == null)
            {
                throw new System.ArgumentNullException("AudiometricPropertiesTesterChange");
            }

            // The tester is taken at construction. Only the tester is written, and the test date
            // is left unchanged.
            this.tester = dataChange.Tester;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            audioMeasurement.AudiometricProperty.Tester = this.tester;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the test date
    /// </summary>
    internal sealed class SetAudiometricPropertiesTestDateCommandNotification : AudioCommandNotificationBase
    {
        private System.DateTime dateTime;

        /// <summary>
        /// Creates an instance of the class SetAudiometricPropertiesTestDateCommandNotification
        /// </summary>
        /// <param name="dataChange">The new test date</param>
        public SetAudiometricPropertiesTestDateCommandNotification(IAudiometricPropertiesTestDateChange dataChange)
            : base(ResourceStrings.SetAudiometerSerialNumber)
        {
            if (dataChange == null)
            {
                throw new System.ArgumentNullException("AudiometricPropertiesTestDateChange");
            }

            // The date is captured at construction. DateTime is a value type, so this is an
            // independent copy.
            this.dateTime = dataChange.TestDate;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            audioMeasurement.AudiometricProperty.DateTestPerformed = this.dateTime;
        }
    }

    /// <summary>
    /// This class implements the notification of the Find with the calibration date
    /// </summary>
    internal sealed class SetAudiometricPropertiesCalibrationDateCommandNotification : AudioCommandNotificationBase
    {
        private System.DateTime dateTime;

        /// <summary>
        /// Creates an instance of the class SetAudiometricPropertiesCalibrationDateCommandNotification
        /// </summary>
        /// <param name="dataChange">The new calibration date</param>
        public SetAudiometricPropertiesCalibrationDateCommandNotification(IAudiometricPropertiesCalibrationDateChange dataChange)
            : base(ResourceStrings.SetAudiometerSerialNumber)
        {
            if (dataChange == null)
            {
                throw new System.ArgumentNullException("AudiometricPropertiesCalibrationDateChange");
            }
            
            // The date is captured at construction, as an independent value copy.
            this.dateTime = dataChange.CalibrationDate;
        }

        /// <summary>
        /// Invoke the handler to execute the notification command
        /// </summary>
        /// <param name="audioMeasurement">Represents the audio data</param>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Only the tone device info gets the calibration date. The speech device info is not
            // updated here, unlike the serial number, which is written to both.
            audioMeasurement.Tone.DeviceInfo.DateOfLastCalibration = this.dateTime;
        }
    }
}
