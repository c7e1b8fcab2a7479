using MSVidCtlLib;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    /// <summary>
    /// Player for single wav-file. Supports all PCM formats supported by Windows.
    /// Starts playing within ~50ms after invoking Start() and Run().
    /// </summary>
    public class SoundFilePlayer : BaseGraphSync
    {
        /// <summary>
        /// Source filter used as input to the DirectShow graph.
        /// </summary>
        private IBaseFilter sourceFilter;

        public SoundFilePlayer(DSDevice dsdev, string filename, MixerPreferences mixerPreferences = null)
            : base(null, dsdev, mixerPreferences ?? new MixerPreferences())
        {
            // Initialise graph
            graphBuilder.AddSourceFilter(filename, filename, out sourceFilter);
            ConnectFilters(sourceFilter, 0);
        }

        public override void Dispose()
        {
            // The source filter is released before the base graph is disposed.
            LowLevelBaseGraph.SafeRelease(sourceFilter);
            base.Dispose();
        }
    }
}
