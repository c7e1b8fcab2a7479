/*
 * Implements an audiometer device with two hardware variants, chosen by the isDragonfly
 * constructor flag. The flag sets the USB product id, device name, firmware file paths, license
 * schemas and token handler, and it decides which services AddServices registers and
 * RemoveServices removes. State shared across commands lives in the token handler's
 * sparcSharedMembers, which the constructor also hands to the measurement settings command.
 * Overrides adapt the base device: they switch the default soundcard to silent on connect and
 * restore it on disconnect and dispose. They also gate module activation on the enable status,
 * choose between a DSP restart command and a full download, and add socket mappings to the
 * transducer info. They also remap free-field speech routing and ignore level and switch ids the
 * device does not handle.
 */
using System;
using BriteMex.Data.Audiogram;
using AudCommon = BriteMex.Data.Audiogram.AudCommon;
using System.IO;
using BriteMex.Diagnostics;
using System.Collections.Generic;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Data
{
    public class SparcAudDevice : AlligatorDevice, Configuration.ILicensing
    {
        /// <summary>
        /// Set through Dont_SetActiveModule; while true, SetAudModuleActive returns false without
        /// sending anything to the device.
        /// </summary>
        bool dont_SetActiveModule;
        /// <summary>
        /// Fixed in the constructor. RemoveServices depends on it having the same value as in
        /// AddServices, so that the same set of services is removed.
        /// </summary>
        bool _isDragonfly;
        /// <summary>
        /// Maps a license name to its feature list. The _isDragonfly variant gets one entry, and
        /// the other variant gets a limited and a full entry.
        /// </summary>
        readonly Dictionary<string, List<License.ControledFeatures>> _licenseSchemas;
        /// <summary>
        /// The product ids are used both in the base constructor call and in GetPortOptions, so the
        /// two stay consistent.
        /// </summary>
        public static readonly int Sparc_USB_PID = 27;
        public static readonly int Dragonfly_USB_PID = 48;


        #region AudDevice Implementation

        /// <summary>
        /// Adds only the services supported by SPARC to overall service pool
        /// </summary>
        protected override void AddServices()
        {
            // The ten services in this block are registered only when _isDragonfly is false. The
            // six after it are registered for both variants.
            if (!_isDragonfly) {
                Services.AddService(typeof(IOverrideFreefieldRoutingCommand),
                                    new OverrideFreefieldRoutingCommand() );
                Services.AddService(typeof(IOverrideFreefieldCalibrationCommand),
                                    new OverrideFreefieldCalibrationCommand() );
                Services.AddService(typeof(IGetSplCalibrationDataCommand),
                                    new GetSplCalibrationDataCommand() );
                Services.AddService(typeof(IGetCalibrationStateCommand),
                                    new GetSparcCalibrationStateCommand() );
                Services.AddService(typeof(IOverrideFreeFieldHlCalibrationDataCommand),
                                    new OverrideFreeFieldHlCalibrationDataCommand());
                Services.AddService(typeof(IOverrideWriteTransducerCalibStateCommand),
                                   new OverrideWriteTransducerCalibStateCommand());
                Services.AddService(typeof(IGetPortableSpeechCalibrationFlag),
                                    new GetPortableSpeechCalibrationFlag());
                // This is the only service here that is built with a reference to the device.
                Services.AddService(typeof(ISetPortableSpeechCalibrationFlag),
                                    new SetPortableSpeechCalibrationFlag(this));
                Services.AddService(typeof(IOverrideInputRoutingCommand),
                                    new OverrideInputRoutingCommand());
                Services.AddService(typeof(IIsReadyForPortableSpeechCommand),
                                    new IsReadyForPortableSpeechCommand());
            }
            Services.AddService(typeof(IGetSocketTransducerInfoCommand),
                                    new GetSocketTransducerInfoCommand() );

            Services.AddService(typeof(IGetTransducerPropertyCommand),
                                new GetTransducerPropertyCommand() );

            Services.AddService(typeof(IReloadNvSettings),
                        new ReloadNvSettings() );

            Services.AddService(typeof(ISetSpeakerModeCommand),
                                new SetSpeakerModeCommand() );

            Services.AddService(typeof(IReadLicenseDataCommand),
                                new ReadLicenseDataCommand());

            Services.AddService(typeof(ISetFirmwareInTestModeCommand),
                                new SetFirmwareInTestModeCommand() );
            
            // The base registrations are added after this device's own services.
            base.AddServices();
        }

        protected override void RemoveServices()
        {
            // Mirrors AddServices: the same flag check removes exactly the conditional services
            // that were added.
            if (!_isDragonfly) {
                Services.RemoveService(typeof(IOverrideFreefieldRoutingCommand));
                Services.RemoveService(typeof(IOverrideFreefieldCalibrationCommand));
                Services.RemoveService(typeof(IGetSplCalibrationDataCommand));
                Services.RemoveService(typeof(IGetCalibrationStateCommand));
                Services.RemoveService(typeof(IOverrideFreeFieldHlCalibrationDataCommand));
                Services.RemoveService(typeof(IOverrideWriteTransducerCalibStateCommand));
                Services.RemoveService(typeof(IGetPortableSpeechCalibrationFlag));
                Services.RemoveService(typeof(ISetPortableSpeechCalibrationFlag));
                Services.RemoveService(typeof(IOverrideInputRoutingCommand));
                Services.RemoveService(typeof(IIsReadyForPortableSpeechCommand));
            }
            Services.RemoveService(typeof(IGetSocketTransducerInfoCommand));

            Services.RemoveService(typeof(IGetTransducerPropertyCommand));

            Services.RemoveService(typeof(IReloadNvSettings));

            Services.RemoveService(typeof(ISetSpeakerModeCommand));

            Services.RemoveService(typeof(IReadLicenseDataCommand));

            Services.RemoveService(typeof(ISetFirmwareInTestModeCommand));

            base.RemoveServices();
        }

        #endregion
        #region "Attribute and Constructor blocks"

        /// <summary>
        /// The ternaries use the constructor parameter, because the base constructor runs before
        /// _isDragonfly is assigned in the body.
        /// </summary>
        public SparcAudDevice(bool isDragonfly = false)
            : base((isDragonfly?Dragonfly_USB_PID:Sparc_USB_PID), (isDragonfly?"Jaltatec Cyrotia A450":"AURICAL Aud"), (isDragonfly?SilabsDeviceType.Dragonfly:SilabsDeviceType.Sparc))
        {
            _isDragonfly = isDragonfly;
            _licenseSchemas = new Dictionary<string, List<License.ControledFeatures>>();
            if (_isDragonfly){
                // Firmware paths are built relative to EXEdirectoryPath, and each variant has its
                // own DSP image and USB controller file.
                fullDSPPath = Path.Combine(EXEdirectoryPath, @"Firmware\t2audB_A450.bin");
                fullSilabsPath = Path.Combine(EXEdirectoryPath, @"Firmware\USB_CONTROL_A450.hex");
                // This single schema enables seven features.
                _licenseSchemas.Add(string.Empty,new List<License.ControledFeatures>(){License.ControledFeatures.LivePureTones,
                                                                                       License.ControledFeatures.Masking,
                                                                                       License.ControledFeatures.GnData,
                                                                                       License.ControledFeatures.TestSuite,
                                                                                       License.ControledFeatures.OTC,
                                                                                       License.ControledFeatures.Refit,
                                                                                       License.ControledFeatures.SDAC});
            }else{
                fullDSPPath = Path.Combine(EXEdirectoryPath, @"Firmware\t2audB.bin");
                fullSilabsPath = Path.Combine(EXEdirectoryPath, @"Firmware\usb_control_t2.hex");
                // The limited schema has five features; the full schema adds Refit, SDAC, OAE,
                // FlexLine and HighFrequency, for ten in total.
                _licenseSchemas.Add(Resources.LimitedLicenseName,
                                    new List<License.ControledFeatures>() {License.ControledFeatures.LivePureTones,
                                                                           License.ControledFeatures.Masking,
                                                                           License.ControledFeatures.GnData,
                                                                           License.ControledFeatures.TestSuite,
                                                                           License.ControledFeatures.OTC} );

                _licenseSchemas.Add(Resources.FullLicenseName,
                                    new List<License.ControledFeatures>() {License.ControledFeatures.LivePureTones,
                                                                           License.ControledFeatures.Masking,
                                                                           License.ControledFeatures.GnData,
                                                                           License.ControledFeatures.TestSuite,
                                                                           License.ControledFeatures.OTC,
                                                                           License.ControledFeatures.Refit,
                                                                           License.ControledFeatures.SDAC,
                                                                           License.ControledFeatures.OAE,
                                                                           License.ControledFeatures.FlexLine,
                                                                           License.ControledFeatures.HighFrequency} );          
            }

            // Definition of device specific TokenHandler and MsCommand
            // These members are initialized and handle specific aspects of the device
            tokenHandler = new TokenHandlersSparc(_isDragonfly);
            // The concrete Aurical settings command is stored in the base-typed field. It is cast
            // back on the next step to hand it the shared members. This must come after
            // tokenHandler is assigned, because TokenHandler reads that field.
            SetMsCommand = (new SetMeasurementSettingsCommandAurical())as SetMeasurementSettingsCommand;

            // Set all shared variables to be referenced by all commands...
            ((SetMeasurementSettingsCommandAurical)SetMsCommand).SetSharedMembers(TokenHandler.sparcSharedMembers);
            
        }

        #endregion

        #region "Overridden methods"

        /// <summary>
        /// Casts the base tokenHandler field, which the constructor always sets to a
        /// TokenHandlersSparc.
        /// </summary>
        internal TokenHandlersSparc TokenHandler {
            get {
                return (TokenHandlersSparc)tokenHandler;
            }
        }

        public bool PortableSpeechCalibrationFlag { get; set; }

        /// <summary>
        /// Built on first access and kept in a static field, so every instance shares one
        /// dictionary.
        /// </summary>
        static Dictionary<TTransTypeT2, string> _types = null;
        /// <summary>
        /// Maps each listed transducer type to a display string. Looking up a type that is not
        /// listed here throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<TTransTypeT2, string> TTransTypesT2ToString {
            get {
                if (_types == null) {
                    _types = new Dictionary<TTransTypeT2, string>();
                    _types.Add(TTransTypeT2.None, "None");
                    _types.Add(TTransTypeT2.HDA200, "HDA200 (Sennheiser)");
                    _types.Add(TTransTypeT2.TDH39, "TDH39 (Telephonics)");
                    _types.Add(TTransTypeT2.PD_95, "PD-95 (Holmco)");
                    _types.Add(TTransTypeT2.EAR3A, "3A (E-A-RTONE)");
                    _types.Add(TTransTypeT2.OTOinsert, "OTOinserts (Jaltatec)");
                    _types.Add(TTransTypeT2.B71_Mastoid, "B-71 (Radioear)");
                    _types.Add(TTransTypeT2.ME70, "ME70 (Cyrotia Electronics)");
                    _types.Add(TTransTypeT2.HDA300, "HDA300 (Sennheiser)");
                    _types.Add(TTransTypeT2.NB71, "NB71 (Jaltatec)");                    
                }
                return _types;
            }
        }
        
        /// <summary>
        /// If switching to the silent soundcard fails, the failure is only logged as a warning and
        /// the connection still goes ahead.
        /// </summary>
        public override void ConnectAsync()
        {
            try {
                SoundUtility.SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
            } catch (Exception ex) {
                OdsTrace.Instance.WriteWarning
                        ("SparcAudDevice.ConnectAsync() SwitchDefaultSoundcardFromAudiometerToSilent() failed: "
                                            + ex.GetType().Name + " " + ex.Message);
            }
            base.ConnectAsync();
        }

        /// <summary>
        /// Returns false when activation is suppressed or the audiometer module is reported
        /// disabled. It returns true only after SetActiveModuleCommand has been executed.
        /// </summary>
        protected override bool SetAudModuleActive()
        {
            if (dont_SetActiveModule)
                return false;
            // use AurEnabled if already known
            if (!TokenHandler.sparcSharedMembers.silabsDevice.AudEnable.HasValue) {
                // The device is queried only while AudEnable is still unknown.
                var gmc = new GetModuleEnableStatusCommand();
                // This runs only while AudEnable has no value, and the check below reads
                // AudEnable.Value, so it needs this command to have filled it in.
                Execute(gmc);
            }
            // If it is false, activation stops and false is returned.
            if (!TokenHandler.sparcSharedMembers.silabsDevice.AudEnable.Value)
                return false;

            // set AuricalAudiometerModule active. Needed to connect to audiometer communication in audiometer module. 
            var command = new SetActiveModuleCommand();
            command.Module = SetActiveModuleCommand.SparcModules.AuricalAudiometerModule;
            Execute(command);
            return true;
        }

        // restart the dsp based on the firmware revision
        // versions newer than V1.01.0014 can use the restart dsp command
        protected override void RestartDsp()
        {
            // System.Version compares components as numbers: "1.01.0015" parses as 1.1.15, which
            // is greater, so the restart command is used. Exactly 1.01.0014 is not greater and
            // falls back to Download2DSP.
            if (TokenHandler.sharedMembers.silabsDevice.ProgVer > new Version("1.01.0014")) {
                Execute(new RestartDspCommand());
                // Blocks until the device reports ready after the restart.
                WaitForReadyEvent();
            } else {
                Download2DSP();
            }
        }

        protected override Array GetAvailableTransducers()
        {
            // Every value of SparcSocketId counts as available, and GetTransducerInfo iterates
            // this same set.
            return Enum.GetValues(typeof(SparcSocketId));
        }
                
        protected override void EnableAkrx()
        {
            //Enabling AKRX should not be called in the normal AD device. Currently this caused the A350 device port to
            //disconnect. For now override this to not call base, to prevent this from happening.
        }

        protected override void PrepareFirmwareDownload(string firmwareFilePath, IAudPort<SilabsPortOptions> port)
        {
            // create migrate object if it is not prepared yet
            if (firmwareDownload == null && firmwareFilePath.Length > 0) {
                // The download object is created only once. A later call with a different path
                // keeps the existing object, and an empty path leaves it null.
                firmwareDownload = new FirmwareDownload(firmwareFilePath, port, SilabsDeviceType);
                firmwareDownload.SparcMode = true;
            }
        }

        public override void GetTransducerInfo()
        {
            // call the general implementation
            base.GetTransducerInfo();
            
            // headphone speaker and binaural headphones are mapped to same Sparc socket
            if (TokenHandler.sparcSharedMembers.ContainsTransducer(Transducers.S2) &&
               (TokenHandler.sparcSharedMembers.GetTransducerInfo(Transducers.S2).Status == TransducerStatus.TransducertypeNotCalibrated))
            {
                // S2 is removed only when it is present and its status is
                // TransducertypeNotCalibrated; calibrated S2 entries stay.
                TokenHandler.sparcSharedMembers.RemoveTransducer(Transducers.S2);
            }

            // update additional Sparc specific details
            var commandGetTransducerMapping = new ReadSocketToTransducerMappingCommand();
            // One command object is reused for every socket, and only SignalOutput changes between
            // executions.
            foreach (SparcSocketId socketId in GetAvailableTransducers()) {
                commandGetTransducerMapping.SignalOutput = SparcTypeConverter.SocketIdToChannelTransducer((SocketId)socketId);
                Execute(commandGetTransducerMapping);
                // After Execute, the mapping is read from shared members at the output index,
                // converted to the common transducer type, and stored by socket index.
                AudCommon.TTransType transducerType = SparcTypeConverter.TTransTypeT2ToTTransType(TokenHandler.sparcSharedMembers.SocketToTransducerMapping[(int)commandGetTransducerMapping.SignalOutput]);
                TokenHandler.sparcSharedMembers.transducerType[(int)socketId] = transducerType;
                TransducerInfo transducerInfo;
                // The cast to Transducers relies on the numeric values matching. Sockets without
                // an info entry get null here and update only the transducerType array.
                TokenHandler.sparcSharedMembers.transducerInfo.TryGetValue((Transducers)socketId, out transducerInfo);
                if (transducerInfo != null) {
                    transducerInfo.Type = transducerType;                
                }
            }
        }

        public override EarStates Responders
        {
            // Always reports both ears as responders, whatever the variant.
            get { return EarStates.Both; }
        }

        public override bool FreshNoiseSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Empty override: no uncorrelated noise setting is ever sent.
        /// </summary>
        protected override void SetUncorrelatedNoise(bool? On)
        {
        }
        
        /// <summary>
        /// Sets the mediaOutput level for the transducers specified by the control Id
        /// </summary>
        /// <param name="level"></param>
        /// <param name="controlId"></param>
        protected override void SetLevel(short? level, LevelControl controlId)
        {
            // RefMicOut is not currently supported in SPARC
            if (controlId == LevelControl.RefMicOut)
                return;
            
            // set the level normally.
            base.SetLevel(level, controlId);
            
        }


        /// <summary>
        /// Sparc cannot do soundtest routing using the standard meascond routing.
        /// </summary>
        /// <param name="measCond"></param>
        protected override void SetTransducerAndRouting(IMeasCond measCond)
        {
            // if this is expecting a soundtest
            if( measCond.FrontBackSpeaker && 
                measCond.IsSpeech &&
                MeasCondHelper.IsFreeField(measCond))
            {
                // copy original meascond
                MeasCond sparcCond = new MeasCond(measCond);

                // replace any speaker or both with left
                sparcCond.SignalOutput1 = MeasCondHelper.ChangeToSide(measCond.SignalOutput1, EarStates.Left);
                
                // if measCond routing applies to the same speaker, secondOuput
                // is routed like the first output
                if( MeasCondHelper.GetSide(measCond.SignalOutput1) != EarStates.None &&
                    MeasCondHelper.GetSide(measCond.SignalOutput1) == MeasCondHelper.GetSide(measCond.SignalOutput2))
                {
                    // Taken when both outputs are on the same side, other than None. The second
                    // output is built from SignalOutput1, not SignalOutput2, so both outputs end
                    // up as the first output moved to the left.
                    AudCommon.TSignalOutput temp = measCond.SignalOutput1;
                    sparcCond.SignalOutput2 = MeasCondHelper.ChangeToSide(temp, EarStates.Left);
                }
                // if secondoutput is not the same, it is routed to both speakers
                else
                {
                    // When the sides differ, or the first output's side is None, the second output
                    // keeps its own signal but is set to both sides.
                    sparcCond.SignalOutput2 = MeasCondHelper.ChangeToSide(measCond.SignalOutput2, EarStates.Both);
                }
                // Only the modified copy goes to the base, so the caller's measCond is left
                // unchanged.
                base.SetTransducerAndRouting(sparcCond);
            }
            else{
                // use the default behaviour
                base.SetTransducerAndRouting(measCond);
            }
        }

        /// <summary>
        /// Requests for these three switch ids are dropped silently and never reach the base.
        /// </summary>
        protected override void SetSignalOnOff(bool? on, SwitchId Id)
        {
            // RefMicOut + (SigBypDSPOn(11) & AirBoneClick(8) are not currently supported in SPARC
            if (Id == SwitchId.RefMicOut || Id == SwitchId.SigBypDspOn || Id == SwitchId.AirBoneClick)
                return;

            base.SetSignalOnOff(on, Id);
        }
        protected override void SendHeartBeatWhenRunningBlockingMethods()
        {
            // Sends a heartbeat whenever the base runs a blocking method.
            SendHeartBeat();
        }

        /// <summary>
        /// Write-only; the value is read only by SetAudModuleActive.
        /// </summary>
        public bool Dont_SetActiveModule {
            set {
                dont_SetActiveModule = value;
            }
        }

        #endregion // overridden methods

        /// <summary>
        /// Returns one options entry whose name and product id match what the constructor passed to
        /// the base for this variant.
        /// </summary>
        public override Array GetPortOptions()
        {
            SilabsPortOptions ao = new SilabsPortOptions();
            if (_isDragonfly) {
                ao.DeviceName = "Jaltatec Cyrotia A450";
                ao.ProductId = Dragonfly_USB_PID;
            }
            else {
                ao.DeviceName = "AURICAL Aud";
                ao.ProductId = Sparc_USB_PID;
            }
            return new[] { ao };
        }

        /// <summary>
        /// Creates a device of the same variant, with its own license schemas and token handler
        /// state.
        /// </summary>
        public override IAudDevice<SilabsPortOptions> CreateNewInstance()
        {
            if (_isDragonfly)
                return new SparcAudDevice(isDragonfly: true);
            else
                return new SparcAudDevice(isDragonfly: false);
        }

        /// <summary>
        /// This is the same shared-members instance that the constructor handed to the measurement
        /// settings command.
        /// </summary>
        public SparcSharedMembers SparcSharedMembers
        {
            get { return TokenHandler.sparcSharedMembers;}
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers affect this device's schemas.
        /// </summary>
        public Dictionary<string, List<License.ControledFeatures>> LicenseSchemas
        {
            get { return _licenseSchemas; }
        }

        public bool IsDragonfly
        {
            get { return _isDragonfly; }
        }

        #region "Overridden destructor for Dispose implementation"
        /// <summary>
        /// Disconnect 
        /// </summary>
        /// <remarks>
        /// Synchronous and potentially blocking. Called in inside the base classes destructor (Dispose implementation)
        /// </remarks>
        public override void Disconnect()
        {
            // The default soundcard is restored before the base disconnects. A failure is only
            // logged.
            try {
                SoundUtility.SoundcardHandler.RestoreDefaultSoundcardFromSilent();
            } catch (Exception ex) {
                OdsTrace.Instance.WriteWarning
                        ("SparcAudDevice.Disconnect(..) RestoreDefaultSoundcardFromSilent failed: "
                                + ex.GetType().Name + " " + ex.Message);
            }
            base.Disconnect();
        }

        protected override void Dispose(bool disposingParam)
        {
            // Disconnect may run inside the base Dispose, so the restore can be attempted twice.
            // Each failure is only logged and never stops disposal.
            try {
                SoundUtility.SoundcardHandler.RestoreDefaultSoundcardFromSilent();
            } catch (Exception ex) {
                OdsTrace.Instance.WriteWarning
                        ("SparcAudDevice.Dispose(..) RestoreDefaultSoundcardFromSilent failed: "
                            + ex.GetType().Name + " " + ex.Message);
            }
            base.Dispose(disposingParam);
        }
        
        #endregion
    }
}
