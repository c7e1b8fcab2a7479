/*
 * Design-time certificate fields with comments and environment both enabled, a two-line
 * environment text split by CR LF, no logo path and a logo height of 50.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class CertificateFieldsVMDD : CertificateFieldsVM
    {
        public CertificateFieldsVMDD()
        {
            this.IncludeComments = true;
            this.IncludeEnvironment = true;
            this.Environment = "sdcfehkjdhkhfjsd khgfskhdg hs\r\ndjfjfjfjfjf";
            this.Comments = "Some comments";
            this.LogoFilePath = null;
            this.LogoHeight = 50;
        }
    }
}
