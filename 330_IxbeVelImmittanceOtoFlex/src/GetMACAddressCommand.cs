/*
 * Requests the MAC address with command id 9 in a "COM" command packet, checks the id echoed at
 * offset 10 and takes the remaining reply bytes as text.
 */
using System;

namespace IxbeVel.Immittance.OtoFlex
{
	public class GetMACAddressCommand : OtoFlexCommand
	{
		public GetMACAddressCommand(){ }

		public override byte[] GetCommand()
		{
			AddInt24ToPayload(9);
			
			return BuildCommand("COM", PacketType.Cmd);
		}

		public override void ProcessReply(Byte[] reply)
		{
			base.ProcessReply(reply);
			int packetOffset = 10;
			if (OtoFlexPayloadHelper.GetInt24(reply, ref packetOffset) != 9)
			{
				throw new Exception("Command Id in reply is not correct");
			}
			MACAddress = OtoFlexPayloadHelper.GetStringRestOfBuffer(reply, ref packetOffset);
		}

		public string MACAddress { get; private set; }
	}
}
