namespace IxbeVel.Audiometry.MldModel.Interface
{
    /// <summary>
    /// The modes name the signal (S) and noise (N) phase as 0 or pi.
    /// </summary>
    public enum MldPresentationMode
    {
        S0N0,

        SpiN0,

        S0Npi
    }
}
