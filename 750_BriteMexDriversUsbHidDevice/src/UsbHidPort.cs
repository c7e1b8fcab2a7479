using System;
using System.Collections.Generic;
using System.Threading;
using BriteMex.Diagnostics;
using Hid;

namespace BriteMex.Drivers.PortTypes
{
	/// <summary>
	/// Port to one USB HID device: opens the first attached device with the options' vendor and
	/// product id, exchanges reports of 64 bytes (report id first) and, when the options ask for
	/// it, reads input reports on a background thread and raises ReportReceived for each.
	/// </summary>
	[CLSCompliant(false)]
	public class UsbHidPort : IPort<UsbHidPortOptions>
	{
		public const int ReportLength = 64;

		readonly UsbHidPortOptions options;
		readonly object sync = new object();
		HidDeviceHandle handle;
		Thread readerThread;

		public UsbHidPort(UsbHidPortOptions options)
		{
			this.options = options;
		}

		/// <summary>
		/// Raised on connect, on disconnect and when the device goes away (from the reader thread).
		/// </summary>
		public event Action<bool> ConnectedChanged;

		/// <summary>
		/// An input report as read from the device, byte 0 being the report id.
		/// </summary>
		public event Action<byte[]> ReportReceived;

		/// <summary>
		/// True when the last disconnect came from the device going away rather than from Disconnect.
		/// </summary>
		public bool LostByDevice { get; private set; }

		public UsbHidPortOptions Options
		{
			get { return options; }
		}

		public bool Connected
		{
			get { return handle != null; }
		}

		public void Connect()
		{
			lock (sync)
			{
				if (handle != null)
					return;
				IList<string> paths = HidDevices.Find(options.VendorId, options.ProductId);
				if (paths.Count == 0)
				{
					OdsTrace.Instance.WriteVerbose("UsbHidPort.Connect: no device " + options);
					return;
				}
				try
				{
					handle = HidDevices.Open(paths[0]);
				}
				catch (Exception ex)
				{
					OdsTrace.Instance.WriteError("UsbHidPort.Connect: " + paths[0] + " could not be opened: " + ex.Message);
					return;
				}
				LostByDevice = false;
				if (options.ReadInputReports)
				{
					readerThread = new Thread(ReadInputReports) { IsBackground = true, Name = "UsbHidPort " + options.DeviceName };
					readerThread.Start(handle);
				}
			}
			RaiseConnectedChanged(true);
		}

		public void Connect(object portOptions)
		{
			Connect();
		}

		public void Disconnect()
		{
			if (Close())
				RaiseConnectedChanged(false);
		}

		bool Close()
		{
			HidDeviceHandle h;
			lock (sync)
			{
				h = handle;
				handle = null;
				readerThread = null;
			}
			if (h == null)
				return false;
			h.Dispose();
			return true;
		}

		void ReadInputReports(object state)
		{
			HidDeviceHandle h = (HidDeviceHandle)state;
			byte[] buffer = new byte[ReportLength];
			while (true)
			{
				int n = h.ReadReport(buffer);
				if (handle != h)
					return;	// closed by Disconnect
				if (n <= 0)
				{
					LostByDevice = true;
					if (Close())
						RaiseConnectedChanged(false);
					return;
				}
				byte[] report = new byte[ReportLength];
				Array.Copy(buffer, report, Math.Min(n, ReportLength));
				Action<byte[]> received = ReportReceived;
				if (received != null)
					received(report);
			}
		}

		/// <summary>
		/// Reads the report with this id on request; the data is returned without the report id.
		/// </summary>
		public bool GetHidReport(int reportId, out byte[] report)
		{
			report = null;
			HidDeviceHandle h = handle;
			if (h == null)
				return false;
			byte[] buffer = new byte[ReportLength];
			buffer[0] = (byte)reportId;
			if (!h.GetInputReport(buffer))
			{
				buffer = new byte[ReportLength];
				buffer[0] = (byte)reportId;
				if (!h.GetFeature(buffer))
					return false;
			}
			report = new byte[ReportLength - 1];
			Array.Copy(buffer, 1, report, 0, report.Length);
			return true;
		}

		/// <summary>
		/// Sends data as the report with this id, padded with zeros to the report length.
		/// </summary>
		public bool SetHidReport(int reportId, byte[] data)
		{
			HidDeviceHandle h = handle;
			if (h == null)
				return false;
			if (data.Length > ReportLength - 1)
				throw new ArgumentException("UsbHidPort.SetHidReport: report too long: " + data.Length);
			byte[] report = new byte[ReportLength];
			report[0] = (byte)reportId;
			Array.Copy(data, 0, report, 1, data.Length);
			return h.WriteReport(report);
		}

		void RaiseConnectedChanged(bool isConnected)
		{
			Action<bool> changed = ConnectedChanged;
			if (changed != null)
				changed(isConnected);
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
