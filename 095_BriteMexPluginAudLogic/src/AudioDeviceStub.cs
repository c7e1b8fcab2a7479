/*
 * Implements IAudioDevice with a few fixed answers and a little recorded state, so code written
 * against the device interface can run against it. Measurement settings are the one working path:
 * GetMeasurementSettings builds them lazily from MeasurementSettingsUnitTestFactory using the
 * speech type given to SetValue, and SetMeasurementSettings replaces them with a validator's
 * merged result. DeleteCurve(IMeasurementSettings) only counts its calls, and GetDeleteCurveCount
 * reports that count back. Connected, CanBeControlled, Audiometer and GetSpeechRetSpl_dB return
 * constants, and nearly every other member throws NotImplementedException, so a caller that
 * reaches one fails at once. Call SetValue before the first settings read, because the cached
 * settings are never rebuilt from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Data.License;

namespace BriteMex.Plugin.Aud.Logic
{
    public sealed class AudioDeviceStub : IAudioDevice
    {
        /// <summary>
        /// Stays null until SetValue is called, and is read only once, when GetMeasurementSettings
        /// first builds _ms; a value set after that first read changes nothing.
        /// </summary>
        private SpeechMeasurementType? _speechMeasurementType;
        /// <summary>
        /// Counts calls to DeleteCurve(IMeasurementSettings) only; it starts at zero and is never
        /// reset, so two calls on one instance leave it at 2.
        /// </summary>
        private int _deleteCurveCount;
        /// <summary>
        /// Cached settings shared by both getters and by SetMeasurementSettings; null until one of
        /// them first assigns it.
        /// </summary>
        private MeasurementSettings _ms;

        /// <summary>
        /// Only stores the type and leaves _ms alone, so it affects the settings only if it runs
        /// before the first settings read.
        /// </summary>
        public void SetValue(SpeechMeasurementType speechMeasurementType)
        {
            _speechMeasurementType = speechMeasurementType;
        }

        /// <summary>
        /// Lets a caller confirm how often the settings-taking DeleteCurve overload ran: 0 on a
        /// fresh instance, 1 after one call.
        /// </summary>
        public int GetDeleteCurveCount()
        {
            return _deleteCurveCount;
        }

        #region Stub

        /// <summary>
        /// No member of this sealed class raises this or any other event it declares, so handlers
        /// attached to them are never called by it.
        /// </summary>
        public event EventHandler<Tuple<Audiometers, DeviceOptions>> DeviceDetectedEvent;

        /// <summary>
        /// Fixed true so callers that check the connection before acting go ahead; ConnectionState
        /// below throws instead of agreeing with it.
        /// </summary>
        public bool Connected => true;

        public ConnectionState ConnectionState => throw new NotImplementedException();

        public event EventHandler ConnectedChanged;

        public Device Status => throw new NotImplementedException();

        public IDictionary<string, string> DeviceInfoStrings => throw new NotImplementedException();

        public object Configuration { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Every Connect and Disconnect form throws, and Connected stays true either way.
        /// </summary>
        public void Connect()
        {
            throw new NotImplementedException();
        }

        public void Connect(object configuration)
        {
            throw new NotImplementedException();
        }

        public void ConnectAsync()
        {
            throw new NotImplementedException();
        }

        public void ConnectAsync(object configuration)
        {
            throw new NotImplementedException();
        }

        public void ConnectAsyncCancel()
        {
            throw new NotImplementedException();
        }

        public bool IsBusy => throw new NotImplementedException();

        public event AsyncCompletedEventHandler ConnectCompleted;

        public void Disconnect()
        {
            throw new NotImplementedException();
        }

        public void DisconnectAll()
        {
            throw new NotImplementedException();
        }

        public event ThreadExceptionEventHandler ErrorReceived;

        public event EventHandler<FirmwareUpgradeAvailableEventArgs> FirmwareUpgradeAvailable;

        #endregion

        #region Stub

        /// <summary>
        /// Sub-objects such as Firmware and DeviceScan throw on access instead of returning null,
        /// so they cannot be reached through this instance.
        /// </summary>
        public IFirmware Firmware => throw new NotImplementedException();

        public IAudSoundControl AudSoundControl => throw new NotImplementedException();

        public IDeviceScan DeviceScan => throw new NotImplementedException();

        public IUsbDeviceScan UsbDeviceScan => throw new NotImplementedException();

        public IDeviceInfo DeviceInfo => throw new NotImplementedException();

        public void SetSerialNumber(long serialNumber)
        {
            throw new NotImplementedException();
        }

        public void SetDateOfLastCalibration(DateTime dateOfLastCalibration)
        {
            throw new NotImplementedException();
        }

        public short DeviceTypeId => throw new NotImplementedException();

        public Version Version => throw new NotImplementedException();

        public event EventHandler<RequestLicenseKeyEventArgs> RequestLicenseKey;

        public event CancelEventHandler BeforeConnect;

        /// <summary>
        /// Throws before encryptedLicense is assigned, so no license bytes come back.
        /// </summary>
        public bool ReadLicenseFromDevice(out byte[] encryptedLicense)
        {
            throw new NotImplementedException();
        }

        public string GetDeviceLicensingSchemaName()
        {
            throw new NotImplementedException();
        }

        public bool IsDeviceDetectionEnabled()
        {
            throw new NotImplementedException();
        }

        public void UpdateAudiometerStatus()
        {
            throw new NotImplementedException();
        }

        public bool IsUsbAudiometerPresent(Audiometers audiometer)
        {
            throw new NotImplementedException();
        }

        #endregion
        
        /// <summary>
        /// Throws, so disposing this instance, including at the end of a using block, raises
        /// NotImplementedException.
        /// </summary>
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #region Stub

        public ISite Site { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public event EventHandler Disposed;
        public IDeviceCapabilities DeviceCapabilities => throw new NotImplementedException();

        /// <summary>
        /// Fixed true so the device reports itself as controllable; the related
        /// RealConnectedControllable throws.
        /// </summary>
        public bool CanBeControlled => true;

        public bool CanStoreSpeechData => throw new NotImplementedException();

        public bool CanSetSpeechMeasurementType => throw new NotImplementedException();

        /// <summary>
        /// Always Classic1000, so callers that branch on the audiometer model always take that
        /// branch.
        /// </summary>
        public Audiometers Audiometer => Audiometers.Classic1000;

        public bool ManualEntry
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
        public event EventHandler<VUMeterChangedEventArgs> VuMeterChanged;

        public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;
        public event EventHandler<PatientResponseEventArgs> PatientResponse;

        public void FlagCurrentClientAsSaved()
        {
            throw new NotImplementedException();
        }

        public bool IsStoreForbidden => throw new NotImplementedException();

        public Client Client => throw new NotImplementedException();

        public event EventHandler ClientChanged;

        public ICustomCorrector GetCustomCorrector()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws even though GetMeasurementSettings works; callers that need settings here must
        /// use that getter.
        /// </summary>
        public MeasurementSettings GetRawMeasurementSettings()
        {
            throw new NotImplementedException();
        }

        public IMeasurementSettings PreviewMeasurementSettings()
        {
            throw new NotImplementedException();
        }

        public void DeactivateAudiometer()
        {
            throw new NotImplementedException();
        }

        public void ActivateAudiometer()
        {
            throw new NotImplementedException();
        }

        public Channel GetStimulusChannel()
        {
            throw new NotImplementedException();
        }

        public void NewSession()
        {
            throw new NotImplementedException();
        }

        public void StoreMaskingThreshold(short intensity)
        {
            throw new NotImplementedException();
        }

        public void DeleteMaskingThreshold()
        {
            throw new NotImplementedException();
        }

        public void StoreData()
        {
            throw new NotImplementedException();
        }

        public void StoreSpeechData()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike the overload that takes IMeasurementSettings, this parameterless form throws and
        /// is not counted in _deleteCurveCount.
        /// </summary>
        public void DeleteCurve()
        {
            throw new NotImplementedException();
        }

        public bool MeasurementSettingsChangeEnabled { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;
        public event EventHandler DeviceValidated;
        public void FlagAsSaved(ICollection<string> clientIds)
        {
            throw new NotImplementedException();
        }

        public void FlagAsSaved(string clientId)
        {
            throw new NotImplementedException();
        }

        public ICollection<string> GetTestedClientIds()
        {
            throw new NotImplementedException();
        }

        public void ClearClientList()
        {
            throw new NotImplementedException();
        }

        public void AddClient(ClientTested clientTested)
        {
            throw new NotImplementedException();
        }

        public string CurrentClientID => throw new NotImplementedException();

        public bool RealConnectedControllable => throw new NotImplementedException();

        public void PossiblyStoreSpeechPoint(short intensity, short score)
        {
            throw new NotImplementedException();
        }

        public void ReadTransducerStatus()
        {
            throw new NotImplementedException();
        }

        public void OverrideFreeFieldToneCalibration()
        {
            throw new NotImplementedException();
        }

        public void ReloadNvSettings()
        {
            throw new NotImplementedException();
        }

        public RetSplStandard? GetRetSplStandard()
        {
            throw new NotImplementedException();
        }

        public void SetSpeakerMode()
        {
            throw new NotImplementedException();
        }

        public void SetPortableSpeechCalibrationFlag(bool flag)
        {
            throw new NotImplementedException();
        }

        public void SetLevels(int levelA, int levelB, IMeasurementSettings ms)
        {
            throw new NotImplementedException();
        }

        public void OverrideFreeFieldHlCalibrationData(Channel channel, double retSplValue)
        {
            throw new NotImplementedException();
        }

        public void OverrideFreeFieldCalibration(Channel channel, double speechOffset, double speechWeightedNoiseOffset)
        {
            throw new NotImplementedException();
        }

        public void OverrideInputRouting(InputRouting inputSelection)
        {
            throw new NotImplementedException();
        }

        public void OverrideFreeFieldRouting(FreeFieldOutputSelection outputSelection)
        {
            throw new NotImplementedException();
        }

        public short GetNewFrequency(MeasurementSettingsChange change)
        {
            throw new NotImplementedException();
        }

        public void SwapCurves(IMeasurementSettings measurementSettings, bool all)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only increments the counter; the given settings are ignored and no curve data changes.
        /// </summary>
        public void DeleteCurve(IMeasurementSettings measurementSettings)
        {
            _deleteCurveCount++;
        }

        public void DeleteData(IMeasurementSettings measurementSettings)
        {
            throw new NotImplementedException();
        }

        public void StoreDataManual(DataModifyType dataModifyType, IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint, ISisiPoint sisiPoint, IDLIPoint dliPoint, IMldPoint mldPoint)
        {
            throw new NotImplementedException();
        }

        public void StoreData(IMeasCond measCond, ITonePoint tonePoint = null, ISpeechPoint speechPoint = null)
        {
            throw new NotImplementedException();
        }

        public void StoreData(IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint, ISisiPoint sisiPoint, IDLIPoint dliPoint, IMldPoint mldPoint)
        {
            throw new NotImplementedException();
        }

        public void StoreData(TPointStatus storePointStatus)
        {
            throw new NotImplementedException();
        }

        public void GetToneData(string clientId, out ToneAudiogramSortedList toneAudiograms)
        {
            throw new NotImplementedException();
        }

        public void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            throw new NotImplementedException();
        }

        public void GetTransducerInfo(out Dictionary<Transducers, TransducerInfo> transducerInfoList)
        {
            throw new NotImplementedException();
        }

        public void GetCachedSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2)
        {
            throw new NotImplementedException();
        }

        public void GetSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2)
        {
            throw new NotImplementedException();
        }

        public void SetSpeechMeasurementType(SpeechTypeMeasurementSettings speechTypeMeasurementSettings)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Each call builds a fresh validator over a DemoCustomCorrector backed by a
        /// DemoTransducerInfoProvider, with true as its second argument.
        /// </summary>
        public void SetMeasurementSettings(MeasurementSettings measurementSettings)
        {
            var emptyValidator = new MeasurementSettingsValidator(new Data.DemoCustomCorrector(new Data.DemoTransducerInfoProvider()), true);
            // The first argument is the cached settings, which are still null if neither getter
            // nor this method has run before.
            var validationResult = emptyValidator.Validate(_ms, measurementSettings);
            // Stores the validator's full settings rather than the argument, so later reads return
            // the merged result, not necessarily the object passed in.
            _ms = validationResult.FullMs;
        }

        /// <summary>
        /// Delegates to the parameterless getter, so both forms share the lazy creation and hand
        /// out the same cached instance.
        /// </summary>
        public void GetMeasurementSettings(out IMeasurementSettings measurementSettings)
        {
            measurementSettings = GetMeasurementSettings();
        }

        #region Stub

        /// <summary>
        /// The first call builds and caches settings; later calls return that same object even
        /// after SetValue changes the type.
        /// </summary>
        public IMeasurementSettings GetMeasurementSettings()
        {
            if (_ms != null)
            {
                return _ms;
            }
            else
            {
                // _speechMeasurementType is passed as is, which is null when SetValue was never
                // called.
                _ms = MeasurementSettingsUnitTestFactory.GetMs(_speechMeasurementType);
                return _ms;
            }

        }

        public void SimulateResponder(PatientResponseEventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns 0 dB for every transducer.
        /// </summary>
        public double GetSpeechRetSpl_dB(Transducers transducer)
        {
            return 0;
        }
        #endregion

    }
}
