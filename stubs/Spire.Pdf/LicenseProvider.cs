// Stand-in for Spire.License.LicenseProvider (Spire.PDF): the stand-in renders without a licence, so the path is only kept.
namespace Spire.License
{
    public static class LicenseProvider
    {
        public static string LicenseFileFullPath { get; private set; }

        public static void SetLicenseFileFullPath(string licenseFileFullPath)
        {
            LicenseFileFullPath = licenseFileFullPath;
        }
    }
}
