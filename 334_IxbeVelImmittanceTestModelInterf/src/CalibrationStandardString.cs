/*
 * Extension method that turns a CalibrationStandard value into display text naming the standard or
 * standards it stands for.
 */
namespace IxbeVel.Immittance.TestModel.Interface
{
    public static class CalibrationStandardString
    {
        public static string ToStandardString(this CalibrationStandard std)
        {
            switch (std)
            {
                case CalibrationStandard.ANSI_IEC: return "ANSI/ASA S3.6-2010 & IEC 60645-5:2004";
                case CalibrationStandard.ANSI: return "ANSI/ASA S3.6-2010";
                case CalibrationStandard.IEC: return "IEC 60645-5:2004";
                case CalibrationStandard.Custom: return "Custom";
                // Unknown shares the default branch, so any value outside the listed cases, such
                // as an undefined integer cast to the enum, also yields "Unknown".
                case CalibrationStandard.Unknown:
                default: return "Unknown";
            }
        }
    }
}
