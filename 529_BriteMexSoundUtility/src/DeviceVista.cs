/*
 * Lists active audio endpoints through the MMDevice enumerator and wraps each one in a DSDevice,
 * built from its description, its name and the endpoint object. Render devices also get a speaker
 * channel mask read from the endpoint's device-format property. When that property can't be read,
 * or matches neither expected structure, the mask falls back to every listed speaker position. The
 * default-device lookup rejects OS major versions below 6 and turns any enumeration failure into
 * null.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections.Generic;

using BriteMex.Diagnostics;

using MSVidCtlLib;

namespace BriteMex.SoundUtility
{
	public static class DeviceVista
	{
		#region Internals
		/// <summary>
		/// A new enumerator is created on each call, and the list comes back empty when no render
		/// endpoint is active.
		/// </summary>
		internal static List<DSDevice> GetRenderDevices()
		{
			List<DSDevice> devices = new List<DSDevice>();

			MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
			foreach (MMDevice device in enumerator.EnumerateAudioEndPoints(DataFlow.eRender, EDeviceState.DEVICE_STATE_ACTIVE))
			{
				DSDevice dev = new DSDevice(device.DeviceDescription, device.DeviceName, device);
				// Only render devices get a channel mask; the capture path below never sets
				// AvailableSpeakerChannels.
				dev.AvailableSpeakerChannels = GetSpeakerChannels(device);
				devices.Add(dev);

				// The level check skips building the trace strings unless verbose tracing is on.
				if (OdsTrace.Instance.Level == TraceLevel.Verbose)
				{
					OdsTrace.Instance.WriteVerbose("Sound device detected");
					OdsTrace.Instance.WriteVerbose("    DsDevice.FriendlyName = " + dev.FriendlyName);
					OdsTrace.Instance.WriteVerbose("    MMDevice.FriendlyName = " + dev.MmDevice.FriendlyName);
					// The x4 format writes VID and PID as four-digit lowercase hex, so 0x1A2B
					// prints as 1a2b.
					OdsTrace.Instance.WriteVerbose(String.Format("    MMDevice.USB_ID (VID,PID) = ({0:x4},{1:x4})", dev.MmDevice.USB_ID.VID, dev.MmDevice.USB_ID.PID));
				}
			}
			return devices;
		}

		internal static List<DSDevice> GetCaptureDevices()
		{
			List<DSDevice> devices = new List<DSDevice>();

			MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
			foreach (MMDevice device in enumerator.EnumerateAudioEndPoints(DataFlow.eCapture, EDeviceState.DEVICE_STATE_ACTIVE))
			{
				DSDevice dev = new DSDevice(device.DeviceDescription, device.DeviceName, device);
				devices.Add(dev);
			}
			return devices;
		}


		public static DSDevice GetDefaultRenderDevice()
		{
			return GetDefaultDevice(DataFlow.eRender);
		}
		public static DSDevice GetDefaultCaptureDevice()
		{
			return GetDefaultDevice(DataFlow.eCapture);
		}
		internal static DSDevice GetDefaultDevice(DataFlow direction)
		{
			// Older systems get an exception rather than null, because this check sits outside the
			// try.
			if (Environment.OSVersion.Version.Major < 6)
			{
				throw new Exception("Method not allowed on XP/2000");
			}

			try
			{
				MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
				// The endpoint is the one for the console role; a null result and any thrown
				// exception both lead to a null return.
				MMDevice device = enumerator.GetDefaultAudioEndpoint(direction, ERole.eConsole);

				if (device != null)
				{
					return new DSDevice(device.DeviceDescription, device.DeviceName, device);
				}
				return null;
			}
			catch
			{
				return null;
			}
		}


		internal static void BindToObject(MMDevice mmDevice, out IBaseFilter baseFilter)
		{
			// Hands the caller's out parameter straight to the endpoint's Activate.
			mmDevice.Activate(out baseFilter);
		}

		/// <summary>
		/// Returns the speaker configuration of the device.
		/// </summary>
		static SpeakerChannels GetSpeakerChannels(MMDevice device)
		{
			try
			{
				try
				{
					PropVariant result = device.Properties.GetValue(PropertyKey.PKEY_AudioEngine_DeviceFormat);
					// Only blob values are parsed; any other variant type falls through to the
					// warning and the full mask.
					if ((VarEnum)result.vt == VarEnum.VT_BLOB)
					{
						// WaveFormatExtensible has the extra info included, otherwise we could use WaveFormat.MarshalFromPtr()
						// even real WaveFormatEx could be used (though only with PCM and ALAW/ULAW format tags)
						WaveFormatEx waveFormat = InterpreteBlobAsWaveFormatEx(result.RawBlob);
						// Each interpreter returns null unless the blob length equals its struct
						// size exactly, and the extensible form is checked first, so its channel
						// mask wins.
						WaveFormatExtensible wfExtensible = InterpreteBlobAsWaveFormatExtensible(result.RawBlob);

						if (wfExtensible != null)
						{
							return (SpeakerChannels)wfExtensible.dwChannelMask;
						}
						if (waveFormat != null)
						{
							// array [MSB .. LSB] will be average answer, let by only last bits set
							return (SpeakerChannels)((1 << (waveFormat.nChannels)) - 1);
						}
					}
				}
				catch
				{
					// After logging, control continues to the warning below and then to the
					// full-mask fallback.
					OdsTrace.Instance.WriteError(String.Format("Error reading speaker device properties. device.FriendlyName={0}, device.DeviceDescription={1}", device.FriendlyName, device.DeviceDescription));
				}
				OdsTrace.Instance.WriteWarning("No Waveformat available from the soundcard: " + device.FriendlyName);
			}
			catch
			{
				// This is still Vista... ehh, should never happen.
				OdsTrace.Instance.WriteError("Error reading speaker device properties. No more information could be retrieved");
			}
			// Assume all speaker channels, this will at least allow the test tone to
			// be played on all channels selected
			return (SpeakerChannels.SPEAKER_FRONT_LEFT | SpeakerChannels.SPEAKER_FRONT_RIGHT
				| SpeakerChannels.SPEAKER_FRONT_CENTER | SpeakerChannels.SPEAKER_LOW_FREQUENCY
				| SpeakerChannels.SPEAKER_BACK_LEFT | SpeakerChannels.SPEAKER_BACK_RIGHT
				| SpeakerChannels.SPEAKER_FRONT_LEFT_OF_CENTER | SpeakerChannels.SPEAKER_FRONT_RIGHT_OF_CENTER
				| SpeakerChannels.SPEAKER_BACK_CENTER
				| SpeakerChannels.SPEAKER_SIDE_LEFT | SpeakerChannels.SPEAKER_SIDE_RIGHT
				| SpeakerChannels.SPEAKER_TOP_CENTER
				| SpeakerChannels.SPEAKER_TOP_FRONT_LEFT | SpeakerChannels.SPEAKER_TOP_FRONT_CENTER | SpeakerChannels.SPEAKER_TOP_FRONT_RIGHT
				| SpeakerChannels.SPEAKER_TOP_BACK_LEFT | SpeakerChannels.SPEAKER_TOP_BACK_CENTER | SpeakerChannels.SPEAKER_TOP_BACK_RIGHT);
		}

		static WaveFormatEx InterpreteBlobAsWaveFormatEx(Blob blob)
		{
			// A blob one byte longer or shorter than the struct yields null rather than a partial
			// read.
			if (blob.Length != Marshal.SizeOf(typeof(WaveFormatEx)))
			{
				return null;
			}
			return (WaveFormatEx)Marshal.PtrToStructure(blob.Data, typeof(WaveFormatEx));
		}
		static WaveFormatExtensible InterpreteBlobAsWaveFormatExtensible(Blob blob)
		{
			if (blob.Length != Marshal.SizeOf(typeof(WaveFormatExtensible)))
			{
				return null;
			}
			return (WaveFormatExtensible)Marshal.PtrToStructure(blob.Data, typeof(WaveFormatExtensible));
		}
		#endregion Internals

	}

}
