using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriteMex.Data.Audiogram;
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// The the old PluginConfiguration class, we now hav to allow the PluginConfiguration to have multiple instances at the same time.
	/// This  was needed, to be able to have multiple instances of AudDocument and therewith multiple instances of the locals audiometer.
	/// </summary>
    public class PluginConfiguration : BaseOptions<ConfigNotificationID>, IPluginConfiguration
    {
        #region attribute -> pluginConfiguration
        private static PluginConfiguration pluginConfiguration;
        #endregion

		private bool monitoringAndLevelsInitialized = false;

        #region attribute -> deviceOptions
        BriteMex.Drivers.DeviceOptions deviceOptions;
        #endregion

        #region attribute -> launchConfigurationWizard

        /// <summary>
        /// Default value for <see cref="LaunchConfigurationWizard"/>
        /// </summary>
        private const bool launchConfigurationWizardDefault = false;

        private bool launchConfigurationWizard = launchConfigurationWizardDefault;
        #endregion

        #region attribute -> enableAmbientNoiseAssessor

        /// <summary>
        /// Default value for <see cref="EnableAmbientNoiseAssessor"/>
        /// </summary>
        private const bool enableAmbientNoiseAssessorDefault = false;

        private bool _enableAmbientNoiseAssessor = enableAmbientNoiseAssessorDefault;
        #endregion

        #region attribute -> enablePortableSpeech

        /// <summary>
        /// Default value for <see cref="EnablePortableSpeech"/>
        /// </summary>
        private const bool _enablePortableSpeechDefault = false;

        private bool _enablePortableSpeech = _enablePortableSpeechDefault;
        #endregion

        #region attribute -> portableSpeechState
        private PortableSpeechState portableSpeechState;
        #endregion

		#region attribute -> monitoringAndLevels
		private MonitoringAndLevelsV1 monitoringAndLevels = new MonitoringAndLevelsV1();
		#endregion

		#region attribute -> MonitoringAndLevelsV0
		private MonitoringAndLevelsV0 monitoringAndLevelsV0 = new MonitoringAndLevelsV0();
		#endregion
        #region attribute -> advancedTransducerSetup
        private AdvancedTransducerSetup advancedTransducerSetup = new AdvancedTransducerSetup();
        #endregion


        #region attribute -> specialtests
        private SpecialTestTabs specialtests = new SpecialTestTabs();
        #endregion


        #region attribute -> localization
        private Localization localization = new Localization();
        #endregion

        #region attribute -> lookPatientInTheEye
        /// <summary>
        /// Default value for <see cref="LookPatientInTheEye"/>
        /// </summary>
        private const bool LookPatientInTheEyeDefault = true;

        private bool lookPatientInTheEye = LookPatientInTheEyeDefault;
        #endregion

        #region attribute -> stimulusPosition
        /// <summary>
        /// Default value for <see cref="StimulusPosition"/>
        /// </summary>
        private const StimulusPosition StimulusPositionDefault = StimulusPosition.RightUpperArm;
        private StimulusPosition stimulusPosition = StimulusPositionDefault;
        #endregion

        #region attribute -> easyControlPanelsSetup
        private EasyControlPanelsSetup easyControlPanelsSetup = new EasyControlPanelsSetup();
        #endregion

        #region attribute -> pediatricConfiguration
        private PediatricConfiguration pediatricConfiguration = new PediatricConfiguration();
        #endregion

        #region attribute -> knownDevices
        private DeviceList knownDevices = new DeviceList();
        #endregion

        #region attribute -> tinnitusQuestionnaireFile1
        private string tinnitusQuestionnaireFile1 = "";
        #endregion

        #region attribute -> tinnitusQuestionnaireFile2
        private string tinnitusQuestionnaireFile2 = "";
        #endregion

        #region attribute -> signalBandwidthIsts

        private SignalBandwidths signalBandwidthIsts = SignalBandwidths.GetDefaultIsts();
        #endregion

        #region attribute -> symbolSelection
        private SymbolDictionary symbolSelection = new SymbolDictionary();
        #endregion

        #region attribute -> portableSpeechConfiguration

        private PortableSpeechConfiguration portableSpeechConfiguration = new PortableSpeechConfiguration();
        #endregion

		#region attribute -> _browsedWordLists
		private List<string> _browsedWordLists;
		#endregion

        #region attribute -> doDefaultLoad
        private bool doDefaultLoad = true;
        #endregion

        #region attribute -> unmerged
        private bool unmerged = true;
		#endregion

		#region attribute -> _allowInsertOfAudToneCntDnt
		private const bool allowInsertOfAudToneCntDntDefault = false;

		private bool _allowInsertOfAudToneCntDnt = allowInsertOfAudToneCntDntDefault;
		#endregion

		#region attribute -> eraConversion
		private ERAConversion eraConversion = new ERAConversion();
		#endregion

        #region attribute -> boneOscillatorLevels
		private BoneOscillatorLevels boneOscillatorLevels = new BoneOscillatorLevels();
		#endregion

		#region attribute -> maskingAssistantLevels
		private MaskingAssistantLevels maskingAssistantLevels = new MaskingAssistantLevels();
		#endregion

		#region attribute -> freqSpecWarble
		private readonly FrequencySpecificWarble freqSpecWarble = new FrequencySpecificWarble();
		#endregion

		#region attribute -> audiometerCalibrationCache
		private BriteMex.Plugin.Aud.AudiometerCalibrationCache audiometerCalibrationCache = new BriteMex.Plugin.Aud.AudiometerCalibrationCache();
		#endregion
		
		#region attribute -> _newAudActionDefaultChoice
		/// <summary>
		/// The default behavior when an action button is opened.
		/// When set to NewActionDefaultChoices.NEW, the default option will be to create a new dataset.
		/// When set to NewActionDefaultChoices.OVERWRITE, the default option will be to overwrite the last dataset
		/// </summary>
		private NewActionDefaultChoices _newAudActionDefaultChoice = NewActionDefaultChoices.NEW;

		#endregion
		
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PluginConfiguration"/> class.
		/// </summary>
		public PluginConfiguration()
            : base(ConfigNotificationID.None)
        {
			// Each sub-configuration forwards its change events to this object, so a subscriber to
			// this object also hears about nested changes. This only works because the property
			// setters copy values in with Initialize instead of replacing the objects.
			this.advancedTransducerSetup.OptionsChanged += this.HandleOptionsChanged;
			this.SpecialTestTabs.OptionsChanged += this.HandleOptionsChanged;
			this.localization.OptionsChanged += this.HandleOptionsChanged;
			this.monitoringAndLevels.OptionsChanged += this.HandleOptionsChanged;
			this.boneOscillatorLevels.OptionChanged += this.HandleOptionsChanged;
			this.maskingAssistantLevels.OptionChanged += this.HandleOptionsChanged;
			this.freqSpecWarble.OptionChanged += this.HandleOptionsChanged;
			this.easyControlPanelsSetup.OptionsChanged += this.HandleOptionsChanged;
			this.pediatricConfiguration.OptionsChanged += this.HandleOptionsChanged;
			this.signalBandwidthIsts.OptionsChanged += this.HandleOptionsChanged;
			this.portableSpeechConfiguration.OptionsChanged += this.HandleOptionsChanged;
            
		}
		#endregion
		#region events consuming

        public override event EventHandler<EventArgs<ConfigNotificationID>> IdentifiedOptionChanged;

		/// <summary>
		/// Notifies the specified notification set...
		/// </summary>
		/// <param name="notif">The notification.</param>
		private void IdentifiedNotify(EventArgs<ConfigNotificationID> notif)
		{
			// While events are suppressed, the identified event is skipped, but the base
			// notification in Notify still runs first. A null argument is reported as
			// ConfigNotificationID.None.
			if (this.IdentifiedOptionChanged != null && !suppressEvents)
			{
				if (notif != null)
				{
					this.IdentifiedOptionChanged(this, notif);
				}
				else
				{
					this.IdentifiedOptionChanged(this, new EventArgs<ConfigNotificationID>(ConfigNotificationID.None));
				}
			}
		}

        protected override void Notify(ConfigNotificationID notificationID)
        {
            base.Notify(notificationID);
            IdentifiedNotify(new EventArgs<ConfigNotificationID>(notificationID));
        }

        protected override void Notify(System.EventArgs notificationID)
        {
            base.Notify(notificationID);
            // Only event arguments that carry a ConfigNotificationID are passed on unchanged; any
            // other kind of argument is reported as ConfigNotificationID.None.
            var eventArgs = notificationID as EventArgs<ConfigNotificationID>;
            if(eventArgs!=null)
            {
                IdentifiedNotify(eventArgs);
                return;
            }
            IdentifiedNotify(new EventArgs<ConfigNotificationID>(ConfigNotificationID.None));
        }
		#endregion
		#region properties
        public static PluginConfiguration Instance
        {
            get
            {
                // The static instance is created lazily on first read and is not guarded by a
                // lock; two threads reading it first at the same time can each create an instance.
                if (pluginConfiguration == null)
                {
                    pluginConfiguration = new PluginConfiguration();
                }
                return pluginConfiguration;
            }
            set
            {
                // Assigning a new instance while one exists copies the values into the existing
                // object via Initialize instead of replacing it, so references held elsewhere and
                // the event subscriptions made in its constructor stay valid. Assigning null
                // clears the instance, and the next read creates a fresh default one.
                if(pluginConfiguration == null || value == null)
                {
                    pluginConfiguration = value;
                }
                else
                {
                    pluginConfiguration.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Monitoring and Levels Setup.
        /// </summary>
        /// <value>
        /// The Monitoring and Levels Setup.
        /// </value>
		[System.Xml.Serialization.XmlElement("MonitoringAndLevelsV1")]
		public MonitoringAndLevelsV1 MonitoringAndLevels
        {
            get { return this.monitoringAndLevels; }
    		set
	    	{
				this.monitoringAndLevels.Initialize(value);
				// Setting this flag stops a later assignment of the older MonitoringAndLevelsV0
				// element from overwriting these values with migrated ones.
				monitoringAndLevelsInitialized = true;
			}
        }

        IMonitoringAndLevels IPluginConfiguration.MonitoringAndLevels
        {
            get { return monitoringAndLevels; }
        }

        /// <summary>
        /// Gets the Monitoring and Levels Setup.
        /// </summary>
        /// <value>
        /// The Monitoring and Levels Setup.
        /// </value>
		[BriteMex.Utility.GlobalizedPropertyAttribute("MonitoringAndLevels", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings"), System.Xml.Serialization.XmlElement("MonitoringAndLevels")]
		[Obsolete]
		public MonitoringAndLevelsV0 MonitoringAndLevelsV0
		{
			get
			{
				// The getter always returns null, so the older element is only read and never
				// written back; only the newer MonitoringAndLevelsV1 element carries the values
				// forward.
				return null;
			}
			set
			{
				if (value != null)
				{
					// The older values are still kept in their own field, even when migration is
					// skipped.
					this.monitoringAndLevelsV0.Initialize(value);

					// The older format is migrated only when the newer MonitoringAndLevelsV1
					// element has not been set yet. If the newer element is read after this one,
					// its setter overwrites the migrated values; if it is read before, this
					// migration is skipped.
					if (!monitoringAndLevelsInitialized)
					{
						// Each single older monitoring level feeds both the speech and the tone
						// level of its channel in the new format. For example, an older channel 1
						// level of 40 gives a speech level of 40 and a tone level of 40.
						MonitoringAndLevelsV1 migratedValue = ConvertFromOld(value);
						this.monitoringAndLevels.Initialize(migratedValue);
					}
				}
			}
		}

		private static MonitoringAndLevelsV1 ConvertFromOld(MonitoringAndLevelsV0 oldClass)
		{
			if (oldClass == null)
			{
				return null;
			}

			// The migration works on a clone, so the new object does not share its internals with
			// the older object.
			MonitoringAndLevelsV0 rPValues = (MonitoringAndLevelsV0)oldClass.Clone();

			var returnValue = new MonitoringAndLevelsV1()
							  {
								  DesktopMicrophoneSensitivity = rPValues.DesktopMicrophoneSensitivity,
								  HeadsetMicrophoneSensitivity = rPValues.HeadsetMicrophoneSensitivity,
								  FileSourceLevels = rPValues.FileSourceLevels,
								  LineInSourceLevels = rPValues.LineInSourceLevels,
								  CDSourceLevels = rPValues.CDSourceLevels,
								  TalkForwardLevel = rPValues.TalkForwardLevel,
								  TalkbackLevel = rPValues.TalkbackLevel,
								  MonitoringChannel1LevelSpeech = rPValues.MonitoringChannel1Level,
								  MonitoringChannel1LevelTone = rPValues.MonitoringChannel1Level,
								  MonitoringChannel2LevelSpeech = rPValues.MonitoringChannel2Level,
								  MonitoringChannel2LevelTone = rPValues.MonitoringChannel2Level
							  };
			return returnValue;
		}

        /// <summary>
        /// Gets or sets the device options.
        /// </summary>
        /// <value>The device options.</value>
		[BriteMex.Utility.OptionalAtExport]
        public BriteMex.Drivers.DeviceOptions DeviceOptions
        {
            get { return this.deviceOptions; }
            set { this.SetAndNotify(ref this.deviceOptions, value, ConfigNotificationID.DriverDevicesChanged);}
        }


        /// <summary>
        /// Gets or sets the Options for the Advanced Transducer Setup.
        /// </summary>
        /// <value>
        /// The Transducer Options.
        /// </value>
		[BriteMex.Utility.GlobalizedPropertyAttribute("AdvancedTransducerSetup", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public AdvancedTransducerSetup AdvancedTransducerSetup
        {
            get { return this.advancedTransducerSetup; }
            set { this.advancedTransducerSetup.Initialize(value); }

        }

        IAdvancedTransducerSetup IPluginConfiguration.AdvancedTransducerSetup
        {
            get { return this.advancedTransducerSetup; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to launch the configuration wizard.
        /// </summary>
        /// <value> false
        /// This setting is needed to wizard is relaunched after a software update
        /// </value>
        [System.ComponentModel.DefaultValue(true)]
		[Browsable(false)]
		[BriteMex.Utility.OptionalAtExport]
        public bool LaunchConfigurationWizard
        {
            // The getter always returns the constant default, false, whatever was last assigned,
            // so a stored true never survives a read. The attribute above declares the default as
            // true, which does not match this constant.
            get { return PluginConfiguration.launchConfigurationWizardDefault; }
            set { this.SetAndNotify(ref this.launchConfigurationWizard, value); }
        }

        /// <summary>
        /// Gets or sets the special tests.
        /// </summary>
        /// <value>
        /// The special tests.
        /// </value>
        public SpecialTestTabs SpecialTestTabs
        {
            get { return this.specialtests; }
            set
            {
                this.specialtests.Initialize(value);
            }
        }

        ISpecialTestTabs IPluginConfiguration.SpecialTestTabs
        {
            get { return this.SpecialTestTabs; }
        }

        /// <summary>
        /// Gets or sets the localization.
        /// </summary>
        /// <value>
        /// The localization.
        /// </value>
        public Localization Localization
        {
            get { return this.localization; }
            set { this.localization.Initialize(value); }
        }

        ILocalization IPluginConfiguration.Localization
        {
            get { return this.Localization; }
        }

		/// <summary>
		/// Gets or sets a value indicating whether to enable Ambient Noise Assessor (ANA).
		/// </summary>
		/// <value>
		/// If sound level meter options is present and this property is set to true, ANA can be used from Measurement module
		/// </value>		
		[System.ComponentModel.Browsable(false)]
		public bool EnableAmbientNoiseAssessor
		{
			get { return this._enableAmbientNoiseAssessor; }
			set { this.SetAndNotify(ref this._enableAmbientNoiseAssessor, value); }
		}

        /// <summary>
        /// Gets a value indicating whether the near end mode shall be disabled.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool UseFrontBackSpeaker
        {
            get 
            {
            	// Precedence: when the portable speech system is on, its LockStimulusToChannel1
            	// decides; when it is not in service, the result is false; in every other state
            	// the localization setting decides.
            	if (PortableSpeechState == PortableSpeechState.On)
            	{
            		return PortableSpeechConfiguration.LockStimulusToChannel1;
            	}
            	
            	if (PortableSpeechState == PortableSpeechState.NotInService)
            	{
            		return false;
            	}
            	
            	return Localization.FrontBackSpeaker;
            }
        }
		


        /// <summary>
        /// Gets or sets a value indicating whether to enable portable speech system.
        /// </summary>
        /// <value>
        /// If sound level meter options is present and this property is set to true, portable speech system can be used from Measurement module
        /// </value>
		[System.ComponentModel.DefaultValue(_enablePortableSpeechDefault)]
		public bool EnablePortableSpeech
        {
            get { return this._enablePortableSpeech; }
            set 
            {
            	// Notifies only on an actual change, using the mute-policy notification ID rather
            	// than a state-change ID.
            	if (_enablePortableSpeech != value)
            	{
            		_enablePortableSpeech = value;
            		Notify(ConfigNotificationID.PortableSpeechMutePolicyOptions);
            	}
            }
        }

		/// <summary>
        /// Indicates the state of a the portable speech system.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public PortableSpeechState PortableSpeechState
        {
            get { return this.portableSpeechState; }
            set 
            {
            	if (portableSpeechState != value)
            	{
            		portableSpeechState = value;
            		Notify(ConfigNotificationID.PortableSpeechStateChanged);
            	}
            }
        }
        

        IPortableSpeechConfiguration IPluginConfiguration.PortableSpeechConfiguration
        {
            get { return this.PortableSpeechConfiguration; }
        }

        /// <summary>
        /// Gets or sets portable speech configuration.
        /// </summary>
        public PortableSpeechConfiguration PortableSpeechConfiguration
        {
            get { return this.portableSpeechConfiguration; }
            set { this.portableSpeechConfiguration.Initialize(value); }
        }
        /// <summary>
        /// Gets or sets the known devices.
        /// </summary>
        /// <value>The known devices.</value>
		[BriteMex.Utility.OptionalAtExport]
        public DeviceList KnownDevices
        {
            get
            {
                return this.knownDevices;
            }
            set
            {
                // The list is replaced by reference and without a notification; assigning null
                // makes AddDevice throw when it loops over the list.
                this.knownDevices = value;
            }
        }
       
        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="devOptions">The device to remember.</param>
        public void AddDevice(BriteMex.Drivers.DeviceOptions devOptions)
        {
            if (devOptions != null)
            {
                bool isOk = true;
                foreach(BriteMex.Drivers.DeviceOptions dev in this.KnownDevices)
                {
                	//IR/CR device doe snot have a serial number. If it has one, it overwrites the this.SerialNumber!
                    if (dev.DeviceName == devOptions.DeviceName && dev.DisplayName == devOptions.DisplayName)
                    {
                        // A serial number of 0 is treated as "none", so it never overwrites a
                        // serial number already stored.
                        if (devOptions.SerialNumber != 0)
                        {
                            dev.SerialNumber = devOptions.SerialNumber;
                        }
                        isOk = false;
                        break;
                    }
                }
                if (isOk)
                {
                    this.KnownDevices.Add(devOptions);
                }
            }
        }

		/// <summary>
		/// Controls, wether the Mini Physio Control shows a computerized image of the patient able to look at the tester,
		/// or not. In version 4.1 used to configure the Mini Physio.
		/// </summary>
		[System.ComponentModel.DefaultValue(LookPatientInTheEyeDefault)]
		public bool LookPatientInTheEye
		{
			get { return this.lookPatientInTheEye; }
			set
			{
				if (value != lookPatientInTheEye)
				{
					lookPatientInTheEye = value;
					Notify(ConfigNotificationID.MiniPhysioControlLookMode);
				}
			}
		}

		/// <summary>
		/// Gets or sets the stimulus position.
		/// This can be RightUpperArm or RightForehead.
		/// </summary>
		[System.ComponentModel.DefaultValue(StimulusPositionDefault)]
		public BriteMex.Plugin.Aud.StimulusPosition StimulusPosition
		{
			get
			{
				return this.stimulusPosition;
			}
			set
			{
				if (value == this.stimulusPosition)
				{
					return;
				}

				this.stimulusPosition = value;
				this.Notify(ConfigNotificationID.MiniPhysioControlDepartureModechange);
			}
		}

        /// <summary>
        /// Gets or sets configuration for EasyControl Panels.
        /// </summary>
        /// <value>
        /// The Easy Control Panels Setup.
        /// </value>
        public EasyControlPanelsSetup EasyControlPanelsSetup
        {
            get { return this.easyControlPanelsSetup; }
            set { this.easyControlPanelsSetup.Initialize(value); }
        }

        EasyControlPanelsSetup IPluginConfiguration.EasyControlPanelsSetup
        {
            get { return this.EasyControlPanelsSetup; }
        }

		/// <summary>
		/// Gets or sets the instance of PediatricConfiguration providing the options for Pediatric Measurements.
		/// </summary>
		public PediatricConfiguration PediatricConfiguration
		{
			get { return this.pediatricConfiguration; }
			set { this.pediatricConfiguration.Initialize(value); }
		}

		/// <summary>
		/// Gets or sets the name of the tinnitus questionnaire file.
		/// </summary>
		/// <value>The name of the tinnitus questionnaire file.</value>
		[System.ComponentModel.DefaultValue("")]
		public string TinnitusQuestionnaireFile1
		{
			get { return this.tinnitusQuestionnaireFile1; }
			set
			{
				// The file names change without a notification, unlike most other settings here.
				if (this.tinnitusQuestionnaireFile1 != value)
				{
					this.tinnitusQuestionnaireFile1 = value;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the name of the tinnitus questionnaire file.
		/// </summary>
		/// <value>The name of the tinnitus questionnaire file.</value>
		[System.ComponentModel.DefaultValue("")]
		public string TinnitusQuestionnaireFile2
		{
			get { return this.tinnitusQuestionnaireFile2; }
			set
			{
				if (this.tinnitusQuestionnaireFile2 != value)
				{
					this.tinnitusQuestionnaireFile2 = value;
				}
			}
		}

		/// <summary>
		/// Gives access to the configured Signalbandwidths for ISTS as an element class
		/// </summary>
        public SignalBandwidths SignalBandwidthIsts
        {
            get { return this.signalBandwidthIsts; }
            set { this.signalBandwidthIsts.Initialize(value); }
        }

		/// <summary>
		/// Gives access to the configured Signalbandwidths for ISTS as an interface
		/// </summary>
        BriteMex.Plugin.Aud.ISignalBandwidths IPluginConfiguration.SignalBandwidthIsts
        {
            get { return this.signalBandwidthIsts; }
            
        }

		#endregion

        /// <summary>
        /// Funktion for deep cloning of LocalSettings
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return this.Clone<PluginConfiguration>(this);
        }


		#region symbol selection

		/// <summary>
		/// Gets or sets a value indicating which kind of Symbols shall be used in the audogram.
		/// </summary>
		/// <value>The symbol selection.</value>
		public SymbolDictionary SymbolSelection
		{
			get
			{
				// The default symbol file is loaded at most once, on the first read, and only if
				// nothing has been assigned yet. Because the flag is cleared after that first
				// read, emptying the dictionary later does not reload the defaults.
				if (doDefaultLoad && this.symbolSelection.Count == 0)
				{
					symbolSelection = SymbolSet.LoadFromDefaultFile();
				}
				doDefaultLoad = false;

				return this.symbolSelection;
			}
			set
			{
				// merge from Custom to Default symbolset must lead mandatory to a diff on symbolsets
				// in compare-method, when receiving the options diff on send
				if (unmerged)
				{
					// Reading SymbolSelection here can itself trigger the default load, so the
					// defaults are present before the merge compares keys.
					symbolSelection = MergeSymbols(SymbolSelection, value);
					unmerged = false;
					// local change in merge, must be send
					Notify(ConfigNotificationID.SymbolSystemChanged);
				}

				// The merge has already stored the incoming object in the field, so SetAndNotify
				// may see no change here. The explicit Notify above makes sure the change from the
				// merge is still reported.
				this.SetAndNotify(ref this.symbolSelection, value, ConfigNotificationID.SymbolSystemChanged);

			}
		}

		/// <summary>
		/// Merges the symbols.
		/// If defined, a new symbol from defaultSymbolSelection is added to defaultSymbolSelection.
		/// </summary>
		/// <param name="defaultSymbolSelection">The default symbol selection.</param>
		/// <param name="currentSymbolSelection">The current symbol selection.</param>
		/// <returns></returns>
		private SymbolDictionary MergeSymbols(SymbolDictionary defaultSymbolSelection, SymbolDictionary currentSymbolSelection)
		{
			// The merge only adds missing keys; for a symbol present in both, the current value
			// wins. For example, defaults {A, B} and current {B, C} give {B, C, A}, with B keeping
			// its current value.
			foreach (Symbols symbol in defaultSymbolSelection.Keys.Except(currentSymbolSelection.Keys))
			{
				currentSymbolSelection.Add(symbol, defaultSymbolSelection[symbol]);
			}
			return currentSymbolSelection;
		}

		#endregion

		/// <summary>
		/// Conversion scalar
		/// </summary>
		public ERAConversion ERAConversion
		{
			get { return this.eraConversion; }
			set { this.eraConversion.Initialize(value); }
		}

		public BoneOscillatorLevels BoneOscillatorLevels
		{
			get { return this.boneOscillatorLevels; }
			set { this.boneOscillatorLevels.Initialize(value); }
		}

		public MaskingAssistantLevels MaskingAssistantLevels
		{
			get { return this.maskingAssistantLevels; }
			set { this.maskingAssistantLevels.Initialize(value); }
		}

		/// <summary>
		/// Gets the instance of frequency specific warble.
		/// </summary>
		public FrequencySpecificWarble FrequencySpecificWarble
		{
			get { return this.freqSpecWarble; }
			set { this.freqSpecWarble.Initialize(value); }
		}

		/// <summary>
		/// Gets or sets the audiometer calibration cache.
		/// </summary>
		/// <value>
		/// The audiometer calibration cache.
		/// </value>
		[BriteMex.Utility.DiscardAtExport()]
		public BriteMex.Plugin.Aud.AudiometerCalibrationCache AudiometerCalibrationCache
		{
			get { return this.audiometerCalibrationCache; }
			set { this.audiometerCalibrationCache = value; }
		}
		

		/// <summary>
		/// Gets or sets any  word lists that have been  by this audiometer.
		/// </summary>
		/// <value>
		/// List of word lists in audiometer memory<para/>
		/// List items are valid file pathnames, may be empty
		/// </value>
		public List<String> BrowsedWordLists
		{
			get
			{
				// A null list, whether never stored or assigned as null, is replaced by an empty
				// list on read, so callers never get null here.
				if (_browsedWordLists == null)
				{
					//return empty list when nothing has been stored
					_browsedWordLists = new List<string>();
				}

				return _browsedWordLists;
			}
			set
			{
				_browsedWordLists = value;
			}
		}

		/// <summary>
		/// Add the a  filePath  to the list of stored  word lists.
		/// </summary>
		/// <param name="filePath">
		/// Path to a word list
		/// </param>
		public void AddBrowsedWordList(string filePath)
		{
			// Duplicates are not checked, so the same path can be added more than once. Remove
			// drops only the first occurrence and does nothing if the path is absent.
			this.BrowsedWordLists.Add(filePath);
		}

		/// <summary>
		/// Removes the filepath from the list of  word lists from memory
		/// </summary>
		/// <param name="filePath">
		/// Path to a word list
		/// </param>
		public void RemoveBrowsedWordList(string filePath)
		{
			this.BrowsedWordLists.Remove(filePath);
		}

		/// <summary>
		/// Gets or sets a value indicating whether inserts are allowed for AUD, TONE, CNT, and DNT media within Contralateral Suppression test.
		/// </summary>
		/// <value>
		/// <c>true</c> to allow inserts; otherwise, <c>false</c>.
		/// </value>
		public bool AllowInsertOfAudToneCntDnt
		{
			get { return this._allowInsertOfAudToneCntDnt; }
			set { this._allowInsertOfAudToneCntDnt = value; }
		}

		/// <summary>
		/// Gets or sets the default behavior when a new option button is opened.
		/// When set to NewActionDefaultChoices.NEW, the default option will be to create a new dataset.
		/// When set to NewActionDefaultChoices.OVERWRITE, the default option will be to overwrite the last dataset
		/// </summary>
		public NewActionDefaultChoices NewAudActionDefaultChoice
		{
			get
			{
				return _newAudActionDefaultChoice;
			}
			set
			{
				this._newAudActionDefaultChoice = value;
			}
		}
        #region IVisibility Members

        /// <summary>
        /// Gets the visibility.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns></returns>
        public BriteMex.Plugin.Visibility GetVisibility(string identifier)
        {
            return specialtests.GetVisibility(identifier);
        }

        #endregion

        /// <summary>
        /// reset stored last applied, returned directly from audiometer, talkforward level to initial value
        /// </summary>
	    public void ResetTalkForwardLevel()
	    {
            // This works on this object's own monitoring and levels settings.
            this.MonitoringAndLevels.TalkForwardLevel = this.MonitoringAndLevels.InitialTalkForwardLevel; 	
        }
    }
	/// <summary>
	/// Provides the options for the selection of different connection setups fpor transducers
	/// </summary>
	public class AdvancedTransducerSetup : ExpandableOption<ConfigNotificationID>, IAdvancedTransducerSetup
	{
		/// <summary>
		/// Gets or sets a value indicating which Insert Phone Config shall be used in Measurements
		/// </summary>
		/// <value>The insert phone.</value>
		/// <remarks>This option only specifies the default setting in Measuremnt Control.
		/// It does not modify the hardware setting directly.</remarks>
		[System.ComponentModel.DefaultValue(insertPhoneDefault)]
		public BriteMex.Plugin.Aud.InsertPhoneSelection InsertPhone
		{
			get
			{
				return this.insertPhone; ;
			}
			set
			{
				this.SetAndNotify(ref this.insertPhone, value, ConfigNotificationID.InsertPhone);
			}
		}

		/// <summary>
		/// Default value for <see cref="InsertPhone"/>.
		/// </summary>
		private const BriteMex.Plugin.Aud.InsertPhoneSelection insertPhoneDefault = BriteMex.Plugin.Aud.InsertPhoneSelection.UpperArmStandard;
		private BriteMex.Plugin.Aud.InsertPhoneSelection insertPhone = insertPhoneDefault;


		/// <summary>
		/// Gets or sets a value indicating which Bone Conductor shall be used in Measurements
		/// </summary>
		/// <value>The bone conductor.</value>
		/// <remarks>This option only specifies the default setting in Measuremnt Control.
		/// It does not modify the hardware setting directly.</remarks>
		[System.ComponentModel.DefaultValue(boneConductorDefault)]
		public BriteMex.Plugin.Aud.BoneConductorSelection BoneConductor
		{
			get
			{
				return this.boneConductor;
			}
			set
			{
				if (value != this.boneConductor)
				{
					var trace = BriteMex.Diagnostics.OdsTrace.Instance;
					// A bone conductor change is traced with the full call stack before it is
					// stored; assigning the same value again writes no trace.
					var message = String.Format("[New BC selection in Config: {0}, old BC selection: {1}]", value, boneConductor);
					trace.WriteVerboseWithCompleteStack(message);
				}
				this.SetAndNotify(ref this.boneConductor, value, ConfigNotificationID.BoneConductor);
			}
		}

		/// <summary>
		/// Default value for <see cref="BoneConductor"/>.
		/// </summary>
		private const BriteMex.Plugin.Aud.BoneConductorSelection boneConductorDefault = BriteMex.Plugin.Aud.BoneConductorSelection.Forehead;
		private BriteMex.Plugin.Aud.BoneConductorSelection boneConductor = boneConductorDefault;


		/// <summary>
		/// Default value for <see cref="PatientResponder"/>.
		/// </summary>
		private const BriteMex.Plugin.Aud.PatientResponderSelection patientResponderDefault = BriteMex.Plugin.Aud.PatientResponderSelection.ResponderPushButton;

		/// <summary>
		/// Gets or sets the TX Responder Selection value in Measurements
		/// </summary>
		/// <value>TabIndex to set</value>
		/// <remarks>This option only specifies the default setting in Measuremnt Control.
		/// It does not modify the hardware setting directly.</remarks>
		[System.ComponentModel.DefaultValue(patientResponderDefault)]
		public BriteMex.Plugin.Aud.PatientResponderSelection PatientResponder
		{
			get
			{
				return this.patientResponder;
			}
			set
			{
				this.SetAndNotify(ref this.patientResponder, value, ConfigNotificationID.PatientResponder);
			}
		}
		private BriteMex.Plugin.Aud.PatientResponderSelection patientResponder = patientResponderDefault;


		/// <summary>
		/// Constructor
		/// </summary>
		public AdvancedTransducerSetup()
			: base(ConfigNotificationID.None)
		{
		}
		/// <summary>
		/// Implements ICloneable interface, and defines implementation of deep cloning insted of default shallow cloning
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return this.Clone<AdvancedTransducerSetup>(this);
		}
	}
	/// <summary>
	/// Provides configuration of localization concerning front/back speaker system with Maico SPEED 2000 audiometer
	/// and B.Sensory amplifier,
	/// Provides whether.
	/// * the Bone Surgical Achievement (BSA) shall be offered
	/// instead of Bone Conduction Level (BCL)
	/// </summary>
	public class Localization : ExpandableOption<ConfigNotificationID>, ILocalization
	{
		#region attribute -> enableBSA
        /// <summary>
        /// Default value for <see cref="EnableBSA"/>
        /// </summary>
        private const bool enableBSADefault = false;

        private bool enableBSA = enableBSADefault;
		#endregion

        #region attribute -> useMaskingThreshold
        /// <summary>
        /// Default value for <see cref="UseMaskingThreshold"/>
        /// </summary>
        private const bool useMaskingThresholdDefault = false;

        private bool useMaskingThreshold = useMaskingThresholdDefault;
        #endregion

        #region SrtDesignation

		/// <summary>
		/// Default value for <see cref="SrtDesignation"/>
		/// </summary>
		private const BriteMex.Data.Audiogram.AudCommon.TAUXParm SrtDesignationDefault = BriteMex.Data.Audiogram.AudCommon.TAUXParm.PERCENT_75;
		#endregion

		#region attribute -> frontBackSpeaker
		private bool frontBackSpeaker;
		#endregion

		#region attribute -> srtDesignation
		private BriteMex.Data.Audiogram.AudCommon.TAUXParm srtDesignation = SrtDesignationDefault;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public Localization()
			: base(ConfigNotificationID.None)
		{
		}

        /// <summary>
        /// Gets a value indicating whether Bone Surgical Achievement (BSA) shall be used instead of Bone Conduction Level (BCL).
        /// </summary>
        [System.ComponentModel.DefaultValue(enableBSADefault)]
        public bool EnableBSA
        {
            get { return this.enableBSA; }
            set 
            {
                if (this.enableBSA != value)
                {
                    this.enableBSA = value;
                    this.Notify(ConfigNotificationID.EnableBSA);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether masking threshold shall be used instead of off response level (ORL).
        /// </summary>
        [System.ComponentModel.DefaultValue(useMaskingThresholdDefault)]
        public bool UseMaskingThreshold
        {
            get { return this.useMaskingThreshold; }
            set
            {
                if (this.useMaskingThreshold != value)
                {
                    this.useMaskingThreshold = value;
                    this.Notify(ConfigNotificationID.UseMaskingThreshold);
                }
            }
        }

		/// <summary>
		/// Gets or sets the SRT designation, used to retrieve the designation suitable for the desired speech reception threshold.
		/// </summary>
		/// <value>
		/// The index of (or 'pointer on') the selected option in this array :<br></br>
		/// <see cref="DirectAudNames"/>
		/// </value>
		[System.ComponentModel.DefaultValue(SrtDesignationDefault)]
		public BriteMex.Data.Audiogram.AudCommon.TAUXParm SrtDesignation
		{
			get { return this.srtDesignation; }
			set
			{
				if (this.srtDesignation != value)
				{
					this.srtDesignation = value;
					this.Notify(ConfigNotificationID.SrtDesignation);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the Speed Select switch is operable.
		/// </summary>
		/// <value>
		/// <c>true</c> if Speed Select switch is operable, otherwise, <c>false</c>.
		/// </value>		
		public bool FrontBackSpeaker
		{
			get { return this.frontBackSpeaker; }
			set
			{
				if (this.frontBackSpeaker != value)
				{
					this.frontBackSpeaker = value;
					this.Notify(ConfigNotificationID.FrontBackSpeaker);
				}
			}
		}

		/// <summary>
		/// Funktion for deep cloning of LocalSettings
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return this.Clone<Localization>(this);
		}
	}
	///<summary>
	///Provides access to special tests supported by different audiometers or by configuration.
	///</summary>
	public class SpecialTestTabs : ExpandableOption<ConfigNotificationID>, ISpecialTestTabs
	{
		#region attribute -> showPediatric
		private const bool showPediatricDefault=true;
		#endregion

		#region attribute -> showLoudnessScaling
		private const bool showLoudnessScalingDefault=true;
		#endregion
		#region attribute -> showSISI
		private const bool showSISIDefault=true;

		#endregion
        #region attribute -> showABLB
        private const bool showABLBDefault=true;
        #endregion
		#region attribute -> showTriggeredMixedMasking
		private const bool showMLDDefault=true;
		#endregion
		#region attribute -> showDLI
		private const bool showDLIDefault=true;
		#endregion
		#region attribute -> showQuickSIN
		private const bool showQuickSINDefault=true;
		#endregion
        #region attribute -> showLipRead
        private const bool showLipReadDefault = true;
        #endregion
		#region attribute -> showTinnitus
		private const bool ShowTinnitusDefault = true;
		#endregion
        #region attribute -> showOldenburg
        ///<summary>
        /// //in the Default-settings(Audone compat.) Oldenburg is not visible
        /// </summary>
        private const bool showOldenburgDefault = false;
        #endregion
		#region attribute -> showBekesy
        private const bool showBekesyDefault = true;
		#endregion

		#region attribute -> showANL
		private const bool showANLDefault = false;
		#endregion

		private Dictionary<string, BriteMex.Plugin.Visibility> visibility;

		private bool showMldUser = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public SpecialTestTabs()
			: base(ConfigNotificationID.None)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether to offer Pediatric tests as a tab.
		/// </summary>
		/// <value>
		/// <c>true</c> if show pediatric; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showPediatricDefault)]
		public bool ShowPediatric
		{
			// Identifiers with no stored entry report the default visibility value, which is
			// treated as shown; only an explicit Hide counts as hidden.
			get { return !(GetVisibility("PediatricTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowPediatric)
				{
					SetVisibility("PediatricTest", value);
					this.Notify(ConfigNotificationID.ShowPediatric);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show loudness scaling tests as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if [show loudness scaling]; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showLoudnessScalingDefault)]
		public bool ShowLoudnessScaling
		{
			get { return !(GetVisibility("LoudnessScalingTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowLoudnessScaling)
				{
					SetVisibility("LoudnessScalingTest", value);
					this.Notify(ConfigNotificationID.ShowLoudnessScaling);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show SISI test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show SISI; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showSISIDefault)]
		public bool ShowSISI
		{
			get { return !(GetVisibility("SISITest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowSISI)
				{
					SetVisibility("SISITest", value);
					this.Notify(ConfigNotificationID.ShowSISI);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show ABLB test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show ABLB; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showABLBDefault)]
		public bool ShowABLB
		{
			get { return !(GetVisibility("ABLBTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowABLB)
				{
					SetVisibility("ABLBTest", value);
					this.Notify(ConfigNotificationID.ShowABLB);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show Triggered Mixed Masking test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show Triggered Mixed Masking; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showMLDDefault)]
		public bool ShowMLD
		{
			// MLD reads a separate boolean flag rather than the dictionary, so it reports true
			// even when no "MLDTest" entry exists yet.
			get { return showMldUser; }
			set
			{
				if (value != showMldUser)
				{
					showMldUser = value;
					SetVisibility("MLDTest", showMldUser);
					this.Notify(ConfigNotificationID.ShowTriggeredMixedMasking);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show Differential limen (DL) test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show DL; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showDLIDefault)]
		public bool ShowDLI
		{
			get { return !(GetVisibility("DLITest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowDLI)
				{
					SetVisibility("DLITest", value);
					this.Notify(ConfigNotificationID.ShowDLI);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show Quick SIN test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show Quick SIN; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showQuickSINDefault)]
		public bool ShowQuickSIN
		{
			get { return !(GetVisibility("QuickSINTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowQuickSIN)
				{
					SetVisibility("QuickSINTest", value);
					this.Notify(ConfigNotificationID.ShowQuickSIN);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show lip read test  as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show lip read; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showLipReadDefault)]
		public bool ShowLipRead
		{
			get { return !(GetVisibility("LipReadTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowLipRead)
				{
					SetVisibility("LipReadTest", value);
					this.Notify(ConfigNotificationID.ShowLipRead);
				}
			}
		}


        



		/// <summary>
		/// Gets or sets a value indicating whether to show Tinnitus  as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if show Tinnitus matching; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(ShowTinnitusDefault)]
		public bool ShowTinnitus
		{
			get { return !(GetVisibility("TinnitusTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowTinnitus)
				{
					SetVisibility("TinnitusTest", value);
					this.Notify(ConfigNotificationID.ShowTinnitus);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Oldenburg tab is shown.
		/// </summary>
		[System.ComponentModel.DefaultValue(showOldenburgDefault)]
		public bool ShowOldenburg
		{
			get { return !(GetVisibility(BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.OldenburgTestKey) == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowOldenburg)
				{
					SetVisibility(BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.OldenburgTestKey, value);
					this.Notify(ConfigNotificationID.ShowOldenburg);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to offer Bacesy tests as a tab.
		/// </summary>
		/// <value>
		/// <c>true</c> if show Bekesy; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showBekesyDefault)]
		public bool ShowBekesy
		{
			get { return !(GetVisibility("BekesyTest") == BriteMex.Plugin.Visibility.Hide); }
			set
			{
				if (value != this.ShowBekesy)
				{
					SetVisibility("BekesyTest", value);
					this.Notify(ConfigNotificationID.ShowBekesy);
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether to show ANL test as a tab.
		/// </summary>
		/// <value>
		///   <c>true</c> if the tab shall be visible; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.DefaultValue(showANLDefault)]
		public bool ShowANL
		{
			get
			{
				return !(GetVisibility(BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.AmbientNoiseLevelTestKey)
                    == BriteMex.Plugin.Visibility.Hide);
			}
			set
			{
				// Unlike the other tabs, ANL writes the value and notifies on every assignment,
				// even when the value does not change.
				SetVisibility(BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.AmbientNoiseLevelTestKey, value);
				this.Notify(ConfigNotificationID.ShowANL);
			}
		}

		/// <summary>
		/// Clone this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return this.Clone<SpecialTestTabs>(this);
		}

		#region IVisibility Members

		/// <summary>
		/// Gets the visibility.
		/// </summary>
		/// <param name="identifier">The identifier.</param>
		/// <returns></returns>
		public BriteMex.Plugin.Visibility GetVisibility(string identifier)
		{
			if (visibility == null || !visibility.ContainsKey(identifier))
			{
				// The Oldenburg and ANL tabs are hidden unless an entry has been stored for them,
				// which matches their false defaults.
				if (identifier == BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.OldenburgTestKey
                    || identifier == BriteMex.Plugin.Aud.Measurement.TestControl.AdditionalTestControlHandling.AmbientNoiseLevelTestKey)
				{
					return BriteMex.Plugin.Visibility.Hide;
				}
				return default(BriteMex.Plugin.Visibility);
			}
			return visibility[identifier];
		}

		/// <summary>
		/// Sets the visibility.
		/// </summary>
		/// <param name="identifier">The identifier.</param>
		/// <param name="visible">if set to <c>true</c> [visible].</param>
		private void SetVisibility(string identifier, bool visible)
		{
			var state = visible ? BriteMex.Plugin.Visibility.Show : BriteMex.Plugin.Visibility.Hide;
			if (visibility == null)
			{
				visibility = new Dictionary<string, BriteMex.Plugin.Visibility>();
			}
			// Setting an identifier either overwrites its stored entry or adds a new one, so each
			// identifier holds at most one state.
			if (visibility.ContainsKey(identifier))
			{
				visibility[identifier] = state;
			}
			else
			{
				visibility.Add(identifier, state);
			}
		}
		#endregion
    }
}
