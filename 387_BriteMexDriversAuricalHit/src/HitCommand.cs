using System;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// One command of the HIT box text protocol: the command text it sends and the reading of the
    /// replies. Replies a command does not read itself end here: "ACKR" (accepted, more replies
    /// follow), "ACKF" or "ACK" (finished) and "FAIL" (failed, with the device's reason).
    /// </summary>
    internal abstract class HitCommand
    {
        protected HitCommand()
        {
            ReplyType = ReplyType.DATA;
        }

        public abstract string GetCommandString();

        /// <summary>
        /// What the last reply was: DATA until a protocol reply has been read.
        /// </summary>
        public ReplyType ReplyType { get; protected set; }

        /// <summary>
        /// The device's reason, once a FAIL reply has been read.
        /// </summary>
        public Exception FailedException { get; protected set; }

        public virtual void Interpret(string reply)
        {
            string[] tokens = reply.Split(' ');
            switch (tokens[0])
            {
                case "ACKR":
                    ReplyType = ReplyType.CONTINUE;
                    break;
                case "ACK":
                case "ACKF":
                    ReplyType = ReplyType.ACKF;
                    break;
                case "FAIL":
                    ReplyType = ReplyType.FAIL;
                    FailedException = new Exception(GetCommandString().Split(' ')[0] + " failed: " + reply.Substring(tokens[0].Length).Trim());
                    break;
                default:
                    throw new Exception("Unexpected reply to " + GetCommandString() + ": " + reply);
            }
        }

        /// <summary>
        /// Throws when the reply does not have exactly count parameters.
        /// </summary>
        protected static void InsureParamCount(string[] parameters, int count)
        {
            if (parameters.Length != count)
                throw new Exception("Reply has " + parameters.Length + " parameters, expected " + count + ": " + string.Join(" ", parameters));
        }

        /// <summary>
        /// As InsureParamCount, for a split whose last part must be empty (the text ended with the
        /// separator).
        /// </summary>
        protected static void InsureParamCountLastEmpty(string[] parameters, int count)
        {
            InsureParamCount(parameters, count);
            if (parameters[count - 1].Length != 0)
                throw new Exception("Reply has unexpected text after its last parameter: " + parameters[count - 1]);
        }

        protected static void InsureKeyword(string parameter, string expected)
        {
            if (parameter != expected)
                throw new Exception("Reply has " + parameter + " where " + expected + " was expected");
        }

        public override string ToString()
        {
            return GetType().Name + " [" + GetCommandString() + "], reply " + ReplyType;
        }
    }
}
