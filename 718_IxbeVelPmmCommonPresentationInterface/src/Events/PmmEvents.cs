using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Interface.Events
{
    /// <summary>
    /// The HL/SPL conversion of an ear changed (its fitting details changed).
    /// </summary>
    public class HlSplConversionChangedEvent
    {
        public HlSplConversionChangedEvent(Ear affectedEar)
        {
            AffectedEar = affectedEar;
        }

        public Ear AffectedEar { get; private set; }
    }

    /// <summary>
    /// The UCL prediction of an ear changed.
    /// </summary>
    public class UclPredictionChangedEvent
    {
        public UclPredictionChangedEvent(Ear affectedEar)
        {
            AffectedEar = affectedEar;
        }

        public Ear AffectedEar { get; private set; }
    }

    /// <summary>
    /// The RECD prediction of an ear changed.
    /// </summary>
    public class RecdPredictionChangedEvent
    {
        public RecdPredictionChangedEvent(Ear affectedEar)
        {
            AffectedEar = affectedEar;
        }

        public Ear AffectedEar { get; private set; }
    }

    /// <summary>
    /// The tone audiograms the Pmm tests refer to were reloaded.
    /// </summary>
    public class ReferencedAudiogramChangedEvent
    {
    }
}
