/*
 * Formats a command word and its arguments into one firmware command line, then splits a reply
 * into ReplyArgs with FwStringParser.GetReplyArgs using ReplyPrefix. InterpretReply throws when
 * fewer than the required number of arguments come back, and only otherwise calls the
 * InterpretArgs hook that subclasses override.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace BriteMex.Drivers.OtoAir2
{
	public class ArgsReplyCommand : ICommand
	{
		private readonly int _nofParams;

		#region ICommand Members

		public string ReplyPrefix { get; private set; }

		#endregion

		public ArgsReplyCommand(string command, string replyPrefix, int nofParams, int _timeToWaitForReply = 2000)
			: this(new List<string>() { command }, replyPrefix, nofParams, _timeToWaitForReply)
		{
		}

		public ArgsReplyCommand(string command, string arg1, string replyPrefix, int nofParams, int _timeToWaitForReply = 2000)
			: this(new List<string>() { command, arg1 }, replyPrefix, nofParams, _timeToWaitForReply)
		{
		}

		public ArgsReplyCommand(IList<string> cmdargs, string replyPrefix, int nofParams, int _timeToWaitForReply = 2000)
		{
			StringBuilder sb = new StringBuilder();
			// Joins the elements with single spaces and ends the line with ";\r", so {"CONNECT",
			// "A1", "5"} gives "CONNECT A1 5;\r". The list needs at least one element, because the
			// last one is always read.
			for (int i = 0; i < cmdargs.Count - 1; i++)
			{
				sb.Append(cmdargs[i]);
				sb.Append(' ');
			}
			sb.Append(cmdargs[cmdargs.Count - 1]);
			sb.Append(';');
			sb.Append('\r');

			FwCommand = sb.ToString();

			ReplyPrefix = replyPrefix;
			_nofParams = nofParams;
			TimeToWaitForReply = _timeToWaitForReply;
		}

		#region ICommand Members

		public string FwCommand { get; private set; }

		public int Error { get; set; }

		public void InterpretReply(string reply)
		{
			Reply = reply;
			ReplyArgs = FwStringParser.GetReplyArgs(reply, this.ReplyPrefix);

			if (ReplyArgs.Length < _nofParams)
			{
				throw new Exception("Reply has to few parameters: " + reply);
			}
			InterpretArgs();
		}

		public virtual void InterpretArgs()
		{
		}

		public string[] ReplyArgs { get; private set; }

		public string Reply { get; private set; }

		#endregion

		#region ICommand Members


		public int TimeToWaitForReply { get; private set; }

		#endregion
	}
}
