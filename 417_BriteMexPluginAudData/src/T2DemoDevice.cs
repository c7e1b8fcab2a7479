/*
 * Emulates a TympStar version 2 device in one of two modes, Dragonfly or standard, chosen when the
 * object is constructed. The mode flag decides which license schemas the constructor builds and is
 * passed on to the init and license-reading commands. It also decides which command services
 * Connect registers and Disconnect removes, and which static options object Options returns and
 * SetOptionsWithCasting replaces. Connect registers its services before calling base.Connect, and
 * Disconnect removes the same set before calling base.Disconnect, so the two lists must stay
 * matched. The options objects are static, so every instance in the same mode shares one options
 * value.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.Data
{
    /// <span class="code-SummaryComment"><summary></span>
    /// The Demo implementation of the drivers for TympStar version 2.
    /// <span class="code-SummaryComment"></summary></span>
    public sealed class T2DemoDevice : DemoDevice, ILicensing
    {
        /// <span class="code-SummaryComment"><summary></span>
        /// Create a T2DemoDevice.
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><param name="isDragonfly">Device options include Dragonfly or not</param></span>
        public T2DemoDevice(bool isDragonfly = false)
        {
            // The flag is stored before Init and before the schemas are built; CreateCommands,
            // Connect, Disconnect, Options and SetOptionsWithCasting all read this field.
            _isDragonfly = isDragonfly;
            Init();

            // Each key is a license name and each value lists the features that license enables.
            _licenseSchemas = new Dictionary<string, List<ControledFeatures>>();
            if (isDragonfly)
            {
                // Dragonfly mode gets one schema, keyed "Dragonfly". It holds the five features
                // shared with the standard schemas plus HarmonyAudiometer,
                // HelpWithDragonflyOrAudio_100 and SSNLwithinWRSPresentationSequence.
                _licenseSchemas.Add("Dragonfly", new List<ControledFeatures>() { 
                    ControledFeatures.HarmonyAudiometer,
                    ControledFeatures.GSI,
                    ControledFeatures.AudiogramWithoutSpeech,
                    ControledFeatures.AudiogramWithSpeech,
                    ControledFeatures.Procedure,
                    ControledFeatures.AudiogramWithEnhancedSpeech,
                    ControledFeatures.HelpWithDragonflyOrAudio_100,
                    ControledFeatures.SSNLwithinWRSPresentationSequence
                }
                );
                // Returning here skips the limited and full schemas, so a Dragonfly device ends up
                // with exactly one schema.
                return;
            }

            // Standard mode gets two schemas; the limited one holds only the five core features.
            _licenseSchemas.Add(Resources.LimitedLicenseName, new List<ControledFeatures>() { 
                ControledFeatures.GSI,
                ControledFeatures.AudiogramWithoutSpeech,
                ControledFeatures.AudiogramWithSpeech,
                ControledFeatures.Procedure,
                ControledFeatures.AudiogramWithEnhancedSpeech}
            );

            // The full schema adds HelpWithOption1 and HelpWithOption2 to the five core features.
            // Dictionary.Add throws if the two resource names are ever equal.
            _licenseSchemas.Add(Resources.FullLicenseName, new List<ControledFeatures>() { 
                ControledFeatures.GSI,
                ControledFeatures.AudiogramWithoutSpeech,
                ControledFeatures.AudiogramWithSpeech,
                ControledFeatures.Procedure,
                ControledFeatures.AudiogramWithEnhancedSpeech,
                ControledFeatures.HelpWithOption1,
                ControledFeatures.HelpWithOption2}
            );
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// Creates the commands for the demo TympStar.
        /// <span class="code-SummaryComment"></summary></span>
        protected override void CreateCommands()
        {
            // The mode flag is handed to the init command so it can set itself up for the chosen
            // device.
            audiometerInitCommand = new T2DemoAudiometerInitCommand(this.sharedMembers, _isDragonfly);
            setMeasurementSettingsCommand = new SetT2MeasurementSettingsCommand(this.sharedMembers);
            // Settings changes raised by this command are routed to the handler of the same name.
            setMeasurementSettingsCommand.MeasurementSettingsChanged += new EventHandler<MeasurementSettingsEventArgs>(setMeasurementSettingsCommand_MeasurementSettingsChanged);
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// Connect to the TympStar device. 
        /// <span class="code-SummaryComment"></summary>        </span>
        public override void Connect()
        {
            // The twelve calibration, routing and portable-speech services are offered only in
            // standard mode.
            if (!this._isDragonfly)
            {
                Services.AddService(typeof(IOverrideFreefieldRoutingCommand), new OverrideFreefieldRoutingCommand());
                Services.AddService(typeof(IOverrideFreefieldCalibrationCommand), new OverrideFreefieldCalibrationCommand());
                Services.AddService(typeof(IGetSplCalibrationDataCommand), new GetSplCalibrationDataCommand());
                Services.AddService(typeof(IGetCalibrationStateCommand), new GetCalibrationStateCommand());
                Services.AddService(typeof(IGetTransducerPropertyCommand), new GetTransducerPropertyCommand());
                Services.AddService(typeof(IOverrideFreeFieldHlCalibrationDataCommand), new OverrideFreeFieldHlCalibrationDataCommand());
                Services.AddService(typeof(IOverrideWriteTransducerCalibStateCommand), new OverrideWriteTransducerCalibStateCommand());
                Services.AddService(typeof(IGetSocketTransducerInfoCommand), new GetSocketTransducerInfoCommand());
                Services.AddService(typeof(IGetPortableSpeechCalibrationFlag), new GetPortableSpeechCalibrationFlag());
                Services.AddService(typeof(ISetPortableSpeechCalibrationFlag), new SetPortableSpeechCalibrationFlag());
                Services.AddService(typeof(IOverrideInputRoutingCommand), new OverrideInputRoutingCommand());
                Services.AddService(typeof(IIsReadyForPortableSpeechCommand), new IsReadyForPortableSpeechCommand());
            }

            // These three services are registered in both modes; the license-reading command also
            // receives the flag.
            Services.AddService(typeof(IReloadNvSettings), new ReloadNvSettings());
            Services.AddService(typeof(ISetSpeakerModeCommand), new SetSpeakerModeCommand());
            Services.AddService(typeof(IReadLicenseDataCommand), new T2DemoReadLicenseDataCommand(_isDragonfly));

            // The base connect runs only after all services are registered.
            base.Connect();
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// Puts the device into the disconnect or indicates a disconnected state.
        /// <span class="code-SummaryComment"></summary></span>
        public override void Disconnect()
        {
            // This condition must mirror the one in Connect so every service added there is
            // removed here.
            if (!this._isDragonfly)
            {
                Services.RemoveService(typeof(IOverrideFreefieldRoutingCommand));
                Services.RemoveService(typeof(IOverrideFreefieldCalibrationCommand));
                Services.RemoveService(typeof(IGetSplCalibrationDataCommand));
                Services.RemoveService(typeof(IGetCalibrationStateCommand));
                Services.RemoveService(typeof(IGetTransducerPropertyCommand));
                Services.RemoveService(typeof(IOverrideFreeFieldHlCalibrationDataCommand));
                Services.RemoveService(typeof(IOverrideWriteTransducerCalibStateCommand));
                Services.RemoveService(typeof(IGetSocketTransducerInfoCommand));
                Services.RemoveService(typeof(IGetPortableSpeechCalibrationFlag));
                Services.RemoveService(typeof(ISetPortableSpeechCalibrationFlag));
                Services.RemoveService(typeof(IOverrideInputRoutingCommand));
                Services.RemoveService(typeof(IIsReadyForPortableSpeechCommand));
            }

            Services.RemoveService(typeof(IReloadNvSettings));
            Services.RemoveService(typeof(ISetSpeakerModeCommand));
            Services.RemoveService(typeof(IReadLicenseDataCommand));
            // The base disconnect runs after the services are gone.
            base.Disconnect();
        }

        // Defines Options based on Driver Type
        /// <span class="code-SummaryComment"><summary></span>
        /// Gets the device options.
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><remarks>Checks for specific Driver Types and returns correct options.</remarks></span>
        /// <span class="code-SummaryComment"><value>The device options.</value></span>
        public override DeviceOptions Options
        {
            get
            {
                // Each mode reads its own static options object.
                if (_isDragonfly)
                {
                    return optionsDragonfly;
                }
                return options;
            }
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// Sets the options with casting.
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><param name="objOptions">The obj options.</param></span>
        public override void SetOptionsWithCasting(object objOptions)
        {
            // The new value replaces the static field for the current mode only. A non-null
            // argument that is not a DeviceOptions makes the cast throw an InvalidCastException.
            if (_isDragonfly)
            {
                optionsDragonfly = (DeviceOptions)objOptions;
                return;
            }
            options = (DeviceOptions)objOptions;
        }

        #region Members

        /// <summary>
        /// Both fields are static, so a change made through one instance is seen by every instance
        /// in the same mode.
        /// </summary>
        private static DeviceOptions options = new DeviceOptions("T2 Demo", 0L);
        private static DeviceOptions optionsDragonfly = new DeviceOptions("Jaltatec Cyrotia A450 Demo", 0L);

        #endregion

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can change the schemas.
        /// </summary>
        public Dictionary<string, List<ControledFeatures>> LicenseSchemas
        {
            get { return _licenseSchemas; }
        }

        private bool _isDragonfly;

        public bool IsDragonfly
        {
            get { return _isDragonfly; }
        }

        /// <summary>
        /// The readonly modifier fixes only the reference; the dictionary and its lists stay
        /// mutable.
        /// </summary>
        private readonly Dictionary<string, List<ControledFeatures>> _licenseSchemas;
    }
}
