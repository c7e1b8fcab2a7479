using System;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// The device answered a command with "NACK code;".
    /// </summary>
    public class NackException : Exception
    {
        public NackException(string command, string reply)
            : base("NACK for " + command + ": " + reply)
        {
            string[] args = FwStringParser.SplitQuoted(reply, true);
            int code;
            Nack = args.Length > 1 && int.TryParse(args[1], out code) && Enum.IsDefined(typeof(NackExceptionEnum), code)
                ? (NackExceptionEnum)code
                : (args.Length > 1 ? NackExceptionEnum.UNKNOWN_NACK : NackExceptionEnum.WRONG_NACK);
        }

        public NackExceptionEnum Nack { get; private set; }
    }

    /// <summary>
    /// A device was found but cannot be used.
    /// </summary>
    public class DeviceException : Exception
    {
        public DeviceException(DeviceExceptionEnum type, string message) : base(message)
        {
            Type = type;
        }

        public DeviceExceptionEnum Type { get; private set; }
    }
}
