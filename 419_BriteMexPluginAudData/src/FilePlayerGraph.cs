/*
 * Builds the DirectShow graph for a sound file, choosing one of four filter chains from the repeat
 * and equalizer flags: source, repeat, FIR, ACM wrapper and mixer; source, repeat, ACM wrapper and
 * mixer; source, FIR and ACM wrapper; or a plain source, with a mixer inserted when the file is
 * not two-channel. Each chain's last filter is connected onward through ConnectFilters, and local
 * filter references are released with SafeRelease afterwards. Any failure disposes the partly
 * built graph and maps the exception to the caller's types. The event thread is started only once
 * construction succeeds.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using MSVidCtlLib;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using BriteMex.SoundCardIO;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Audio plyer graph used for WAV files
    /// </summary>
    internal sealed class FilePlayerGraph : AudPlayerGraph, IBaseGraph
	{
        /// <summary>
        /// ACM Wrapper CLSID
        /// </summary>
        private readonly Guid AcmWrapperGuid = new Guid(0x6A08CF80, 0x0E18, 0x11CF, 0xA2, 0x4D, 0x00, 0x20, 0xAF, 0xD7, 0x97, 0x67);

		/// <summary>
        /// Constructor - builds the playback graph for the given file
		/// </summary>
        public FilePlayerGraph(
            string file,
            DSDevice audioRenderer,
            MixerControl.MixerPreferences mixerPreferences,
            bool playToEndOfStream,
            bool repeatWhenEndOfStream = false,
            bool equalizerOn = false,
            double[] equalizerFrequencies = null,
            double[] equalizerValues_dB = null,
            Tuple<double, double, double> equalizerBandpass = null,
            StereoMix mixA = StereoMix.Mix00,
            StereoMix mixB = StereoMix.Mix11,
            int? samplerateRequest = null
            )
            : base(audioRenderer, mixerPreferences, playToEndOfStream)
		{
            OdsTrace.Instance.WriteVerbose("Constructing FilePlayerGraph");

            // Every chain is built inside this try, so a failure at any step reaches the cleanup
            // and exception mapping below.
            try
            {
                // Records the request; the two repeat branches also switch on the repeat filter
                // itself.
                RepeatWhenEndOfStream = repeatWhenEndOfStream;

                // Build either a repeat graph, an equalizer graph or a plain graph
                if (repeatWhenEndOfStream)
                {
                    // Repeat together with equalizer: source, repeat filter, FIR filter, ACM
                    // wrapper, mixer.
                    if (equalizerOn)
                    {
                        IBaseFilter sourceFilter;
                        base.AddSourceFilter(file, file, out sourceFilter);

                        // Create Repeat filter, fir filter, Acm wrapper and JALVETRO Mixer filter and connect them
                        IBaseFilter repeatFilter = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETRORepeatFilter, "JALVETRORepeatFilter");
                        IBaseFilter firFilter = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROFirFilter, "JALVETROFirFilter");
                        IBaseFilter acmWrapper = CreateAndAddFilter(graphBuilder, AcmWrapperGuid, "ACM Wrapper");
                        IBaseFilter jalvetroMixer = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROSimpleMixer, "JALVETROSimpleMixer");

                        // Cast to JALVETRO-interfaces
                        IGNORepeatFilter igRepeat = repeatFilter as IGNORepeatFilter;
                        // An "as" cast gives null when a filter lacks the interface; the calls
                        // below then throw NullReferenceException, which the catch maps to
                        // FileNotFoundException.
                        IGNOFirFilter igFirFilter = firFilter as IGNOFirFilter;
                        IGNOSimpleMixer igMixer = jalvetroMixer as IGNOSimpleMixer;

                        // With no request the rate is 44100 here, but 48000 in the repeat-only
                        // branch.
                        int samplerateToSet = samplerateRequest.HasValue ? samplerateRequest.Value : 44100;
                        igRepeat.SetRepeatWhenEndOfStream(true);
                        // No fade-in, and the two channel mixes are passed as integers; the
                        // defaults are Mix00 and Mix11.
                        igMixer.SetFadeInSamples(0);
                        igMixer.SetMixer((int)mixA, (int)mixB);
                        igMixer.SetSamplerate(samplerateToSet);

                        // A bandpass tuple replaces the per-band equalizer arrays in this branch:
                        // Item1 and Item2 go to SetBandpass, and Item3 sets the output gain in dB.
                        if(equalizerBandpass != null)
                        {
                            FirFilterControl fc = new FirFilterControl(igFirFilter);
                            // Mono output is set only on the bandpass path.
                            fc.SetMonoOutput(true);
                            fc.Samplerate = samplerateToSet;
                            // 2048 taps here, against 1024 on the interpolated-response path.
                            fc.NumberOfTaps = 2048;
                            // Item3 of 0 dB gives a linear factor of 1, so each output volume is
                            // 0.5.
                            double barLin = DspLib.dBToAbs(equalizerBandpass.Item3);
                            fc.SetBandpass(equalizerBandpass.Item1, equalizerBandpass.Item2, DspLib.TimeWindowType.Kaiser09);
                            fc.SetOutputVolumes(0.5*barLin, 0.5*barLin);
                        }
                        else
                        {
                            FirFilterControl fc = new FirFilterControl(igFirFilter);
                            fc.Samplerate = samplerateToSet;
                            fc.NumberOfTaps = 1024;
                            // The frequency and dB arrays are passed as given, with no length or
                            // null check here.
                            fc.SetFreqRespInterpolatedBoth(equalizerFrequencies, equalizerValues_dB, true, DspLib.TimeWindowType.Welch0);
                        }


                        // Connections are made from upstream to downstream, in the order the data
                        // flows.
                        ConnectFilters(sourceFilter, 0, repeatFilter, 0);
                        ConnectFilters(repeatFilter, 0, firFilter, 0);
                        ConnectFilters(firFilter, 0, acmWrapper, 0);
                        ConnectFilters(acmWrapper, 0, jalvetroMixer, 0);
                        // The last filter is connected onward with the flag set to false, whereas
                        // the plain branch passes true.
                        ConnectFilters(jalvetroMixer, 0, false);

                        // The graph holds the filters that were added to it; these local
                        // references are released only after every connection has been made.
                        SafeRelease(jalvetroMixer);
                        SafeRelease(firFilter);
                        SafeRelease(repeatFilter);
                        SafeRelease(acmWrapper);
                        SafeRelease(sourceFilter);
                    }
                    else
                    {
                        // With no request this branch defaults to 48000, while the equalizer
                        // branches use 44100.
                        int samplerateToSet = samplerateRequest.HasValue ? samplerateRequest.Value : 48000;

                        IBaseFilter sourceFilter;
                        base.AddSourceFilter(file, file, out sourceFilter);

                        IBaseFilter repeatFilter = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETRORepeatFilter, "JALVETRORepeatFilter");
                        IGNORepeatFilter igRepeat = repeatFilter as IGNORepeatFilter;

                        IBaseFilter jalvetroMixer = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROSimpleMixer, "JALVETROSimpleMixer");
                        IGNOSimpleMixer igMixer = jalvetroMixer as IGNOSimpleMixer;

                        IBaseFilter acmWrapper = CreateAndAddFilter(graphBuilder, AcmWrapperGuid, "ACM Wrapper");

                        // The same repeat and mixer settings as the equalizer chain, apart from
                        // the default rate.
                        igRepeat.SetRepeatWhenEndOfStream(true);
                        igMixer.SetSamplerate(samplerateToSet);
                        igMixer.SetFadeInSamples(0);
                        igMixer.SetMixer((int)mixA, (int)mixB);

                        // Without a FIR filter, the ACM wrapper follows the repeat filter
                        // directly.
                        ConnectFilters(sourceFilter, 0, repeatFilter, 0);
                        ConnectFilters(repeatFilter, 0, acmWrapper, 0);
                        ConnectFilters(acmWrapper, 0, jalvetroMixer, 0);
                        ConnectFilters(jalvetroMixer, 0, false);

                        SafeRelease(jalvetroMixer);
                        SafeRelease(repeatFilter);
                        SafeRelease(sourceFilter);
                        SafeRelease(acmWrapper);
                    }
                }
                else if(equalizerOn)
                {
                    // Equalizer without repeat: there is no mixer, and the ACM wrapper is
                    // connected straight onward.
                    IBaseFilter sourceFilter;
                    base.AddSourceFilter(file, file, out sourceFilter);

                    // Create fir filter and Acm wrapper and connect them
                    IBaseFilter firFilter = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROFirFilter, "JALVETROFirFilter");
                    IBaseFilter acmWrapper = CreateAndAddFilter(graphBuilder, AcmWrapperGuid, "ACM Wrapper");

                    // Cast to JALVETRO-interfaces
                    IGNOFirFilter igFirFilter = firFilter as IGNOFirFilter;

                    FirFilterControl fc = new FirFilterControl(igFirFilter);
                    // The sample rate is set before connecting, but the frequency response is
                    // applied only after the chain is connected.
                    fc.Samplerate = samplerateRequest.HasValue ? samplerateRequest.Value : 44100;

                    ConnectFilters(sourceFilter, 0, firFilter, 0);
                    ConnectFilters(firFilter, 0, acmWrapper, 0);
                    ConnectFilters(acmWrapper, 0, false);

                    // Here the response is set after connecting, while the repeat-with-equalizer
                    // branch sets it before.
                    fc.SetFreqRespInterpolatedBoth(equalizerFrequencies, equalizerValues_dB, true, DspLib.TimeWindowType.Welch0);

                    SafeRelease(firFilter);
                    SafeRelease(sourceFilter);
                    SafeRelease(acmWrapper);
                }
                else
                {
                    // Plain branch: the source is first connected directly, and WaveFormat is then
                    // read from that connection.
                    IBaseFilter sourceFilter;
                    base.AddSourceFilter(file, file, out sourceFilter);

                    // Connect the source to the audio render filter.
                    base.ConnectFilters(sourceFilter, 0, true);

                    // Any channel count other than 2 triggers the rebuild: 1 channel rebuilds, 2
                    // keeps the direct connection.
                    if (base.WaveFormat.NoOfChannels != 2)
                    {
                        OdsTrace.Instance.WriteVerbose("FilePlayerGraph is inserting SimpleMixer because file is mono");

                        // The source is removed and added again, and the new one is stored in the
                        // same variable, so the release at the end applies to it.
                        graphBuilder.RemoveFilter(sourceFilter);
                        graphBuilder.AddSourceFilter(file, file, out sourceFilter);

                        // Create JALVETRO Mixer and Acm wrapper
                        IBaseFilter jalvetroMixer = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROSimpleMixer, "JALVETROSimpleMixer");
                        IBaseFilter acmWrapper = CreateAndAddFilter(graphBuilder, AcmWrapperGuid, "ACM Wrapper");

                        IGNOSimpleMixer mixer = jalvetroMixer as IGNOSimpleMixer;
                        // No SetMixer call is made here, so mixA and mixB are not used on this
                        // path.
                        mixer.SetSamplerate(samplerateRequest.HasValue ? samplerateRequest.Value : 44100);

                        ConnectFilters(sourceFilter, 0, acmWrapper, 0);
                        ConnectFilters(acmWrapper, 0, jalvetroMixer, 0);
                        ConnectFilters(jalvetroMixer, 0, false);

                        SafeRelease(jalvetroMixer);
                        SafeRelease(acmWrapper);
                    }

                    // Runs for both stereo and non-stereo files.
                    SafeRelease(sourceFilter);
                }
            }
            catch (Exception ex)
            {
                // Disposed first, so the partly built graph is released before any exception
                // leaves the constructor.
                Dispose();

                // Sound format and missing-hardware errors are rethrown unchanged.
                if (ex is SoundFormatException)
                    throw ex;
                if (ex is NoHardwareException)
                    throw ex;

                COMException cex = ex as COMException;
                if (cex != null)
                {
                    // The COM error code is compared with the license-required code; any other COM
                    // error falls through to FileNotFoundException.
                    LicenseErrorCode errCode = (LicenseErrorCode)cex.ErrorCode;
                    if (errCode == LicenseErrorCode.E_LICENSE_REQUIRED)
                        throw new LicenseException();
                }
                
                // Every remaining failure becomes FileNotFoundException naming the file, with the
                // cause as the inner exception.
                throw new FileNotFoundException(ResourceStrings.SelectedSoundFileNotFound, file, ex);
            }

            // Unlike CdPlayerGraph, no one-second timer events are started here.
            StartEventThread();
            OdsTrace.Instance.WriteVerbose("FilePlayerGraph Constructed successfully");
        }

        /// <summary>
        /// Is the file repeated when end of stream is reached?
        /// </summary>
        public bool RepeatWhenEndOfStream { get; private set; }

        #region IBaseGraph Members

        /// <summary>
        /// Explicit members re-map the re-declared IBaseGraph to the inherited base members.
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
