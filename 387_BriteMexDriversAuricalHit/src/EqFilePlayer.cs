/*
 * Builds a playback graph for the given device: the audio file goes into a FIR filter, and the
 * filter's output is connected onward within the base graph. The FIR filter is driven through
 * FirFilterControl, whose sample rate and tap count are set before the filters are connected.
 */
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using MSVidCtlLib;

namespace BriteMex.Drivers.AuricalHit
{
    public class EqFilePlayer : BaseGraphSync
    {
        private IBaseFilter sourceFilter;

        private IBaseFilter transFilter;
        private IGNOFirFilter firFilter;

        public FirFilterControl FirFilterControl { get; private set; }

        public EqFilePlayer(DSDevice dsdev, string filename, int samplerateRequest = 48000, int ntaps = 1024, MixerControl.MixerPreferences mixerPreferences = null)
            : base(null, dsdev, mixerPreferences ?? new MixerControl.MixerPreferences())
        {
            graphBuilder.AddSourceFilter(filename, filename, out sourceFilter);
            transFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROFirFilter, "JALVETROFirFilter");
            firFilter = (IGNOFirFilter)transFilter;

            FirFilterControl = new FirFilterControl(firFilter);
            FirFilterControl.Samplerate = samplerateRequest;
            FirFilterControl.NumberOfTaps = ntaps;

            ConnectFilters(sourceFilter, 0, transFilter, 0, false);
            ConnectFilters(transFilter, 0, false);
        }

        /// <summary>
        /// Clears the control, releases both filters, then lets the base graph dispose the rest.
        /// </summary>
        public override void Dispose()
        {
            FirFilterControl = null;

            LowLevelBaseGraph.SafeRelease(sourceFilter);
            LowLevelBaseGraph.SafeRelease(transFilter);

            base.Dispose();
        }
    }
}
