/*
 * Reads the certificate template embedded in the assembly into a new byte array on every access.
 */
using System.IO;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    /// <summary>
    /// Report templates shipped inside this assembly (Resources/*.OTOdot).
    /// </summary>
    internal static class FileResource
    {
        internal static byte[] AudiometerCertificateTemplate
        {
            get
            {
                // The name must match the embedded resource exactly; when none matches, the stream
                // is null and CopyTo throws.
                using (var stream = typeof(FileResource).Assembly.GetManifestResourceStream("AudiometerCertificateTemplate.OTOdot"))
                using (var bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
