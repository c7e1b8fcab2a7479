/*
 * Options for a demo port, adding a DemoType to the device name and serial number that the base
 * class takes.
 */
namespace BriteMex.Drivers {
    public class DemoPortOptions : DeviceOptions, IDeviceOptions {

        public DemoPortOptions (DemoType type, string devName, long sn) : base (devName, sn)
        {
            this.DemoType = type;
        }

        public DemoType DemoType { get; private set; }
 
        /// <summary>
        /// Equality and hash use DemoType only, so options that differ in name or serial number but
        /// share a type compare equal.
        /// </summary>
        public override bool Equals (object obj)
        {
            return obj is DemoPortOptions && this.DemoType == ((DemoPortOptions) obj).DemoType;
        }

        public override int GetHashCode ()
        {
            return (int)DemoType;
        }

    } // DemoPortOptions

} // namespace BriteMex.Drivers
