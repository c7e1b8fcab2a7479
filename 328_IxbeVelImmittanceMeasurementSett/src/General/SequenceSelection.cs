/*
 * Holds three private boolean properties, Tymp, Threshold and Decay, and nothing else.
 */
namespace IxbeVel.Immittance.MeasurementSettings.General
{
    class SequenceSelection
    {
        private bool Tymp { get; set; }

        private bool Threshold { get; set; }

        private bool Decay { get; set; }
    }
}
