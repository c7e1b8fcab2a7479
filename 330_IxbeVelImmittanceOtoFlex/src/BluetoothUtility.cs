/*
 * Runs a Bluetooth device scan across every registered serial provider in ascending Priority
 * order, and stops at the first provider whose scan ends without an error event. Init must be
 * called once before Scan, because it subscribes to each provider's scan events and creates the
 * per-provider error slots that Scan indexes into. Provider events are raised again through this
 * class's own events. The error handler also writes into the slot chosen by _currentProviderIndex,
 * which is how Scan learns that a provider failed. When every provider fails, the lowest-valued
 * error code is returned.
 */
namespace IxbeVel.Immittance.OtoFlex
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Jalvetro.Framework.DI.Interface;
	using ValdaVan.Modules.Common.BtSerial.Interface;
	using ValdaVan.Modules.Common.Logger.Interface;

	public class BluetoothUtility
	{
		private readonly List<string> _devicesFound = new List<string>();
		/// <summary>
		/// One slot per provider, in the same order as _orderedList; when there are no providers,
		/// Init adds a single NoBluetoothAdapter entry instead.
		/// </summary>
		private readonly List<ScanErrorCode> _scanErrorCodes = new List<ScanErrorCode>();
		private readonly ILogger _log;
		private readonly IBtSerialProvider _btSerialProvider;
		private List<IBtSerial> _orderedList;
		/// <summary>
		/// Shared between Scan and FireOnDeviceScanError: it picks the slot that an incoming error
		/// event is written to.
		/// </summary>
		private int _currentProviderIndex;
		/// <summary>
		/// Guards Init so handlers are not subscribed twice and slots are not appended again.
		/// </summary>
		private bool _initialized;

		public BluetoothUtility(ILogger log, IBtSerialProvider btSerialProvider)
		{
			_log = log;
			_btSerialProvider = btSerialProvider;
			_orderedList = _btSerialProvider.BtSerials.OrderBy(x => x.Priority).ToList();
		}

		public bool OnlyUseOtoAir { get; set; }

		public void Init()
		{
			if (_initialized) { return; }

			foreach (var provider in _orderedList)
			{
				provider.ScanEventSet.OnDeviceScanDeviceFound += FireOnDeviceScanDeviceFound;
				provider.ScanEventSet.OnDeviceScanError += FireOnDeviceScanError;
				provider.ScanEventSet.OnDeviceScanProgress += FireOnDeviceScanProgress;
				_scanErrorCodes.Add(ScanErrorCode.NoFail);
			}

			if (!_orderedList.Any())
			{
				_scanErrorCodes.Add(ScanErrorCode.NoBluetoothAdapter);
			}

			_initialized = true;
		}

		public ScanErrorCode Scan(string name, MatchType match, ScanAction action)
		{
			if (name.EndsWith("*")) // Remove wildcard
			{
				name = name.Remove(name.Length - 1);
			}

			var actionString = GetString(action);
			if (actionString == null)
			{
				return ScanErrorCode.UnknownScanMode;
			}

			_log.WriteInfo(string.Format("Scan for devices matching: '{0}' Action:'{1}'\n using OtoAir Dongle", name, actionString));

			_currentProviderIndex = 0;
			foreach (var provider in _orderedList)
			{
				CurrentProvider = provider;
				// Reset before scanning so that an error left over from an earlier Scan call does
				// not count against this provider.
				_scanErrorCodes[_currentProviderIndex] = ScanErrorCode.NoFail;
				provider.DeviceScan("OTOflex ", action == ScanAction.AddRepair, new int[] { 0x0110 });

				// The code above blocks the thread until the deviceScan ends.
				do
				{
					// A provider shall always fire the OnDeviceScan events, we're probably done even if the scan tells us otherwise
					System.Threading.Thread.Sleep(100);
				}
				while (provider.ScanningDevices);

				// No error event arrived for this provider during its scan, so the scan counts as
				// a success and later providers are not tried.
				if (_scanErrorCodes[_currentProviderIndex] == ScanErrorCode.NoFail)
				{
					return ScanErrorCode.NoFail;
				}

				_currentProviderIndex++;
			}

			// Return the error with the lowest enum value
			return _scanErrorCodes.OrderByDescending(x => x).Last();
		}

		/// <summary>
		/// Unknown actions map to null, which Scan turns into UnknownScanMode before any provider
		/// is touched.
		/// </summary>
		private static string GetString(ScanAction scanAction)
		{
			switch (scanAction)
			{
				case ScanAction.ListCache:
					return "List cache";
				case ScanAction.ListNewInquire:
					return "List new inquire";
				case ScanAction.Add:
					return "Add";
				case ScanAction.Remove:
					return "Remove by name";
				case ScanAction.AddRepair:
					return "Repair and Add";
				case ScanAction.ForLocalDevice:
					return "Check local Device";
				case ScanAction.RemoveAddr:
					return "Remove by address";
				case ScanAction.AuthenticateAddr:
					return "Authenticate device";
				case ScanAction.RepairAddr:
					return "Repair device by address";
				default:
					return null;
			}
		}

		/// <summary>
		/// After Scan returns, it holds the provider that succeeded, or the last one tried when all
		/// of them failed.
		/// </summary>
		public IBtSerial CurrentProvider { get; private set; }

		public List<IBtSerial> Providers
		{
			get { return _orderedList; }
		}

		public event Action<IDeviceScanProgress> OnDeviceScanProgress;

		private void FireOnDeviceScanProgress(IDeviceScanProgress deviceScanProgress)
		{
			var tmp = OnDeviceScanProgress;
			if (tmp != null)
			{
				tmp(deviceScanProgress);
			}
		}

		public event Action<ScanErrorCode> OnScanErrorCode;

		private void FireOnDeviceScanError(ScanErrorCode scanErrorCode)
		{
			_scanErrorCodes[_currentProviderIndex] = scanErrorCode;
			var tmp = OnScanErrorCode;
			if (tmp != null)
			{
				tmp(scanErrorCode);
			}
		}

		public event Action<IConnectInfo> OnDeviceScanDeviceFound;

		private void FireOnDeviceScanDeviceFound(IConnectInfo connectInfo)
		{
			var tmp = OnDeviceScanDeviceFound;
			if (tmp != null)
			{
				tmp(connectInfo);
			}

			// FireOnDeviceScanDeviceFound may be called several times from the driver during one device scan.
			// Devices with the same MAC address are filtered. 
			if (!_devicesFound.Contains(connectInfo.MACAddressString))
			{
				_devicesFound.Add(connectInfo.MACAddressString);
			}
		}
	}
}
