/*
 * Reads certificate report templates from this assembly's manifest resources as byte arrays. Each
 * property reads its resource again on every access and returns a new array.
 */
using System.IO;

namespace IxbeVel.Immittance.Zodiac.Presentation
{
    /// <summary>
    /// Certificate report templates shipped inside this assembly (Resources/*.OTOdot).
    /// </summary>
    internal static class FileResource
    {
        internal static byte[] CertificateMainDevice { get { return Read("CertificateMainDevice"); } }
        internal static byte[] CertificateDiagnosticProbe { get { return Read("CertificateDiagnosticProbe"); } }
        internal static byte[] CertificateQuickCheckProbe { get { return Read("CertificateQuickCheckProbe"); } }
        internal static byte[] CertificateInsertContra { get { return Read("CertificateInsertContra"); } }
        internal static byte[] CertificateSupraContra { get { return Read("CertificateSupraContra"); } }

        private static byte[] Read(string name)
        {
            // The resource name is the given name plus ".OTOdot". A missing resource gives a null
            // stream, and CopyTo then throws.
            using (var stream = typeof(FileResource).Assembly.GetManifestResourceStream(name + ".OTOdot"))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}
