using System;
using BriteMex.Drivers.PortTypes;

namespace BriteMex.Drivers
{
	/// <summary>
	/// Base of the devices that talk over USB HID reports. All instances with equal options share
	/// one UsbHidPort; the port's connection changes reach every instance through
	/// port_ConnectedChanged, and input reports reach the instance that holds the port through
	/// OnReportReceived.
	/// </summary>
	[CLSCompliant(false)]
	public abstract class UsbHidDevice : SharedDeviceBase<UsbHidPort, UsbHidPortOptions>
	{
		protected UsbHidDevice(UsbHidPortOptions portOptions, string debugName = "NA")
			: base(portOptions, true, debugName)
		{
			PortWithIgnoreAccess.ConnectedChanged += port_ConnectedChangedHandler;
			PortWithIgnoreAccess.ReportReceived += port_ReportReceived;
		}

		protected override UsbHidPort CreatePort(UsbHidPortOptions portOptions)
		{
			return new UsbHidPort(portOptions);
		}

		void port_ConnectedChangedHandler(bool isConnected)
		{
			if (!disposed)
				port_ConnectedChanged(isConnected);
		}

		void port_ReportReceived(byte[] report)
		{
			if (!disposed && PortAccess)
				OnReportReceived(report);
		}

		/// <summary>
		/// Connect and Disconnect raise ConnectedChanged themselves once the port has changed; here
		/// only a device that went away on its own is reported.
		/// </summary>
		protected virtual void port_ConnectedChanged(bool isConnected)
		{
			if (!isConnected && PortWithIgnoreAccess.LostByDevice)
				sendConnectedChanged(DeviceConnectionState.Disconnected);
		}

		/// <summary>
		/// An input report from the device, byte 0 being the report id.
		/// </summary>
		protected virtual void OnReportReceived(byte[] report)
		{
		}

		protected bool GetReport(int reportId, out byte[] report)
		{
			return Port.GetHidReport(reportId, out report);
		}

		protected bool SetReport(int reportId, byte[] data)
		{
			return Port.SetHidReport(reportId, data);
		}

		public override void Dispose()
		{
			if (!disposed)
			{
				PortWithIgnoreAccess.ConnectedChanged -= port_ConnectedChangedHandler;
				PortWithIgnoreAccess.ReportReceived -= port_ReportReceived;
			}
			base.Dispose();
		}
	}
}
