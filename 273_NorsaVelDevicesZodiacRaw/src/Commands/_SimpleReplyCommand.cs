/*
 * Defines the command contract and a base class that turns an argument list into firmware text and
 * reduces a reply to an answer. Each constructor builds FwCommand once from its list. A caller
 * then either passes the reply to InterpretReply, which hands it with ReplyPrefix to
 * FwStringParser.GetReplyLoad, stores the result in Answer and calls the virtual InterpretAnswer
 * hook, or passes error text to SetError, which stores it in Answer without calling the hook.
 */
using System.Collections.Generic;
using System.Text;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public interface ICommand
    {
        string FwCommand { get; }
        string ReplyPrefix { get; }
        void InterpretReply(string fwReply);
        void SetError(string fwError);
        int TimeToWaitForReply { get; }
    }

    public class SimpleReplyCommand : ICommand
    {
        public string ReplyPrefix { get; private set; }

        public SimpleReplyCommand(string command, string replyPrefix, int timeToWaitForReply = 2000)
            : this(new List<string> { command }, replyPrefix, timeToWaitForReply)
        {
        }

        /// <summary>
        /// Three strings select this overload; two strings select the first one and take the second
        /// string as replyPrefix.
        /// </summary>
        public SimpleReplyCommand(string command, string arg1, string replyPrefix, int timeToWaitForReply = 2000)
            : this(new List<string> { command, arg1 }, replyPrefix, timeToWaitForReply)
        {
        }

        public SimpleReplyCommand(IList<string> cmdargs, string replyPrefix, int timeToWaitForReply = 2000)
        {
            BuildFwCommand(cmdargs);
            ReplyPrefix = replyPrefix;
            TimeToWaitForReply = timeToWaitForReply;
        }

        protected void BuildFwCommand(System.Collections.Generic.IList<string> cmdargs)
        {
            // A null or empty list returns early and leaves FwCommand null.
            if (null == cmdargs || 0 == cmdargs.Count)
            {
                return;
            }

            var fw = new StringBuilder();
            // Joins the entries with single spaces and ends them with a semicolon, so the list
            // GPIO, A, 3, 1 yields "GPIO A 3 1;".
            for (var i = 0; i < cmdargs.Count - 1; i++)
            {
                fw.Append(cmdargs[i]);
                fw.Append(' ');
            }
            fw.Append(cmdargs[cmdargs.Count - 1]);
            fw.Append(';');

            FwCommand = fw.ToString();
        }

        public string FwCommand { get; private set; }

        public void InterpretReply(string reply)
        {
            Answer = FwStringParser.GetReplyLoad(reply, ReplyPrefix);
            InterpretAnswer();
        }

        public void SetError(string fwError)
        {
            Answer = fwError;
        }

        public virtual void InterpretAnswer()
        {
        }

        public string Answer { get; private set; }

        public int TimeToWaitForReply { get; set; }
    }
}
