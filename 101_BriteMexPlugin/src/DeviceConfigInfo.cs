/*
 * A value pair of device name and serial number, filled in by its constructor.
 */
namespace BriteMex.Plugin
{
    public struct DeviceConfigInfo
    {
        public string Name;
        public long SerialNo;

        public DeviceConfigInfo(string Name, long SerialNo)
        {
            this.Name = Name;
            this.SerialNo = SerialNo;
        }
    }
}
