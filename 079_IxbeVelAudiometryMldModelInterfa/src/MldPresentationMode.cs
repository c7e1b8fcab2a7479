namespace IxbeVel.Audiometry.MldModel.Interface
{
    /// <summary>
    /// The modes name the signal (S) and noise (N) phase as 0 or pi.
    /// </summary>
    public enum MldPresentationMode
    {
        S0N0,

        SpiN0,

        S0Npi,

        // The names the presentation and the session parser use, in the same order as the
        // audiometer data's modes
        SPN0 = SpiN0,
        S0NP = S0Npi,
        Simultaneous = S0N0,
        MaskingGreaterSignal = SpiN0,
        SignalGreaterMasking = S0Npi
    }
}
