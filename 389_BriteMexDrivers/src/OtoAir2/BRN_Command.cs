using System.Collections.Generic;

namespace BriteMex.Drivers.OtoAir2
{
	/// <summary>
	/// Nothing special to do with our interpretation of reply.
	/// A timeout is enough.
	/// </summary>
	public class BRN_Command : SimpleReplyCommand
	{
		public BRN_Command() : base(new List<string>() { "BRN" }, "BRN", "", 2000)
		{
		}
		public BRN_Command(int timeout) : base(new List<string>() { "BRN" }, "BRN", "", timeout)
		{
		}
	}
}
