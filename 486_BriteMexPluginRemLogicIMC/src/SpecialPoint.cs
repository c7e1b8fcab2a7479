namespace BriteMex.Plugin.Rem.Logic.IMC
{
    public enum SpecialPoint
    {
        ipt_EndOfMeasurement        = 0x1,      
        ipt_EndOfSweep              = 0x2,
        // compare, see enum IgSampleType in TypesTiger_IMC.cs

        // Internl error (IMC Server)
        ipt_Reserved                = 0xff,
        /// <summary>
        /// Values from 0x100 up lie above ipt_Reserved. The end markers 1 and 2 are the only ones
        /// below it.
        /// </summary>
        ipt_InternalError           = 0x100,
        /// <summary>
        /// SendData.IsServerError compares a point's Input against this value.
        /// </summary>
        ipt_ServerError		        = 0x101,
        ipt_heartbeat               = 0x102,
        ipt_Configuration           = 0x103,
        ipt_ExternalEvent           = 0x104,
        ipt_ImcCurve                = 0x105,
        ipt_PrepareSystemEnded      = 0x106,
        ipt_ChirpCalibrationEnded   = 0x107,
        ipt_TubeCalibrationEnded        = 0x108,
        // the names the IMC2 handler (487) uses, then one with no value here
        ChirpCalibrate = ipt_ChirpCalibrationEnded,
        ConfigurationStatus = ipt_Configuration,
        Data = ipt_ImcCurve,
        DeviceStatus = ipt_ExternalEvent,
        MeasurementEnd = ipt_EndOfMeasurement,
        Ping = ipt_heartbeat,
        SoundLevelCalibrate = ipt_TubeCalibrationEnded,
        MeasurementStart = 0x109
    }
}
