/*
 * Holds a firmware command string exactly as given, with no prefix to match because ReplyPrefix is
 * always empty, and stores whatever reply arrives, unparsed, in Reply.
 */
namespace BriteMex.Drivers.OtoAir2
{
	public class AnyTextCommand : ICommand
	{
		public AnyTextCommand(string fwCommand, int timeToWaitForReply = 2000)
		{
			TimeToWaitForReply = timeToWaitForReply;
			FwCommand = fwCommand;
		}

		#region ICommand Members

		public string Reply { get; private set; }

		public string FwCommand { get; private set; }

		public string ReplyPrefix { get { return ""; } }

		public void InterpretReply(string fwReply)
		{
			Reply = fwReply;
		}

		public int Error { get; set; }

		#endregion

		#region ICommand Members


		public int TimeToWaitForReply { get; private set; }

		#endregion
	}
}
