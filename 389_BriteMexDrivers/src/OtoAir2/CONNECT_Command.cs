/*
 * Sends CONNECT with an address and a pin and allows 20000 ms for a reply. ConnectionState stays
 * -1 until InterpretAnswer parses the reply argument as an integer.
 */
using System.Collections.Generic;

namespace BriteMex.Drivers.OtoAir2
{
	public class CONNECT_Command : SimpleReplyCommand
	{
		public CONNECT_Command(string address, int pin)
			: base(new List<string>() { "CONNECT", address, pin.ToString() }, "CONNECT", "", 20000)
		{
			ConnectionState = -1;
		}

		public override void InterpretAnswer()
		{
			ConnectionState = FwStringParser.ToInt(ReplyArg);
		}

		public int ConnectionState { get; private set; }
	}
}
