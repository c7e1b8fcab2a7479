/*
 * Follows the same build-and-parse flow as ArgsReplyCommand, except that the command line ends
 * with a bare carriage return and no semicolon, and parsed arguments go into Args. InterpretReply
 * stores the raw reply, splits it by ReplyPrefix, throws when fewer than the required number of
 * arguments arrive, and then calls the InterpretArgs hook.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace BriteMex.Drivers.OtoAir2
{
	public class CommandModeCommand : ICommand
	{
		private readonly int _nofParams;

		#region ICommand Members
		public string ReplyPrefix { get; private set; }

		#endregion

		public CommandModeCommand(string command, string replyPrefix, int nofParams, int _timeToWaitForReply = 2000)
			: this(new List<string>() { command }, replyPrefix, nofParams, _timeToWaitForReply)
		{
		}

		public CommandModeCommand(string command, string arg1, string replyPrefix, int nofParams, int _timeToWaitForReply = 2000)
			: this(new List<string>() { command, arg1 }, replyPrefix, nofParams, _timeToWaitForReply)
		{
		}

		public CommandModeCommand(IList<string> cmdargs, string replyPrefix, int nofParams, int timeToWaitForReply = 2000)
		{
			BuildFwCommand(cmdargs);

			ReplyPrefix = replyPrefix;
			TimeToWaitForReply = timeToWaitForReply;
			_nofParams = nofParams;
		}

		/// <summary>
		/// This method is protected, so a subclass can rebuild FwCommand even though its setter is
		/// private. For example, {"AT", "I"} gives "AT I\r".
		/// </summary>
		protected void BuildFwCommand(IList<string> cmdargs)
		{
			// A null or empty list leaves FwCommand unchanged, which means it stays null when this
			// is reached from the constructor.
			if (cmdargs == null || cmdargs.Count == 0)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < cmdargs.Count - 1; i++)
			{
				sb.Append(cmdargs[i]);
				sb.Append(' ');
			}
			sb.Append(cmdargs[cmdargs.Count - 1]);
			sb.Append('\r');

			FwCommand = sb.ToString();
		}



		#region ICommand Members
		public string FwCommand { get; private set; }

		public int Error { get; set; }

		public void InterpretReply(string reply)
		{
			Reply = reply;
			Args = FwStringParser.GetReplyArgs(reply, this.ReplyPrefix);

			if (Args.Length < _nofParams)
			{
				throw new Exception("Reply has to few parameters: " + reply);
			}
			InterpretArgs();
		}
		public virtual void InterpretArgs()
		{
		}

		public string[] Args { get; private set; }

		public string Reply { get; private set; }

		#endregion

		#region ICommand Members


		public int TimeToWaitForReply { get; private set; }

		#endregion

		public string SubReplyPrefix { get; private set; }
	}
}
