using System.Collections.Generic;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    /// <summary>
    /// A command whose reply is "PREFIX arg1 arg2 ...;". Args holds the reply split into words,
    /// Args[0] being the prefix, so the n-th argument is Args[n].
    /// </summary>
    public class ArgsReplyCommand : SimpleReplyCommand
    {
        private readonly int _nofArgs;

        public ArgsReplyCommand(string command, string replyPrefix, int nofArgs, int timeToWaitForReply = 2000)
            : this(new List<string> { command }, replyPrefix, nofArgs, timeToWaitForReply)
        {
        }

        public ArgsReplyCommand(IList<string> cmdargs, string replyPrefix, int nofArgs, int timeToWaitForReply = 2000)
            : base(cmdargs, replyPrefix, timeToWaitForReply)
        {
            _nofArgs = nofArgs;
        }

        public string[] Args { get; private set; }

        public string Reply { get; private set; }

        /// <summary>
        /// A reply with fewer than nofArgs arguments throws before InterpretArgs runs.
        /// </summary>
        public override void InterpretAnswer()
        {
            Reply = Answer;
            Args = FwStringParser.SplitQuoted(ReplyPrefix + " " + Answer, true);
            if (Args.Length - 1 < _nofArgs)
            {
                throw new System.Exception("Reply has too few arguments: " + Answer);
            }
            InterpretArgs();
        }

        public virtual void InterpretArgs()
        {
        }
    }

    /// <summary>
    /// A command that the device answers with "ACK;".
    /// </summary>
    public class AckReplyCommand : SimpleReplyCommand
    {
        /// <summary>
        /// For commands that build their text themselves with BuildFwCommand.
        /// </summary>
        public AckReplyCommand() : base((IList<string>)null, "ACK")
        {
        }

        public AckReplyCommand(params string[] cmdargs) : base(cmdargs, "ACK")
        {
        }

        /// <summary>
        /// A whole command text, e.g. "CLEARERR" or "MICPRESSTREAM 0 1 2 0 127 127 1024 0".
        /// </summary>
        public AckReplyCommand(string text, int timeToWaitForReply) : base(new List<string> { text }, "ACK", timeToWaitForReply)
        {
        }
    }

    /// <summary>
    /// Sends the text as it is and takes whatever record comes next as the reply.
    /// </summary>
    public class AnyTextCommand : ICommand
    {
        public AnyTextCommand(string fwCommand, int timeToWaitForReply = 2000)
        {
            FwCommand = fwCommand;
            TimeToWaitForReply = timeToWaitForReply;
        }

        public string FwCommand { get; private set; }
        public string ReplyPrefix { get { return ""; } }
        public int TimeToWaitForReply { get; private set; }
        public string Reply { get; private set; }

        public void InterpretReply(string fwReply)
        {
            Reply = fwReply;
        }

        public void SetError(string fwError)
        {
            Reply = fwError;
        }
    }
}
