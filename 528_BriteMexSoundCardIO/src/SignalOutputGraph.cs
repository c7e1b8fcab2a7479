using System;
using System.Runtime.InteropServices;
using BriteMex.SoundUtility;
using MSVidCtlLib;

namespace BriteMex.SoundCardIO
{
    /// <summary>
    /// Plays a generated signal (tone, noise, sweep or silence) on a sound card: the signal output
    /// filter connected to the card's renderer, 16-bit stereo at the requested rate.
    /// </summary>
    public class SignalOutputGraph : BaseGraphSync
    {
        private readonly IGNOSignalOutputFilter signalOutput;

        [CLSCompliant(false)]
        public SignalOutputGraph(DSDevice renderer, int samplerate, MixerControl.MixerPreferences mixerPreferences)
            : base(null, renderer, mixerPreferences)
        {
            IBaseFilter filter = CreateAndAddFilter(graphBuilder, FilterGuids.JALVETROSignalOutputFilter, "JALVETRO Signal Output");
            signalOutput = (IGNOSignalOutputFilter)filter;
            Check(signalOutput.put_SamplesPerSec(samplerate));
            Check(signalOutput.put_Channels(2));
            Check(signalOutput.put_BitsPerSample(16));
            ConnectFilters(filter, 0);
        }

        public void SetSignalWaveType(SignalWaveType waveType)
        {
            Check(signalOutput.put_Waveform((int)waveType));
        }

        public void SetFrequency(int frequency)
        {
            Check(signalOutput.put_Frequency(frequency));
        }

        /// <summary>
        /// Linear amplitudes of the left and the right channel, 1 being full scale.
        /// </summary>
        public void SetAmplitude(double amplitudeLeft, double amplitudeRight)
        {
            Check(signalOutput.put_Amplitude(amplitudeLeft, amplitudeRight));
        }

        private static void Check(int hresult)
        {
            Marshal.ThrowExceptionForHR(hresult);
        }
    }
}
