namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The frequencies an FFT measurement reports: none, all points of the curve, the ANSI
    /// frequencies, the audiometric frequencies, the third-octave frequencies, or those of the
    /// phone stimulus (RECD probe stimulus). Only ANSI keeps the 21-point resolution; the
    /// others measure the 161-point curve.
    /// </summary>
    public enum MeasurementFrequencies
    {
        Off,
        All,
        ANSI,
        Audiometric,
        ThirdOctave,
        AarhusPhone,
        // the REM service interface's (489) names: the standard (all) frequencies; calibration no counterpart
        Standard = All,
        Calibration = 53248,
    }
}
