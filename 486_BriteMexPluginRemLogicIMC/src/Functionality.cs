namespace BriteMex.Plugin.Rem.Logic.IMC
{
    /// <summary>
    /// Values are implicit from 0, so inserting a member shifts all the later ones. The trailing
    /// comments say what true or false means for each.
    /// </summary>
    public enum Functionality
    {
        FreeRunningMeausurement,    // return false exept if free running measurement
        ApplyStimulusOffset,        // Set to false if ProbeTubeMetrics correction not should be
                                    // applied to the stimulus
        EqualizationCurve,          // Return false if equalization curve is not to be applied.
                                    // true if equalization curve is to be applied.
        FreeFitButtonClick,         // Return true if free fit button click should be forwarded to smartphone
        // The REM service interface's (489) names: the measurement (free fit) button
        MeasurementButton = FreeFitButtonClick,
    }
}
