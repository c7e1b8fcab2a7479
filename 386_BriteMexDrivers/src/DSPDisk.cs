/*
 * Value type pairing a System.Version with a brand string.
 */
namespace BriteMex.Drivers
{
    public struct DSPDisk
    {
        public System.Version Version;
        public string brandStr;
    }
}
