/*
 * Sends command id 7 in a "COM" command packet, then checks the id echoed at reply offset 10 and
 * takes every byte after it as the name.
 */
using System;

namespace IxbeVel.Immittance.OtoFlex
{
	public class GetBluetoothFriendlyNameCommand : OtoFlexCommand
	{
		public GetBluetoothFriendlyNameCommand(){ }

		public override byte[] GetCommand()
		{
			AddInt24ToPayload(7);
			
			return BuildCommand("COM", PacketType.Cmd);;
		}

		public override void ProcessReply(Byte[] reply)
		{
			base.ProcessReply(reply);
			int packetOffset = 10; 
			if (OtoFlexPayloadHelper.GetInt24(reply, ref packetOffset) != 7)
			{
				throw new Exception("Command Id in reply is not correct");	
			}
            Name = OtoFlexPayloadHelper.GetStringRestOfBuffer(reply, ref packetOffset);
		}

		public string Name { get; private set; }
	}
}
