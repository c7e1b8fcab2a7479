using System;
using System.Collections.Generic;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Itera;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Wraps one device service and answers capability questions about the connected device,
    /// caching the transducer list and the freefield readiness until the device disconnects.
    /// </summary>
    internal sealed class CDeviceCapabilities : IDeviceCapabilities
    {
        // Private variables
        private readonly IDeviceService _device;
        private Dictionary<Transducers, TransducerInfo> _transducerInfoList;
        private bool? _isReadyForTemporaryFreeFieldCalibration;

        // Constructor

        public CDeviceCapabilities(IDeviceService device)
        {
            _device = device;
            // The handler is needed so the cached transducer list and readiness flag are dropped
            // on disconnect; without it a later device would report the previous device's
            // transducers.
            _device.ConnectedChanged += new EventHandler(device_ConnectedChanged);
        }

        // Internal methods
        
        internal void ClearTransducerList()
        {
            if (_transducerInfoList != null)
            {
                _transducerInfoList.Clear();
                // Setting the field to null, not just clearing it, makes HasTransducer fetch the
                // list again on its next call.
                _transducerInfoList = null;
            }
        }

        // Private methods
        
        private void device_ConnectedChanged(object sender, EventArgs e)
        {
            if (!_device.Connected)
            {
                ClearTransducerList();
                // Resetting to null makes the next read of IsReadyForTemporaryFreeFieldCalibration
                // query the device again.
                _isReadyForTemporaryFreeFieldCalibration = null;
            }
        }
        
        /// <summary>
        /// A capability the device declares statically is reported even while busy or disconnected;
        /// only the dynamic service lookup needs an idle, connected device.
        /// </summary>
        private bool StaticOrDynamicProperty(Type type)
        {
            if (_device.Device == null)
            {
                return false;
            }
            // Checked before IsBusy and Connected so static capabilities stay available while the
            // device is busy.
            if (_device.IsCapableOf(type))
            {
                return true;
            }
            if (_device.IsBusy || !_device.Connected)
            {
                return false;
            }
            return _device.HasService(type);
        }

        // IDeviceCapabilities Members

        /// <summary>
        /// Get a value indicating whether the device can be controlled.
        /// </summary>
        public bool CanBeControlled
        {
            get { return StaticOrDynamicProperty(typeof(ISetMeasurementSettingsCommand)); }
        }

        /// <summary>
        /// Get a value indicating whether the device can switch between warble or narrow band speech.
        /// </summary>
        public bool CanSetSpeechMeasurementType
        {
            get { return StaticOrDynamicProperty(typeof(ISetSpeechMeasurementTypeCommand)); }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports tone data persist
        /// </summary>
        public bool CanPersistToneData
        {
            get { return StaticOrDynamicProperty(typeof(IGetToneDataCommand)); }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports speech data persist
        /// </summary>
        public bool CanPersistSpeechData
        {
            get { return StaticOrDynamicProperty(typeof(IGetSpeechDataCommand)); }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports tone data storage
        /// </summary>
        public bool CanStoreToneData
        {
            get
            {
                // No device, a busy device or a disconnected one always reports no storage
                // support.
                if (_device.Device == null || _device.IsBusy || !_device.Connected)
                {
                    return false;
                }
                bool hasModify = _device.HasService(typeof(IModifyToneDataCommand));
                // Storage is refused only when tone data can be read but not modified; a device
                // with neither service reports true.
                if (_device.HasService(typeof(IGetToneDataCommand)) && !hasModify)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports speech data storage
        /// </summary>
        public bool CanStoreSpeechData
        {
            get
            {
                if (_device.Device == null || _device.IsBusy || !_device.Connected)
                {
                    return false;
                }
                bool hasModify = _device.HasService(typeof(IModifySpeechDataCommand));
                // Same rule as for tone data: readable without modify means no storage, and having
                // neither service still yields true.
                if (_device.HasService(typeof(IGetSpeechDataCommand)) && !hasModify)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports client lists
        /// </summary>
        public bool SupportsClientLists
        {
            get
            {
                if (_device.Device == null || _device.IsBusy || !_device.Connected)
                {
                    return false;
                }
                return _device.HasService(typeof(IGetTestedClientsCommand));
            }
        }

        /// <summary>
        /// Determines whether device supports setting up patient response events for dual client mode operation.
        /// </summary>        
        public bool CanSetupDualPatientResponder
        {
            get
            {
                if (_device.Device == null || _device.IsBusy || !_device.Connected)
                {
                    return false;
                }
                else
                {
                    return _device.HasService(typeof(ISetPatientResponseEvents));
                }
            }
        }

        /// <summary>
        /// Has transducer
        /// </summary>
        /// <returns>Yes if transducer is available, otherwise no</returns>
        public bool HasTransducer(Transducers transducer)
        {
            if (_device.Device == null || _device.IsBusy || !_device.Connected)
            {
                return false;
            }

            // The transducer list is only fetched from a device that can be controlled, so a
            // device without the settings command never has any transducer.
            if (!CanBeControlled)
            {
                return false;
            }

            // Update TransducerInfoList
            if (_transducerInfoList == null)
            {
                // Fetched once and cached; the cache is cleared only by ClearTransducerList, which
                // runs on disconnect.
                _device.GetTransducerInfo(out _transducerInfoList);
            }
            if (_transducerInfoList.ContainsKey(transducer) == false)
            {
                return false;
            }
            // A transducer that is listed counts only when its status is Headset (OK, available);
            // any other status returns false.
            return (_transducerInfoList[transducer].Status == TransducerStatus.Headset);
        }

        /// <summary>
        /// Can do audio streaming
        /// </summary>
        /// <returns>Yes if audio streaming is capable, otherwise no</returns>
        public bool CanDoAudioStreaming
        {
            get { return StaticOrDynamicProperty(typeof(IAudSoundControl)); }
        }
        
        /// <summary>
        /// Can use 1Hz resolution with fresh noise
        /// </summary>
        public bool CanUse1HzResolutionWithFreshNoise
        {
            get
            {
                // Uses the simulated type from Device, not RealDevice, so a demo standing in for
                // real hardware still qualifies.
                Audiometers type = this.Audiometer;
                switch (type)
                {
                    case Audiometers.DemoAudiometer:
                    case Audiometers.Audiosoft:
                        return true;
                    default:
                        return false;
                }
            }
        }
        
        /// <summary>
        /// Get simulated audiometer type
        /// </summary>
        public Audiometers Audiometer
        {
            get { return GetAudiometerType(_device.Device); }
        }

        /// <summary>
        /// Get real audiometer type
        /// </summary>
        public Audiometers RealAudiometer
        {
            get { return GetAudiometerType(_device.RealDevice); }
        }

        // Get audiometer type from aud device
        private Audiometers GetAudiometerType(IAudDevice<IDeviceOptions> device)
        {
            // Order matters: T2DemoDevice is checked before DemoDevice, and if it derives from
            // DemoDevice the later DemoDevice test would otherwise catch it first.
            if (device is ManualDevice)
            {
                return Audiometers.ManualAudiometer;
            }
            if (device is T2DemoDevice)
            {
                if (((T2DemoDevice)device).IsDragonfly == true)
                    return Audiometers.AudiosoftDemo;
                else
                    return Audiometers.T2DemoAudiometer;
            }
            if (device is SparcAudDevice)
            {
                if (((SparcAudDevice)device).IsDragonfly == true)
                    return Audiometers.Dragonfly;
                else
                    return Audiometers.Sparc;
            }
            if (device is AlligatorDevice)
            {
                return Audiometers.Audiosoft;
            }
            if (device is DemoDevice)
            {
                return Audiometers.DemoAudiometer;
            }

            // Itera devices are split by capability or by name; SupportsClientLists reads the
            // current device, not the device passed in, so both must be the same for this test to
            // hold.
            bool isDiagnostic = device is IteraDevice;
            if (isDiagnostic == true)
            {
                if (SupportsClientLists == true || device.Options.DisplayName.Contains("Xeta"))
                    return Audiometers.Xeta; // Clients list is a strong indication of Xeta device. 
                else
                    return Audiometers.Itera;
            }

            // Any device type not listed above throws, so a new driver type must be added here or
            // every caller of Audiometer fails.
            throw new Exception("Unknown device");
        }

        /// <summary>
        /// Gets a value indicating whether this device can do calibration with freefield sound routing override.
        /// </summary>
        public bool CanUseTemporaryFreeFieldCalibration
        {
            get { return _device.HasService(typeof(IOverrideFreefieldRoutingCommand)); }
        }

        /// <summary>
        /// Gets a value indicating whether this device is ready for temporary freefield calibration.
        /// </summary>
        public bool IsReadyForTemporaryFreeFieldCalibration
        {
            get 
            {
                if (_isReadyForTemporaryFreeFieldCalibration == null)
                {
                    // Queried once and cached until disconnect; the cast below is valid because
                    // the field is always set here before it is read.
                    _isReadyForTemporaryFreeFieldCalibration = _device.IsReadyForPortableSpeech();
                }
                return (bool)_isReadyForTemporaryFreeFieldCalibration; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device support license reading and writing.
        /// </summary>
        public bool SupportLicensing
        {
            get { return _device.HasService(typeof(IReadLicenseDataCommand)); }
        }

        /// <summary>
        /// Gets a value indicating whether this device supports setting firmware in test mode.
        /// </summary>
        public bool CanUseSetFirmwareInTestMode
        {
            get { return _device.HasService(typeof(ISetFirmwareInTestModeCommand)); }
        }


    }
}
