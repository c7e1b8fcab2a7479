using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
    /// Event arguments for packet event.
	/// </summary>
	public class DevicePacketEventArgs : EventArgs
	{
		/// <summary>
		/// Carries the packet by reference, so handlers see any change another handler makes to it.
		/// </summary>
		private DevicePacket packet;

        /// <summary>
        /// Constructor for DevicePacketEventArgs.
        /// </summary>
		public DevicePacketEventArgs(DevicePacket Packet)
		{
			packet = Packet;
        }

        /// <summary>
        /// Received packet.
        /// </summary>
		public DevicePacket Packet
		{
			get
			{
				return packet;
			}
		}
	}
}
