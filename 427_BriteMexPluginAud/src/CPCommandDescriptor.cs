
/*
 * Describes one command: its CPCommandID, an optional argument object and an optional virtual
 * channel. Succeeded starts false and is the only property with a public setter, so callers can
 * record the outcome after construction.
 */
namespace BriteMex.Plugin.Aud
{
    public sealed class CPCommandDescriptor
    {
        public CPCommandDescriptor(CPCommandID commandID, object argument, VirtualChannel? channel)
        {
            CommandID = commandID;
            Argument = argument;
            Channel = channel;
            Succeeded = false;
        }

        public CPCommandDescriptor(CPCommandID commandID, object argument, Channel channel)            
        {
            CommandID = commandID;
            Argument = argument;
            // A physical channel is folded into a virtual one: Ch2 maps to Delayed, and every
            // other Channel value maps to Main.
            Channel = (channel == BriteMex.Plugin.Aud.Channel.Ch2 ? VirtualChannel.Delayed : VirtualChannel.Main);
            Succeeded = false;
        }

        // commands that address no channel (423 Config2Device, 432 processes)
        public CPCommandDescriptor(CPCommandID commandID, object argument)
            : this(commandID, argument, (VirtualChannel?)null)
        {
        }

        public CPCommandDescriptor(CPCommandID commandID)
            : this(commandID, null, (VirtualChannel?)null)
        {
        }

        public CPCommandID CommandID { get; private set; }

        public object Argument { get; private set; }

        public VirtualChannel? Channel { get; private set; }

        public bool Succeeded { get; set; }
    }
}
