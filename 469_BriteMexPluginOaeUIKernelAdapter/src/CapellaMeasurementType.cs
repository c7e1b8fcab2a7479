namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    /// <summary>
    /// The kind of an imported Capella TE recording, which decides its band layout: a fast screen
    /// (nonlinear stimulus, short record), a full nonlinear or a linear recording.
    /// </summary>
    internal enum CapellaMeasurementType
    {
        FastScreen,
        NonLinear,
        Linear
    }
}
