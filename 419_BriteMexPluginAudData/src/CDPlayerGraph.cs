/*
 * Builds a DirectShow graph that plays a single audio CD track. A CD source filter is created by
 * its class id, loaded with a path built from the drive letter and track number, and then
 * connected onward through the base class. Any failure while creating, casting or loading the
 * source is rethrown as FileNotFoundException naming the filter. Once the filters are connected,
 * the event thread and one-second timer events are started, so a constructed instance is ready for
 * AudPlayerGraph.Run.
 */
using System;
using System.IO;
using MSVidCtlLib;
using BriteMex.Plugin;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Audio plyer graph used for AudioCD tracks - not taking advantage of DirectShow filters for audio cd's 
    /// because we need to play the track to the end of stream
    /// </summary>
    internal sealed class CdPlayerGraph : AudPlayerGraph, IBaseGraph
    {
        /// <summary>
        /// Class id of the CD source filter handed to CreateAndAddFilter; if creating it fails, the
        /// constructor throws FileNotFoundException.
        /// </summary>
        private readonly Guid jalvetroAudioCdFilterId = new Guid(0x736EBA2Cu, 0x9A80, 0x47A4, 0x8D, 0x38, 0x22, 0x4F, 0xD8, 0x89, 0x0D, 0xF5);

        /// <summary>
        /// Constructor
        /// </summary>
        public CdPlayerGraph(
            char drive,
            int track,
            DSDevice audioRenderer,
            MixerControl.MixerPreferences mixerPreferences,
            bool playToEndOfStream)
            : base(audioRenderer, mixerPreferences, playToEndOfStream)
        {
            OdsTrace.Instance.WriteVerbose(string.Format("Constructing CdPlayerGraph. Drive = {0}, track = {1}", drive, track));
            IBaseFilter sourceFilter;
            // Path passed to Load, with the track zero-padded to two digits: drive 'D' and track 3
            // give "D:\03!".
            string trackName = string.Format("{0}:\\{1}!", drive, track.ToString("00"));
            // Name of the filter in the graph and the file name in the exception; track 3 gives
            // "D: Track 3", without padding.
            string filterName = string.Format("{0}: Track {1}", drive, track.ToString("#0"));
            try
            {
                sourceFilter = CreateAndAddFilter(graphBuilder, this.jalvetroAudioCdFilterId, filterName);                
                // A source that lacks the file-source interface throws InvalidCastException here,
                // and the catch below maps that to FileNotFoundException as well.
                DirectShowTLB.IFileSourceFilter fsf = (DirectShowTLB.IFileSourceFilter)sourceFilter;
                MSVidCtlLib._AMMediaType ammt = new MSVidCtlLib._AMMediaType();
                OdsTrace.Instance.WriteVerbose("Load CD track");
                fsf.Load(trackName, ref ammt);
                OdsTrace.Instance.WriteVerbose("CD track loaded");
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new FileNotFoundException(ResourceStrings.UnableToPlaySelectedTrack, filterName, ex);
            }

            // Try ad ConnectFilters without audio renderer in the beginning
            ConnectFilters(sourceFilter, 0, false);
                 
            // Both starts run only after ConnectFilters has returned, so a failure above leaves
            // neither one running.
            StartEventThread();
            // FilePlayerGraph does not start the one-second timer events.
            StartOneSecondTimerEvents();
            OdsTrace.Instance.WriteVerbose("CdPlayerGraph Constructed successfully");
        }

        #region IBaseGraph Members

        /// <summary>
        /// Because the class re-declares IBaseGraph, these explicit members re-map the interface to
        /// the inherited base members.
        /// </summary>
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
