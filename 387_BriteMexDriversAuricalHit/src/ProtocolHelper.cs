/*
 * Frames command text as bytes in this order: the session id, then a length byte, then the
 * converted ASCII bytes.
 */
namespace BriteMex.Drivers.AuricalHit
{
    public static class ProtocolHelper
    {
        public static System.Collections.Generic.List<byte> PrePrependProtocol(string textIn, byte sesid)
        {
            string textToTransmit = textIn.TrimEnd(new[] { ' ' }); //Trim bak ev space 
            // The length counts the trimmed text, and the byte cast wraps for lengths above 255.
            var size = (byte)textToTransmit.Length;
            var commandBytes = StringBytesHelper.AsciiStringToBytes(textToTransmit, 61);
            commandBytes.Insert(0, size); // "Size"
            commandBytes.Insert(0, sesid); // "SesId"
            return commandBytes;
        }
    }
}
