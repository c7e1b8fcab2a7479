/*
 * Builds a VUX request that sends the single VUSpeed value twice, as two separate arguments.
 */
using System.Text;
using BriteMex.Drivers;
using System.Globalization;

namespace BriteMex.Plugin.Aud.Data
{
    class EnableVUCommand : IteraCommand, IDeviceCommand
    {
        internal int vuSpeed;
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            // Invariant culture keeps the number free of locale formatting. For example, VUSpeed 3
            // yields VUX 3 3;.
            return Encoding.ASCII.GetBytes("VUX " + VUSpeed.ToString( CultureInfo.InvariantCulture ) + " " + VUSpeed.ToString(CultureInfo.InvariantCulture) + ";");
        }

        #endregion

        public int VUSpeed
        {
            get
            {
                return vuSpeed;
            }
            set
            {
                vuSpeed = value;
            }
        }
    }
}
