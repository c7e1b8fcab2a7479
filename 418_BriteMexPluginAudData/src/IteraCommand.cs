/*
 * Base class for the device commands. Each subclass supplies the request bytes, while reply token,
 * disconnect on timeout and timeout default to null, true and 0 unless overridden or set.
 */
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    abstract class IteraCommand
    {
        int commandTimeout;
        public abstract byte[] GetCommand();

        public virtual string GetReplyToken()
        {
            return null;
        }
        public virtual bool DisconnectOnTimeout
        {
            get
            {
                return true;
            }
        }
        public virtual int CommandTimeout
        {
            get
            {
                return commandTimeout;
            }
            set
            {
                commandTimeout = value;
            }
        }
    }
}
