/*
 * Collects immittance devices from every provider, keeps one of them as CurrentDevice, and keeps
 * that choice in step with configuration settings. At construction each provider's current list is
 * merged, and the persisted selection picks the start device. A SelectedDevice change arriving in
 * HandleEvent goes through the CurrentDevice setter, which disconnects and connects devices of
 * subtype Zodiac and sends ImmittanceDeviceChangedEvent. While the current device is not a real
 * Zodiac device, a one-second timer looks for a present one and sends a SelectedDevice setting for
 * it. StartScanning scans providers one at a time, acting as each one's discovery sink, and passes
 * merged progress to its own sink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel
{
	[RegisterType(typeof(IImmittanceDeviceManager))]
	public class ImmittanceDeviceManager : IImmittanceDeviceManager, IGlobalSingletonDependency, IImmittanceDeviceDiscoverySink
	{
		readonly IImmittanceDeviceProvider[] _providers;
		readonly IMessenger _messenger;
		readonly ILogger _logger;

		/// <summary>
		/// StartScanning assigns a new list rather than changing this one, so a sequence returned
		/// earlier by ImmittanceDevices keeps the old devices.
		/// </summary>
		List<IImmittanceDevice> _immittanceDevices = null;
		/// <summary>
		/// Latest percentage from the provider now scanning; StartScanning's wait loop polls it.
		/// </summary>
		int _pct;
		private IImmittanceDevice _currentDevice;  
		private IImmittanceDeviceDiscoverySink _sink;
		private readonly IConfigurationSettings _configurationSettings;
		private Timer _checkZodiacDeviceConnectedTimer;
		/// <summary>
		/// Set during a timer tick so that an overlapping tick returns at once.
		/// </summary>
		private bool _checkDeviceConnectedStatusActive;

		// Usage variables reset for each scan operation
		private int _scanningCurrentProvider;
		/// <summary>
		/// One slot per provider, indexed by _scanningCurrentProvider.
		/// </summary>
		private int[] _scanningProgress;


		public ImmittanceDeviceManager(
			IImmittanceDeviceProvider[] providers,
			IMessenger messenger, ILogger logger,
			IConfigurationSettingsProvider configurationProvider)
		{
			_providers = providers;
			_messenger = messenger;
			_logger = logger;
			_configurationSettings = configurationProvider.ConfigurationSettings;

			messenger.Register<ConfigurationSettingsUpdatedEvent>(this, HandleEvent);

			_immittanceDevices = new List<IImmittanceDevice>();

			//Scan immediately while constructing the class
			foreach (IImmittanceDeviceProvider provider in _providers)
			{
				// No scan is started here, so the startup list holds only what each provider
				// already reports.
				IEnumerable<IImmittanceDevice> devices = provider.GetImmittanceDevices();

				_immittanceDevices.AddRange(devices);
			}

			// Assigned through the property so the setter's connect, timer and event steps also
			// run at startup. If no device is found, null equals the field's initial value, so the
			// setter returns early and no timer starts.
			CurrentDevice = GetDeviceAtStartup();
		}

		IImmittanceDevice GetDeviceAtStartup()
		{
			// Default persisted setting is null. Fill it out immediately. In the UI we use CurrentDevice initially, so its set as you'd expect.
			if (_configurationSettings.SelectedDevice != null)
			{
				// Match order: persisted MAC address, then persisted name, then the first real
				// Zodiac device; null when nothing matches.
				var dev = _immittanceDevices.FirstOrDefault(x => x.DeviceInfo.MACAddress == _configurationSettings.SelectedDevice.MACAddress);
				if (dev != null)
				{
					return dev;
				}
				dev = _immittanceDevices.FirstOrDefault(x => x.DeviceInfo.Name == _configurationSettings.SelectedDevice.Name);
				if (dev != null)
				{
					return dev;
				}
			}

			return _immittanceDevices.Where(IsDeviceARealZodiacDevice).FirstOrDefault();
		}

		// The last Zodiac-device is bound to the provider interface. This means we are unable to set something else as CurrentDevice while a device is connected. 
		// Instead we have to wait until its connected, then change the selected device, then let it reconnect after that change.
		void CheckZodiacDeviceConnectedStatus(object stateInfo)
		{
			if (_checkDeviceConnectedStatusActive)
			{
				return;
			}
			_checkDeviceConnectedStatusActive = true;

			try
			{
				foreach (IImmittanceDevice device in _immittanceDevices)
				{
					if (PossiblySelectDevice(device))
					{
						// Stops after the first device selected; the finally block still clears
						// the flag.
						return;
					}
				}
			}
			finally
			{
				_checkDeviceConnectedStatusActive = false;
			}
		}

		[ExcludeFromCodeCoverage]
		bool PossiblySelectDevice(IImmittanceDevice device)
		{
			if (IsDeviceARealZodiacDevice(device) && device.IsPresent)
			{
				// Stores the device as SelectedDevice. Given the check above, DeviceType is
				// ImmittanceProvider here, so Automatic is stored.
				_messenger.Send(new SetConfigurationSettingsCommand(new TransactionId(), new Dictionary<ConfigurationSettingId, object>
						{ {
							ConfigurationSettingId.SelectedDevice,
							new PersistedDeviceInfo(device.DeviceInfo.Name, device.DeviceInfo.ComPort, device.DeviceInfo.SerialNumber, device.DeviceInfo.MACAddress,
								device.DeviceInfo.DeviceType == DeviceType.ImmittanceProvider ? ImmittanceProvider.Automatic : ImmittanceProvider.Manual)
						}  }));
				return true;
			}
			return false;
		}

		internal static bool IsDeviceARealZodiacDevice(IImmittanceDevice device)
		{
			// Case-sensitive name equality with "Zodiac" plus the ImmittanceProvider type; this
			// differs from the DeviceSubType.Zodiac test the setter uses for connecting and
			// disconnecting.
			return device != null && device.DeviceInfo != null && device.DeviceInfo.Name == "Zodiac" && device.DeviceInfo.DeviceType == DeviceType.ImmittanceProvider;
		}

		public IImmittanceDevice CurrentDevice
		{
			get
			{
				return _currentDevice;
			}
			set
			{
				// Assigning the same reference changes nothing and sends no event.
				if (_currentDevice == value)
				{
					return;
				}

				// The request is logged and ignored, so the getter keeps returning the old device.
				if (IsDeviceARealZodiacDevice(_currentDevice) && _currentDevice.IsConnected)
				{
					_logger.WriteInfo("ImmittanceDeviceManager, CurrentDevice is a connected real zodiac device, and you cannot change that");
					return;
				}

				// The old device is disconnected before the field changes, and only when its
				// subtype is Zodiac.
				if (_currentDevice != null && _currentDevice.DeviceInfo.DeviceSubType == DeviceSubType.Zodiac)
				{
					_currentDevice.Disconnect();
				}
				_currentDevice = value;

				// Any running poll timer stops on every accepted change. It is created again below
				// only when the new value is not a real Zodiac device, and that includes null.
				if (_checkZodiacDeviceConnectedTimer != null)
				{
					_checkZodiacDeviceConnectedTimer.Dispose();
					_checkZodiacDeviceConnectedTimer = null;
				}
				if (IsDeviceARealZodiacDevice(value))
				{
					var zodDevice = value as IZodiacDevice;
					if (zodDevice != null)
					{
						// Pushes the current configured options to the new device, but only when
						// it implements IZodiacDevice.
						zodDevice.UpdateDeviceSoundOptions(_configurationSettings.DeviceSoundOptions);
						zodDevice.UpdateAutoStartHighSensitivityEnabled(_configurationSettings.AutoStartHighSensitivityEnabled);
					}

					_logger.WriteInfo("ImmittanceDeviceManager, CurrentDevice is now set to a real zodiac device");
				}
				else
				{
					_logger.WriteInfo("ImmittanceDeviceManager, CurrentDevice is now set to something else than a real zodiac device");
					// First tick after 1000 ms, then one every 1000 ms.
					_checkZodiacDeviceConnectedTimer = new Timer(CheckZodiacDeviceConnectedStatus, null, 1000, 1000);
				}
				if (_currentDevice != null && _currentDevice.DeviceInfo.DeviceSubType == DeviceSubType.Zodiac)
				{
					_currentDevice.Connect();
				}


				// Sent for every accepted change, including a change to null.
				_messenger.Send(new ImmittanceDeviceChangedEvent(_currentDevice));
			}
		}

		public IEnumerable<IImmittanceDevice> ImmittanceDevices
		{
			get
			{
				return _immittanceDevices;
			}
		}

		public void StartScanning()
		{
			// Usage variables reset for each scan operation
			_scanningCurrentProvider = 0;
			// Progress slots are zeroed for each scan.
			_scanningProgress = new int[_providers.Count()];

			List<IImmittanceDevice> list = new List<IImmittanceDevice>();

			foreach (IImmittanceDeviceProvider provider in _providers)
			{
				if (provider == null)
				{
					// The scan stops with an exception, and _immittanceDevices keeps its previous
					// list.
					throw new Exception("provider is null");
				}
				// Reset so the wait below needs this provider's own report of 100.
				_pct = 0;

				// With the manager as its sink, the provider's progress arrives in
				// ScanningProgress, which updates _pct. The calling thread waits here until that
				// value reaches 100 or more.
				provider.SetDeviceDiscoverySink(this);
				provider.StartScanning();
				while (_pct < 100)
				{
					//Do active waiting because blocking
					Thread.Sleep(50);
				}
				list.AddRange(provider.GetImmittanceDevices());

				_scanningCurrentProvider++;
			}

			// The list is replaced only after every provider has finished.
			_immittanceDevices = list;

			UpdateKnownDevicesInConfiguration();

			if (_sink != null)
			{
				// This is the single 100% update; ScanningProgress never sends one.
				_sink.ScanningProgress(100);
			}
		}

		// Added usage so the producers don't have to know each other
		public void ScanningProgress(int pct)
		{
			_pct = pct;
			// Writes the slot of the provider being scanned.
			_scanningProgress[_scanningCurrentProvider] = pct;

			if (null != _sink)
			{
				// Add the percentages of the provider percentages
				int scanningProgressSum = 0;
				// The average uses integer division. Example: three providers at 100, 50 and 0
				// give a sum of 150, which is below 300, so 150 / 3 = 50 is sent. At 100, 100 and
				// 100 the sum equals 300 and nothing is sent.
				int providerCount = _providers.Count();
				// Loop through percentages of all the providers
				for (int i = 0; i < _scanningProgress.Length; i++)
				{
					scanningProgressSum += _scanningProgress[i];
				}

				// Send only if we are not done as we only want a single 100% update
				if (scanningProgressSum < (providerCount * 100))
				{
					_sink.ScanningProgress(scanningProgressSum / providerCount);
				}
			}
		}

		public void ErrorOccurred(Exception exception)
		{
			// Without an outer sink, the error is dropped.
			if (_sink != null)
			{
				_sink.ErrorOccurred(exception);
			}
		}

		public void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
		{
			_sink = sink;
		}

		void UpdateKnownDevicesInConfiguration()
		{
			var knownDevices = new PersistedDeviceList();
			foreach (var dev in _immittanceDevices)
			{
				// Only ExternalPort devices of subtype OtoFlex are persisted, each marked Manual.
				if (dev.DeviceInfo.DeviceType == DeviceType.ExternalPort && dev.DeviceInfo.DeviceSubType == DeviceSubType.OtoFlex)
				{
					knownDevices.Add(new PersistedDeviceInfo(dev.DeviceInfo.Name, dev.DeviceInfo.ComPort, dev.DeviceInfo.SerialNumber, dev.DeviceInfo.MACAddress, ImmittanceProvider.Manual));
				}
			}

			// Sent after every scan, even when the list is empty.
			_messenger.Send(new SetConfigurationSettingsCommand(new TransactionId(), new Dictionary<ConfigurationSettingId, object>
					{ {
									ConfigurationSettingId.KnownDevices, knownDevices
							}  }));
		}

		void HandleEvent(ConfigurationSettingsUpdatedEvent ev)
		{
			// Each of the three settings is checked on its own; one event can carry several of
			// them.
			if (ev.NewSettings.Any(x => x.Key == ConfigurationSettingId.SelectedDevice))
			{
				var kvp = ev.NewSettings.FirstOrDefault(x => x.Key == ConfigurationSettingId.SelectedDevice);
				// A null value means no change. A value of another type throws
				// InvalidCastException.
				var deviceInfo = (PersistedDeviceInfo)kvp.Value;
				if (deviceInfo != null)
				{
					// Both name and MAC address must match here, while startup accepts either one.
					// A selection with no match is ignored.
					var dev = _immittanceDevices.FirstOrDefault(x => x.DeviceInfo.Name == deviceInfo.Name && x.DeviceInfo.MACAddress == deviceInfo.MACAddress);

					if (dev != null)
					{
						// This goes through the setter, so the connected-real-Zodiac guard can
						// still refuse it.
						CurrentDevice = dev;
					}
				}
			}
			if (ev.NewSettings.Any(x => x.Key == ConfigurationSettingId.DeviceSoundOptions))
			{
				var settings = (DeviceSoundOptions)ev.NewSettings.FirstOrDefault(x => x.Key == ConfigurationSettingId.DeviceSoundOptions).Value;
				if (settings != null && CurrentDevice != null)
				{
					CurrentDevice.UpdateDeviceSoundOptions(settings);
				}
			}
			if (ev.NewSettings.Any(x => x.Key == ConfigurationSettingId.AutoStartHighSensitivityEnabled))
			{
				// Unboxed straight to bool, so the stored value must be a boxed bool.
				var settings = (bool)ev.NewSettings.FirstOrDefault(x => x.Key == ConfigurationSettingId.AutoStartHighSensitivityEnabled).Value;
				if (CurrentDevice != null)
				{
					CurrentDevice.UpdateAutoStartHighSensitivityEnabled(settings);
				}
			}
		}
	}
}
