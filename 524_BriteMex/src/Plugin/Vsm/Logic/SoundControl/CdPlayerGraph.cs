/*
 * Builds a DirectShow playback graph for one audio CD track. A CD source filter is created from a
 * fixed class id, loaded with the track path and connected downstream through the base graph. Any
 * setup failure is reported as a localized FileNotFoundException. The event thread and the
 * once-per-second timer start only after the graph is fully built. Seeking back to the start is
 * done through the base graph's seeking interface, and mixer access is forwarded to the base
 * graph.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DirectShowTLB; // _AMMediaType
using MSVidCtlLib;   // IBaseFilter
using BriteMex;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
    /// <summary>
    /// Defines a graph for CD playback.
    /// </summary>
    sealed class CdPlayerGraph: MultiFilterBaseGraph, ISimulatorGraph
    {
        // {736EBA2C-9A80-47A4-8D38-224FD8890DF5}
        readonly Guid jalvetroAudioCdFilterId = new Guid(
            0x736EBA2C, 0x9A80, 0x47A4,
            0x8D, 0x38, 0x22, 0x4F, 0xD8, 0x89, 0x0D, 0xF5);

        const uint AbsolutePositioning = 1;
        const uint NoPositioning = 0;

        #region Constructors

        public CdPlayerGraph(ciADWrapper simulatorControl, char drive, int track,
            DSDevice audioRenderer, MixerPreferences mixerPreferences) :
            base(simulatorControl, null, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose(String.Format(
                "Constructing CdPlayerGraph. Drive = {0}, track = {1}", drive, track));

            // For drive 'D' and track 3 this gives "D:\03!" as the path to load and "D: Track 3"
            // as the filter's display name.
            string filename = drive + ":\\" + track.ToString("00") + "!";
            string filterName = drive + ": Track " + track.ToString("#0");

            IBaseFilter cdFilter;
            try
            {
                cdFilter = CreateAndAddFilter(graphBuilder, jalvetroAudioCdFilterId, filterName);
                IFileSourceFilter ifsf = (IFileSourceFilter)cdFilter;
                _AMMediaType mt = new _AMMediaType();
                ifsf.Load(filename, ref mt);
            }
            catch (Exception ex)
            {
                // A failure to create, cast or load the filter is wrapped here, and the original
                // exception is kept as the inner exception.
                throw new FileNotFoundException(OdsResourceManager.Instance.
                    GetString("strUnableToPlaySelectedTrack"), filterName, ex);
            }

            ConnectFilters(cdFilter);

            StartEventThread();
            StartOneSecondTimerEvents();
            OdsTrace.Instance.WriteVerbose("CdPlayerGraph Constructed successfully");
        }

        #endregion

        public override void PositionToStart()
        {
            long pos = 0;
            // Sets the current position to zero with absolute positioning and leaves the stop
            // position unchanged.
            mediaSeeking.SetPositions(ref pos, AbsolutePositioning,
                ref pos, NoPositioning);
        }

        IMultiChannelMatrixMixer ISimulatorGraph.GetMultiChannelMatrixMixer()
        {
            return GetMultiChannelMatrixMixer();
        }
    }
}
