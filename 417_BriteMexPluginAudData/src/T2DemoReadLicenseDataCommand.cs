/*
 * Returns a fixed default license from FeatureLicenseControl, chosen by the isDragonfly flag given
 * at construction, which defaults to false. BlockNo can be set, but the getter ignores it, so
 * every block number yields the same bytes.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;


namespace BriteMex.Plugin.Aud.Data
{
    internal class T2DemoReadLicenseDataCommand : Drivers.IReadLicenseDataCommand
    {
        private bool _isDragonfly;

        public T2DemoReadLicenseDataCommand(bool isDragonfly = false)
        {
            _isDragonfly = isDragonfly;
        }

        #region IReadLicenseDataCommand Members

        public int BlockNo { get; set; }

        public byte[] LicenseData
        {
            get
            {
                if (_isDragonfly)
                    return License.FeatureLicenseControl.DefaultDragonflyLicense;
                else
                    return License.FeatureLicenseControl.DefaultAuricalAudDemoLicense;
            }
        }

        #endregion
    }
}
