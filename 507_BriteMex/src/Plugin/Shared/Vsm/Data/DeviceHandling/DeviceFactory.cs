/*
 * Keeps a typed list of DeviceInfo entries matched by BluetoothAddress, and maps FFT rate settings
 * to millisecond intervals. Merge first copies ComPort, friendly name and serial number from any
 * updated entry with the same address onto existing entries. It then appends those updated entries
 * whose Name starts with an allowed prefix and whose address isn't listed yet. RateMs returns -1
 * for any rate it doesn't map.
 */
using System;
using System.Timers;
using System.Collections;
using BriteMex.Diagnostics;



namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	public class DeviceList : System.Collections.CollectionBase
	{
		public void Add(DeviceInfo device)
		{
			List.Add(device);
		}

		public void Remove(DeviceInfo device)
		{
			List.Remove(device);
		}

		public void Remove(string id)
		{
			// If several entries share the address, the loop keeps the last match, so only that
			// one entry is removed.
			DeviceInfo matchingDevice = null;
			foreach (DeviceInfo device in List)
			{
				if (device.BluetoothAddress == id)
				{
					matchingDevice = device;
				}
			}
			if (matchingDevice != null)
			{
				Remove(matchingDevice);
			}
		}

		/// <summary>
		/// The update is applied to every entry with the same address, not just the first.
		/// </summary>
		public void Modify(DeviceInfo updatedDevice)
		{
			foreach (var o in this)
			{
				var device = (DeviceInfo)o;
				UpdateMatchingDevice(device, updatedDevice);
			}
		}

		public void Merge(DeviceList updatedList, string[] allowedDeviceNames)
		{
			bool alreadyInList = false;
			bool isValidDevice = false;

			//update existing devices with updated info
			foreach (DeviceInfo originalDevice in this)
			{
				foreach (DeviceInfo updatedDevice in updatedList)
				{
					UpdateMatchingDevice(originalDevice, updatedDevice);
				}
			}

			//if device does not exist in list, add it, but only if it is valid
			foreach (DeviceInfo updatedDevice in updatedList)
			{
				alreadyInList = false;
				isValidDevice = false;
				//filter out specialized devices using name prefix
				for (int i = 0; i < allowedDeviceNames.Length; i++)
				{
					if (updatedDevice.Name.StartsWith(allowedDeviceNames[i]))
					{
						isValidDevice = true;
					}
				}
				if (isValidDevice)
				{
					foreach (var o in this)
					{
						var device = (DeviceInfo)o;
						if ((device.BluetoothAddress == updatedDevice.BluetoothAddress))
						{
							alreadyInList = true;
						}
					}

					if (!alreadyInList)
					{
						//device new, so prepare and add it
						Add(updatedDevice);
					}
				}
			}
		}

		private static void UpdateMatchingDevice(DeviceInfo originalDevice, DeviceInfo updatedDevice)
		{
			// Only entries with equal BluetoothAddress are changed, and Name is never copied
			// across.
			if (originalDevice.BluetoothAddress == updatedDevice.BluetoothAddress)
			{
				if (originalDevice.ComPort != updatedDevice.ComPort) originalDevice.ComPort = updatedDevice.ComPort;
				if (originalDevice.BluetoothFriendlyName != updatedDevice.BluetoothFriendlyName) originalDevice.BluetoothFriendlyName = updatedDevice.BluetoothFriendlyName;
				if (originalDevice.SerialNumber != updatedDevice.SerialNumber) originalDevice.SerialNumber = updatedDevice.SerialNumber;
			}
		}

		public DeviceInfo this[int index]
		{
			get { return (DeviceInfo)List[index]; }
			set { List[index] = value; }
		}
	}

	public class FftRateMs
	{
		private static int FullSpeed = 67;
		private static int HalfSpeed = 133;
		private static int QuarterSpeed = 270;

		public static int RateMs(FftRate fftRate)
		{
			switch (fftRate)
			{
				case FftRate.FullSpeed:
					return FullSpeed;
				case FftRate.HalfSpeed:
					return HalfSpeed;
				case FftRate.QuarterSpeed:
					return QuarterSpeed;
			}

			return -1;
		}
	}
}
