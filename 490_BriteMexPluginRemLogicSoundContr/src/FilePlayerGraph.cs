/*
 * Plays a sound file through the equalizer graph built by EqualizerBaseGraph. The base constructor
 * adds the FIR filter; this constructor adds a source filter for the file, connects it to that
 * filter, and then starts the event thread and the one-second timer. A failure during construction
 * disposes the partly built graph and is rethrown as a typed exception. The explicit IBaseGraph
 * members forward state, mute, wave format and playback events to the inherited members.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using DirectShowTLB;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using MSVidCtlLib;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public sealed class FilePlayerGraph : EqualizerBaseGraph, IGraphControl
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="equalizerWrapper">Wrapper for the equalizer filter</param>
        /// <param name="file">File name or URL</param>
        /// <param name="audioRenderer">Audio renderer device</param>
        /// <param name="mixerPreferences">Mixer preferences</param>
        public FilePlayerGraph
          (
            EqualizerWrapper equalizerWrapper,
            String file,
            DSDevice audioRenderer,
            MixerPreferences mixerPreferences
          )
          :
          base(equalizerWrapper, null, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose("Constructing FilePlayerGraph");
          // Add the filter for the input .wav file
            try
            {
                IBaseFilter sourceFilter;
                // The same file string is given both as the source to open and as the filter's
                // name in the graph.
                this.AddSourceFilter(file, file, out sourceFilter);

                // Connects source output pin 0 to equalizer input pin 0. The local reference is
                // released afterwards because the graph holds its own reference to every filter
                // added to it.
                this.ConnectFilters(sourceFilter);
                LowLevelBaseGraph.SafeRelease(sourceFilter);
            }
            catch (Exception e)
            {
                // Dispose runs first so that the FIR filter is released and detached from the
                // EqualizerWrapper before any exception leaves, because the caller never gets this
                // half-built object.
                Dispose();
                // Sound format, hardware and missing component failures pass through unchanged.
                // Everything else is translated below.
                if (e is SoundFormatException)
                {
                    throw e;
                }
                if (e is NoHardwareException)
                {
                    throw e;
                }
                if (e is MissingComponentException)
                {
                    throw e;
                }
                COMException com = e as COMException;
                if (com != null)
                {
                    // The HRESULT is read as unsigned so that it can be compared with Ns. Only the
                    // license code becomes LicenseException; other COM errors fall through.
                    Ns notImplemented = (Ns)((uint)com.ErrorCode);
                    if (notImplemented == Ns.E_LICENSE_REQUIRED)
                    {
                        throw new LicenseException();
                    }
                }
          // Any remaining failure is reported as a missing sound file, with the file name and the
          // original exception kept.
          throw new FileNotFoundException(
              ResourceStrings.strSelectedSoundFileNotFound,
              file, e);
            }

            // These start only after the graph is fully connected, so a failed construction leaves
            // neither of them running.
            this.StartEventThread();
            this.StartOneSecondTimerEvents();

            OdsTrace.Instance.WriteVerbose("FilePlayerGraph Constructed successfully");
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Gets MultiChannelMixer.
        /// </summary>
        /// <value>MultiChannelMixer</value>
        public DirectShowTLB.IMultiChannelMixer MultiChannelMixer
        {
            get
            {
                return this.multiChannelMixer;
            }
        }

        #endregion Public properties

        #region IGraphControl Members

        PlayState BriteMex.SoundUtility.IBaseGraph.State
        {
            get
            {
                return State;
            }
        }

        bool BriteMex.SoundUtility.IBaseGraph.Mute
        {
            get
            {
                return this.Mute;
            }
            set
            {
                this.Mute = value;
            }
        }

        IWaveFormat BriteMex.SoundUtility.IBaseGraph.WaveFormat
        {
            get
            {
                return this.WaveFormat;
            }
        }

        /// <summary>
        /// Interface subscriptions attach directly to the base events, so a handler added through
        /// IBaseGraph or through the class ends up in the same list.
        /// </summary>
        event EventHandler BriteMex.SoundUtility.IBaseGraph.PlayingStarted
        {
            add
            {
                base.PlayingStarted += value;
            }
            remove
            {
                base.PlayingStarted -= value;
            }
        }

        event EventHandler BriteMex.SoundUtility.IBaseGraph.PlayingStopped
        {
            add
            {
                base.PlayingStopped += value;
            }
            remove
            {
                base.PlayingStopped -= value;
            }
        }

        event EventHandler BriteMex.SoundUtility.IBaseGraph.DeviceLost
        {
            add
            {
                base.DeviceLost += value;
            }
            remove
            {
                base.DeviceLost -= value;
            }
        }

        event EventHandler BriteMex.SoundUtility.IBaseGraph.OneSecondEvent
        {
            add
            {
                base.OneSecondEvent += value;
            }
            remove
            {
                base.OneSecondEvent -= value;
            }
        }

        #endregion IGraphControl Members
    }
}
