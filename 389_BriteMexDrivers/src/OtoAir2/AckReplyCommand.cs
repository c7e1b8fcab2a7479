/*
 * Passes the fixed text "ACK" to SimpleReplyCommand along with the command text; both constructors
 * default the wait to 2000 ms.
 */
namespace BriteMex.Drivers.OtoAir2
{
	public class AckReplyCommand : SimpleReplyCommand
	{
		public AckReplyCommand(string command, string subReplyPrefix, int timeToWaitForReply = 2000) : base(command, "ACK", subReplyPrefix, timeToWaitForReply) { }
		public AckReplyCommand(params string[] args) : base(args, "ACK", "", 2000) { }
	}
}
