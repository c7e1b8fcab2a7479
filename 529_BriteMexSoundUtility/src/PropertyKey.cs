using System;
using System.Runtime.InteropServices;

namespace BriteMex.SoundUtility
{
	/// <summary>
	/// Sequential layout matches the native PROPERTYKEY shape, a GUID followed by a 32-bit property
	/// id, so the struct can be passed to property store calls.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PropertyKey
	{
		public Guid fmtid;
		public int pid;

		internal PropertyKey(Guid fmtid, int pid)
		{
			this.fmtid = fmtid;
			this.pid = pid;
		}

		/// <summary>
		/// Never called; it assigns both fields so the compiler does not report them as never
		/// assigned.
		/// </summary>
		void FixCS0649()
		{
			this.fmtid = Guid.Empty;
			this.pid = 0;
		}


		#region Pre Vista
		/// <summary>
		/// These keys share one format id and differ only in the property id, so the pid alone
		/// picks the property.
		/// </summary>
		internal static PropertyKey PKEY_Device_DeviceDesc = new PropertyKey(new Guid(0xa45c254e, 0xdf1c, 0x4efd, 0x80, 0x20, 0x67, 0xd1, 0x46, 0xa8, 0x50, 0xe0), 2);
		internal static PropertyKey PKEY_Device_FriendlyName = new PropertyKey(new Guid(0xa45c254e, 0xdf1c, 0x4efd, 0x80, 0x20, 0x67, 0xd1, 0x46, 0xa8, 0x50, 0xe0), 14);
		internal static PropertyKey PKEY_DeviceInterface_FriendlyName = new PropertyKey(new Guid(0x026e516e, 0xb814, 0x414b, 0x83, 0xcd, 0x85, 0x6d, 0x6f, 0xef, 0x48, 0x22), 2);
		#endregion



		#region Vista (and newer)
		#region Family PKEY_AudioEndpoint_
		internal static PropertyKey PKEY_AudioEndpoint_GUID = new PropertyKey(new Guid(0x1da5d803, 0xd492, 0x4edd, 0x8c, 0x23, 0xe0, 0xc0, 0xff, 0xee, 0x7f, 0x0e), 4);
		internal static PropertyKey PKEY_AudioEndpoint_PhysicalSpeakers = new PropertyKey(new Guid(0x1da5d803, 0xd492, 0x4edd, 0x8c, 0x23, 0xe0, 0xc0, 0xff, 0xee, 0x7f, 0x0e), 3);
		#endregion
		// Channel count
		internal static PropertyKey PKEY_AudioEngine_DeviceFormat = new PropertyKey(new Guid(0xf19f064d, 0x82c, 0x4e27, 0xbc, 0x73, 0x68, 0x82, 0xa1, 0xbb, 0x8e, 0x4c), 0);


		/// <summary>
		/// Described only by the comments below; the layout of the returned string can change
		/// between Windows releases.
		/// </summary>
		internal static PropertyKey PKEY_Undocumented_DeviceName = new PropertyKey(new Guid(0xb3f8fa53, 0x0004, 0x438e, 0x90, 0x03, 0x51, 0xa4, 0x6e, 0x13, 0x9b, 0xfc), 006);
		//Renderers	{1} {Device Name} {Controller Name} {Direction} {Logical Device Index}
		//Capture endpoints	{0} {Device Name} {Driver Name} {Direction} {Logical Device Index}
		//Render endpoints	{0} {Device Name} {Driver Name} {Direction} {Logical Device Index}

		internal static PropertyKey PKEY_Undocumented_DeviceID_String = new PropertyKey(new Guid(0xb3f8fa53, 0x0004, 0x438e, 0x90, 0x03, 0x51, 0xa4, 0x6e, 0x13, 0x9b, 0xfc), 002);
		///@returns {BSTR} A string that uniquely identifies the device or sound endpoint. For information about endpoint IDs, see IMMDevice::GetId.
		/// Render:  e.g.   {0.0.0.00000000}.{dc086337-d7b1-4266-a8f3-87c3372c23fc}
		/// Capture: e.g.   {0.0.1.00000000}.{58ace274-a7e2-49ea-8a9d-f8077a1f1575}

		#endregion
	}
}
