using System;
using System.Collections;

namespace BriteMex.Plugin.Immittance.Data.DeviceTypes
{
	/// <summary>
	/// Information about a device.
	/// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Plain mutable fields with a public parameterless constructor, so XmlSerializer can build
        /// and fill an instance from XML.
        /// </summary>
        string comPort;
        string name;
        string serialNumber;
        string kernelVersion;
        /// <summary>
        /// Left as DateTime.MinValue when the parameterless constructor is used and nothing sets
        /// it.
        /// </summary>
        DateTime kernelLinkDate;
        /// <summary>
        /// Integer versions default to 0 when not set, so 0 cannot be told apart from a missing
        /// value.
        /// </summary>
        int bootLoaderVersion;
        int hardwareVersion;
        string bluetoothVersion;
        string bluetoothFriendlyName;
        string bluetoothAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfo"/> class with the specified parameters.
        /// </summary>
        /// <param name="comPort">Name of the serial port, e.g. &quot;COM4&quot;</param>
        /// <param name="name">Product name</param>
        /// <param name="serialNumber">Serial number</param>
        /// <param name="kernelVersion">String representation of kernel version</param>
        /// <param name="kernelLinkDate">Date of kernel linking</param>
        /// <param name="bootLoaderVersion">Version of bootstrap loader</param>
        /// <param name="hardwareVersion">Version of circuit board</param>
        /// <param name="bluetoothVersion">String representation of Bluetooth firmware version</param>
        /// <param name="bluetoothFriendlyName">Bluetooth friendly name</param>
        /// <param name="bluetoothAddress">Bluetooth device address</param>
        public DeviceInfo(string comPort, string name, string serialNumber, 
            string kernelVersion, DateTime kernelLinkDate, int bootLoaderVersion,
            int hardwareVersion, 
            string bluetoothVersion, string bluetoothFriendlyName, string bluetoothAddress) 
        { 
            // Stores every argument as given; nothing is validated, so null strings and any
            // integer are accepted.
            this.comPort = comPort;
            this.name = name;
            this.serialNumber = serialNumber;
            this.kernelVersion = kernelVersion;
            this.kernelLinkDate = kernelLinkDate;
            this.bootLoaderVersion = bootLoaderVersion;
            this.hardwareVersion = hardwareVersion;
            this.bluetoothVersion = bluetoothVersion;
            this.bluetoothFriendlyName = bluetoothFriendlyName;
            this.bluetoothAddress = bluetoothAddress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfo"/> class.
        /// </summary>
        public DeviceInfo()
        {
        }

        /// <summary>
        /// Name of the com port, e.g. &quot;COM5&quot;
        /// </summary>
        public string ComPort
        {
            get { return comPort; }
            set { comPort = value; }
        }
        /// <summary>
        /// Name of the device
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Serial number of the device, which is unique for each device
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// Version of kernel
        /// </summary>
        public string KernelVersion
        {
            get { return kernelVersion; }
            set { kernelVersion = value; }
        }

        /// <summary>
        /// Date when kernel was linked
        /// </summary>
        public DateTime KernelLinkDate
        {
            get { return kernelLinkDate; }
            set { kernelLinkDate = value; }
        }

        /// <summary>
        /// Version of boot loader
        /// </summary>
        public int BootLoaderVersion
        {
            get { return bootLoaderVersion; }
            set { bootLoaderVersion = value; }
        }

        /// <summary>
        /// Version of hardware
        /// </summary>
        public int HardwareVersion
        {
            get { return hardwareVersion; }
            set { hardwareVersion = value; }
        }

        /// <summary>
        /// Bluetooth firmware version
        /// </summary>
        public string BluetoothVersion
        {
            get { return bluetoothVersion; }
            set { bluetoothVersion = value; }
        }

        /// <summary>
        /// Bluetooth friendly name
        /// </summary>
        public string BluetoothFriendlyName
        {
            get { return bluetoothFriendlyName; }
            set { bluetoothFriendlyName = value; }
        }

        /// <summary>
        /// Bluetooth device address
        /// </summary>
        public string BluetoothAddress
        {
            get { return bluetoothAddress; }
            set { bluetoothAddress = value; }
        }
    }

	/// <summary>
	/// Used for deserialization of device info from XML
	/// </summary>
	public class DeviceList : CollectionBase
	{
		/// <summary>
		/// Add a device to the collection
		/// </summary>
		/// <param name="device">instance of DeviceInfo</param>
		public void Add(DeviceInfo device)
		{
			// Duplicates are allowed: the same DeviceInfo, or two with equal serial numbers, can
			// be added more than once.
			List.Add(device);
		}

		/// <summary>
		/// Remove a device from the collection
		/// </summary>
		/// <param name="device">instance of DeviceInfo</param>
		public void Remove(DeviceInfo device)
		{
			// Removes only the first matching entry. DeviceInfo does not override Equals, so the
			// match is by reference and a separately built copy with the same values is not
			// removed.
			List.Remove(device);
		}

		/// <summary>
		/// Get a device from the collection
		/// </summary>
		/// <param name="index">collection index</param>
		/// <returns>device at specified index</returns>
		public DeviceInfo this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if something other than a DeviceInfo
				// reached the list through the untyped IList view of CollectionBase. An index out
				// of range throws ArgumentOutOfRangeException.
				return (DeviceInfo) List[index];
			}
			set
			{
				// The setter stores null or any DeviceInfo without checks; a stored null comes
				// back as null through the getter.
				List[index] = value;
			}
		}
	}

	/// <summary>
	/// The event signature for the event raised during a progress of device scan
	/// </summary>
	public delegate void DeviceScanProgressEventHandler(object sender, DeviceScanProgressEventArgs e);
	/// <summary>
	/// Event argument for the event raised during a progress of device scan
	/// </summary>
	public class DeviceScanProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Immutable after construction, so handlers cannot change the values seen by later
		/// handlers.
		/// </summary>
		private readonly string comPort;
		private readonly int portsTotal;
		private readonly int portsScanned;
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceScanProgressEventArgs"/> class.
        /// </summary>
        /// <param name="comPort">com port of the device found</param>
        /// <param name="portsScanned">number of ports scanned</param>
        /// <param name="portsTotal">total number of ports on this machine</param>
		public DeviceScanProgressEventArgs(string comPort, int portsScanned, int portsTotal) 
		{
			// Nothing checks that portsScanned stays within 0..portsTotal or that portsTotal is
			// non-zero, so a handler that divides by PortsTotal must guard against zero.
			this.comPort = comPort;
			this.portsScanned = portsScanned;
			this.portsTotal = portsTotal;
		}

        /// <summary>
        /// port name for the device found, e.g. &quot;COM4&quot;
        /// </summary>
		public string ComPort
		{
			get { return comPort; }
		}

        /// <summary>
        /// total number of com ports found
        /// </summary>
        public int PortsTotal
        {
            get { return portsTotal; }
        }

        /// <summary>
		/// number of com ports already scanned
		/// </summary>
		public int PortsScanned
        {
            get { return portsScanned; }
        }
    }

	/// <summary>
	/// The event signature for the event raised when a device is found
	/// </summary>
	public delegate void DeviceFoundEventHandler(object sender, DeviceInfoEventArgs e);
	/// <summary>
	/// Event argument for an event raised when a device is found
	/// </summary>
	public class DeviceInfoEventArgs : EventArgs
	{
		private readonly DeviceInfo deviceInfo;
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoEventArgs"/> class.
        /// </summary>
        /// <param name="deviceInfo">information about the device found</param>
		public DeviceInfoEventArgs(DeviceInfo deviceInfo) 
		{
			// A null deviceInfo is stored as is, so handlers get a null DeviceInfo rather than an
			// exception at construction.
			this.deviceInfo = deviceInfo;
		}

        /// <summary>
        /// information about the device found
        /// </summary>
        public DeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
        }
    }

	/// <summary>
	/// The event signature for the event raised during a progress of firmware upgrade
	/// </summary>
	public delegate void UpgradeFirmwareProgressEventHandler(object sender, UpgradeFirmwareProgressEventArgs e);
	/// <summary>
	/// Event argument for the event raised during a progress of firmware upgrade
	/// </summary>
	public class UpgradeFirmwareProgressEventArgs : EventArgs
	{
		private readonly int step;
		private readonly int totalSteps;
		private readonly string description;
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFirmwareProgressEventArgs"/> class.
        /// </summary>
        /// <param name="step">number of firmware upgrade steps completed</param>
        /// <param name="totalSteps">total number of firmware upgrade steps</param>
        /// <param name="description">description of current firmware upgrade step</param>
		public UpgradeFirmwareProgressEventArgs(int step, int totalSteps, string description) 
		{
			this.step = step;
			this.totalSteps = totalSteps;
			this.description = description;
		}

        /// <summary>
        /// number of firmware upgrade steps completed, corresponds to PortsScanned in DeviceScanProgressEventArgs
        /// </summary>
        public int Step
        {
            get { return step; }
        }

        /// <summary>
        /// total number of firmware upgrade steps
        /// </summary>
        public int TotalSteps
        {
            get { return totalSteps; }
        }

        /// <summary>
        /// description of current firmware upgrade step
        /// </summary>
        public string Description
        {
            get { return description; }
        }
    }

	/// <summary>
	/// The event signature for an event raised when new firmware version is available
	/// </summary>
	public delegate void NewFWAvailableEventHandler(object sender, NewFWAvailableEventArgs e);
	/// <summary>
	/// Event argument for an event raised when new firmware version is available
	/// </summary>
	public class NewFWAvailableEventArgs : EventArgs
	{
		private readonly string currentVersion;
		private readonly string requiredVersion;
		private readonly string versionOnDisk;
        /// <summary>
        /// Initializes a new instance of the <see cref="NewFWAvailableEventArgs"/> class.
        /// </summary>
        /// <param name="currentVersion">version of firmware currently running on the device</param>
        /// <param name="requiredVersion">version of firmware file</param>
        /// <param name="versionOnDisk">version of firmware file that is cached on disk</param>
		public NewFWAvailableEventArgs(string currentVersion, string requiredVersion, string versionOnDisk)
		{
			this.currentVersion = currentVersion;
			this.requiredVersion = requiredVersion;
			this.versionOnDisk = versionOnDisk;
		}

        /// <summary>
        /// version of firmware currently running on the device
        /// </summary>
        public string CurrentVersion
        {
            get { return currentVersion; }
        }

        /// <summary>
        /// version of firmware file
        /// </summary>
        public string RequiredVersion
        {
            get { return requiredVersion; }
        }

        /// <summary>
        /// version of firmware file that is cached on disk
        /// </summary>
        public string VersionOnDisk
        {
            get { return versionOnDisk; }
        }
    }
}
