/*
 * Keeps one lazily created shared instance that wraps a single Norveria device, chosen from the
 * pediatric VRA device setting in PluginConfiguration, and tracks the effect that is currently
 * active. Start re-reads the setting and recreates the device only if the type changed or none
 * exists. It then stops any active effect without touching the audiometer, connects if needed,
 * starts the device and raises Started. With DemoBehaviour set and no connection, Started is
 * raised without hardware. Stop clears the active effect, stops the device, raises Stopped and by
 * default switches the audiometer measurement setting off; device errors and disconnects lead to
 * Stop.
 */
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Drivers.GarmeLia;

namespace BriteMex.Plugin.Aud.Logic
{
    public class VraDevices
    {
        private BriteMex.Drivers.GarmeLia.NorveriaDevice _norveriaDevice;
        private VraDeviceType _currentType;

        /// <summary>
        /// Private, so the only instance comes from Instance; the device for the configured type is
        /// created right away.
        /// </summary>
        private VraDevices()
        {
            UpdateDevice();
            DemoBehaviour = false;
            activeVra = null;
        }

        /// <summary>
        /// For an unlisted type the device stays null, so every later call enters this branch again
        /// and leaves it null.
        /// </summary>
        private void EnsureDevice(VraDeviceType newDevice)
        {
            if (_currentType != newDevice || _norveriaDevice == null)
            {
                _currentType = newDevice;
                DisposeDevice();
                switch (newDevice)
                {
                    case VraDeviceType.NorveriaIR7000_SystemBVM:
                    case VraDeviceType.NorveriaIR7000_Generic:
                        _norveriaDevice = new NorveriaIR7000Device {WorkAroundForAnimatedDog = true};
                        break;
                    case VraDeviceType.NorveriaVDS1500_Generic:
                        _norveriaDevice = new NorveriaVDS1500Device();
                        break;
                    case VraDeviceType.Otodynamics_XM5000_Rainbow:
                    case VraDeviceType.Otodynamics_XM5000_AdSib:
                        _norveriaDevice = new NorveriaXM5000Device();
                        break;
                    default:
                        // For an unlisted device type _norveriaDevice stays null, and Start then
                        // treats it as not connected.
                        _norveriaDevice = null;
                        break;
                }
                if (_norveriaDevice != null)
                {
                    // Handlers are attached only to a newly created device, so a device kept
                    // across calls is not subscribed twice.
                    _norveriaDevice.ConnectedChanged += NorveriaDevice_ConnectedChanged;
                    _norveriaDevice.Error += NorveriaDevice_Error;
                }
            }
        }

        private void UpdateDevice()
        {
            EnsureDevice(PluginConfiguration.Instance.PediatricConfiguration.VraDevice);
        }

        private void DisposeDevice()
        {
            if (_norveriaDevice != null)
            {
                _norveriaDevice.Dispose();
                _norveriaDevice = null;
            }
        }

        /// <summary>Give fake behaviour if no device found</summary>
        public bool DemoBehaviour { get; set; }

        /// <summary>
        /// Null means no effect is running; IsActive and ActiveVra both read this field.
        /// </summary>
        private VraAction? activeVra;

        public event Action<VraAction> Started;
        private void fireStarted(int effect, int pattern, VraLocation location)
        {
            // The action is recorded before Started is raised, so handlers already see IsActive as
            // true and can read ActiveVra.
            activeVra = new VraAction
                            {
                                Effect = effect,
                                Pattern = pattern,
                                Location = location,
                            };
            if (Started != null) Started(ActiveVra);
        }

        public event System.Action Stopped;

        private void NorveriaDevice_Error()
        {
            // Uses the default argument, so a device error also switches the audiometer stimulus
            // off.
            Stop();
        }

        private void NorveriaDevice_ConnectedChanged(bool connected)
        {
            if (!connected) Stop();
        }

        public VraAction ActiveVra
        {
            // Reading Value throws InvalidOperationException when nothing is active, so callers
            // check IsActive first.
            get { return activeVra.Value; }
        }

        public bool IsActive
        {
            get { return activeVra.HasValue; }
        }

        public void Start(int effect, int pattern, VraLocation location)
        {
            UpdateDevice();

            // A previous effect is stopped with the audiometer left as it is, so replacing one
            // effect with another does not cut the stimulus.
            Stop(stopAudiometerStimulus: false);
            var connected = _norveriaDevice != null && _norveriaDevice.IsConnected;
            if (!connected && _norveriaDevice != null)
            {
                connected = _norveriaDevice.Connect();
            }
            // The fake start happens only when no connection was made, whether or not a device
            // object exists.
            if (!connected && DemoBehaviour)
            {
                fireStarted(effect, pattern, location);
                return;
            }

            // Relies on VraLocation and NorveriaDevice.Location sharing the same numeric values.
            var visualLocation = (NorveriaDevice.Location)location;
            // When there is no connection and DemoBehaviour is off, nothing starts and no event is
            // raised.
            if (_norveriaDevice != null && _norveriaDevice.IsConnected)
            {
                _norveriaDevice.Start(
                    norveriaGetFunction(effect),
                    norveriaGetPattern(pattern),
                    visualLocation);
                fireStarted(effect, pattern, location);
            }
        }

        public void Stop(bool stopAudiometerStimulus = true)
        {
            // Calling Stop while nothing is active does nothing at all, including leaving the
            // audiometer alone.
            if (IsActive)
            {
                activeVra = null;
                if (_norveriaDevice != null && _norveriaDevice.IsConnected) _norveriaDevice.Stop();
                if (Stopped != null) Stopped();

                if (stopAudiometerStimulus) AudService.Instance.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.Off);
            }
        }

        private NorveriaDevice.Function norveriaGetFunction(int effect)
        {
            // Reads the configuration again rather than _currentType, which matches as long as
            // Start has just called UpdateDevice.
            var deviceType = PluginConfiguration.Instance.PediatricConfiguration.VraDevice;
            // Effects 1 and 2 are swapped for this device type. For example, effect 1 gives
            // Visual_Jaime_1 here but Animal_1 on other types; 3 and any other value give Sound.
            if (deviceType == VraDeviceType.NorveriaVDS1500_Generic)
            {
                switch (effect)
                {
                    case 1: return NorveriaDevice.Function.Visual_Jaime_1;
                    case 2: return NorveriaDevice.Function.Animal_1;
                    case 3: return NorveriaDevice.Function.Sound;

                    default: return NorveriaDevice.Function.Sound;
                }
            }

            switch (effect)
            {
                case 1: return NorveriaDevice.Function.Animal_1;
                case 2: return NorveriaDevice.Function.Visual_Jaime_1;
                case 3: return NorveriaDevice.Function.Sound;

                default: return NorveriaDevice.Function.Sound;
            }
        }

        private NorveriaDevice.Pattern norveriaGetPattern(int pattern)
        {
            // Values 1 to 5 map to A through E; anything else, including 0 or negative values,
            // falls back to A.
            switch (pattern)
            {
                case 1: return NorveriaDevice.Pattern.A;
                case 2: return NorveriaDevice.Pattern.B;
                case 3: return NorveriaDevice.Pattern.C;
                case 4: return NorveriaDevice.Pattern.D;
                case 5: return NorveriaDevice.Pattern.E;
            }

            return NorveriaDevice.Pattern.A;
        }

        #region Singleton

        private static object mutex = new object();
        private static VraDevices instance = null;

        public static VraDevices Instance
        {
            get
            {
                // The lock ensures that concurrent first reads create only one instance; every
                // read takes the lock, not just the first one.
                lock (mutex)
                {
                    if (instance == null)
                    {
                        instance = new VraDevices();
                    }

                    return instance;
                }
            }
        }

        #endregion
    }
}
