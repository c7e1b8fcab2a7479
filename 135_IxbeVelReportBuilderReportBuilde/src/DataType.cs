/*
 * Internal enum separating tone data (0) from speech data (1).
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    internal enum DataType
    {
        ToneData = 0,
        SpeechData = 1
    }
}
