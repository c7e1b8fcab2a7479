/*
 * Builds a DirectShow playback graph for a single audio CD track. The constructor adds a CD source
 * filter by its class id and loads a track path built from the drive letter and track number. It
 * then hands the source to the base class's ConnectFilters and starts the event thread and the
 * one-second timer. PositionToStart rewinds through the base class's mediaSeeking. The explicit
 * IBaseGraph members forward state, mute, wave format and events to the base class.
 */
#region Using directives

using System;
using System.IO;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using DirectShowTLB;
using MSVidCtlLib;

#endregion Main Imports

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    internal sealed class CdPlayerGraph : EqualizerBaseGraph, IGraphControl, ICalibration
    {
        private readonly Guid jalvetroAudioCdFilterId = new Guid("736EBA2C-9A80-47A4-8D38-224FD8890DF5");

        public CdPlayerGraph(
            EqualizerWrapper equalizerWrapper,
            char drive,
            int track,
            DSDevice audioRenderer,
            MixerPreferences mixerPreferences)
            : base(equalizerWrapper, null, audioRenderer, mixerPreferences)
        {
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(string.Format("Constructing CdPlayerGraph. Drive = {0}, track = {1}", drive, track));

            // The track number is padded to two digits in the source path but not in the filter
            // name. For drive 'D' and track 3 this gives "D:\03!" and "D: Track 3".
            string fileSource = string.Format("{0}:\\{1}!", drive, track.ToString("00"));
            string filterName = string.Format("{0}: Track {1}", drive, track.ToString("#0"));

            // Create and add the filter.
            IBaseFilter fileSourceFilter;
            // Creating the filter, casting it to IFileSourceFilter and loading the path share one
            // try block. A failure in any of the three surfaces as a single FileNotFoundException.
            try
            {
                fileSourceFilter = CreateAndAddFilter(graphBuilder, jalvetroAudioCdFilterId, filterName);
                var fileSourceFilterInterface = (IFileSourceFilter) fileSourceFilter;
                var mediaType = new _AMMediaType();
                fileSourceFilterInterface.Load(fileSource, ref mediaType);
            }
            catch (Exception e)
            {
                // The filter name is passed as the exception's file name and the original
                // exception is kept as the inner one. Rethrowing here also means fileSourceFilter
                // is always assigned when ConnectFilters runs.
                throw new FileNotFoundException(ResourceStrings.strUnableToPlaySelectedTrack, filterName, e);
            }

            // The source filter is connected only after Load has succeeded.
            ConnectFilters(fileSourceFilter);

            // Events and the one-second timer start only once the graph is fully connected.
            StartEventThread();
            StartOneSecondTimerEvents();

            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("CdPlayerGraph Constructed successfully");
        }

        public override void PositionToStart()
        {
            long stop = 0;
            long start = 0;
            // In DirectShow's SetPositions, the first pair is the current position and the second
            // is the stop position. Flag 1 sets the current position absolutely to 0, here through
            // the variable named stop. Flag 0 leaves the stop position unchanged.
            mediaSeeking.SetPositions(ref stop, 1, ref start, 0);
        }

        #region IBaseGraph Members

        PlayState IBaseGraph.State
        {
            get { return State; }
        }

        bool IBaseGraph.Mute
        {
            get { return Mute; }
            set { Mute = value; }
        }

        IWaveFormat IBaseGraph.WaveFormat
        {
            get { return WaveFormat; }
        }

        event EventHandler IBaseGraph.PlayingStarted
        {
            add { PlayingStarted += value; }
            remove { PlayingStarted -= value; }
        }

        event EventHandler IBaseGraph.PlayingStopped
        {
            add { PlayingStopped += value; }
            remove { PlayingStopped -= value; }
        }

        event EventHandler IBaseGraph.DeviceLost
        {
            add { DeviceLost += value; }
            remove { DeviceLost -= value; }
        }

        event EventHandler IBaseGraph.OneSecondEvent
        {
            add { OneSecondEvent += value; }
            remove { OneSecondEvent -= value; }
        }

        #endregion
    }
}
