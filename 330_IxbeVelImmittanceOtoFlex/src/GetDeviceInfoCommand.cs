/*
 * Requests device identity and version data with command id 1 in a "KRN" command packet.
 * ProcessReply lets the base class handle the reply first and checks that the id echoed at byte
 * offset 10 is 1. It then reads eight fixed-width text fields in order, each call advancing the
 * same offset.
 */
using System;

namespace IxbeVel.Immittance.OtoFlex
{
	public class GetDeviceInfoCommand : OtoFlexCommand
	{
		public GetDeviceInfoCommand(){ }

		public override byte[] GetCommand()
		{
			AddInt24ToPayload(1);
			
			return BuildCommand("KRN", PacketType.Cmd);;
		}

		public override void ProcessReply(Byte[] reply)
		{
			base.ProcessReply(reply);
			int packetOffset = 10;
			if (OtoFlexPayloadHelper.GetInt24(reply, ref packetOffset) != 1)
			{
				throw new Exception("Command Id in reply is not correct");
			}
			// Widths 18, 12, 12, 21 and four of 12 total 111 bytes, so the reply needs at least 10
			// + 3 + 111 = 124 bytes; one wrong width shifts every later field.
			Name = OtoFlexPayloadHelper.GetFixedString(reply, 18, ref packetOffset); 
			SerialNumber = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
			KernelVersion = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
			BuildDate = OtoFlexPayloadHelper.GetFixedString(reply, 21, ref packetOffset);
			InterfaceVersion = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
			HardwareVersion = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
			CPLDVersion = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
			BootloaderVersion = OtoFlexPayloadHelper.GetFixedString(reply, 12, ref packetOffset);
		}

		public string Name { get; private set; }

		public string SerialNumber { get; private set; }

		public string KernelVersion { get; private set; }

		public string BuildDate { get; private set; }

		public string InterfaceVersion { get; private set; }

		public string HardwareVersion { get; private set; }

		public string CPLDVersion { get; private set; }

		public string BootloaderVersion { get; private set; }
	}
}
