/*
 * Enumerates five launch contexts, with end variants for single measurement and sequence.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public enum ProbeFitLaunchContext
    {
        SingleMeasurement,
        SingleMeasurementEnd,
        StandAlone,
        Sequence,
        SequenceMeasurementEnd
    }
}
