using System;
using System.Globalization;
using System.Linq;

namespace BriteMex.Drivers.OtoAir2
{
    /// <summary>
    /// The text of the OTOair2 dongle's command protocol: a command is its words separated by
    /// spaces and ended by ";\r"; a reply starts with its prefix, then its arguments separated by
    /// spaces, e.g. "VER 1.2.3.4 C.C.C.C V.V.V.V 0016A4123456;".
    /// </summary>
    public static class FwStringParser
    {
        /// <summary>
        /// The command or reply without its terminator and surrounding white space.
        /// </summary>
        public static string TrimCommand(string command)
        {
            return command == null ? string.Empty : command.Trim().TrimEnd(';', '\r', '\n').Trim();
        }

        /// <summary>
        /// The arguments after the reply prefix; none when the reply does not start with it.
        /// </summary>
        public static string[] GetReplyArgs(string reply, string replyPrefix)
        {
            string text = TrimCommand(reply);
            if (!string.IsNullOrEmpty(replyPrefix))
            {
                if (!text.StartsWith(replyPrefix, StringComparison.Ordinal))
                    return new string[0];
                text = text.Substring(replyPrefix.Length);
            }
            return text.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static int ToInt(string value)
        {
            return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "0016A4123456" or "00:16:A4:12:34:56" into its six bytes.
        /// </summary>
        public static byte[] MACAddressAsStringToByteArray(string address)
        {
            string hex = new string(address.Where(Uri.IsHexDigit).ToArray());
            if (hex.Length != 12)
                throw new FormatException("Not a Bluetooth address: " + address);
            var bytes = new byte[6];
            for (int i = 0; i < 6; i++)
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }
    }
}
