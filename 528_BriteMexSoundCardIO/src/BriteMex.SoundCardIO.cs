/*
 * Declares managed views of native COM objects (a simple mixer, a PCM input filter, a repeat
 * filter, a signal output filter and a FIR filter), together with the callback delegate the PCM
 * input filter uses and the waveform kinds. Each interface derives only from IUnknown, so the
 * runtime calls its methods by vtable slot in the order they are declared here. Every method
 * carries PreserveSig and returns the raw HRESULT as an int. Values are read back through out
 * parameters, and sample buffers arrive through the delegate that is registered with the PCM input
 * filter.
 */
namespace BriteMex.SoundCardIO
{
    using System;
    using System.Runtime.InteropServices;
    using BriteMex.Diagnostics;

    #region BriteMex.SoundCardIO.IGNOSimpleMixer Interface

    /// <summary>
    /// Simple mixer COM object interface class.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("A80FE4C0-EE21-4D37-8D70-58BE1CB9F885")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNOSimpleMixer
    {
        /// <summary>
        /// Because of PreserveSig, a failing HRESULT comes back as this int instead of being thrown
        /// as an exception, so callers must test it themselves; by COM convention a negative value
        /// means failure. Members are bound by vtable position, so reordering them or inserting one
        /// in the middle would make calls land on the wrong native method.
        /// </summary>
        [PreserveSig]
        int SetSamplerate(int samplerate);

        /// <summary>
        /// The out value is only meaningful when the returned HRESULT signals success.
        /// </summary>
        [PreserveSig]
        int GetSamplerate(out int samplerate);

        /// <summary>
        /// Takes a size in samples, which GetBufferSize reads back through its out parameter.
        /// </summary>
        [PreserveSig]
        int RequestBufferSize(int nSamples);

        [PreserveSig]
        int GetBufferSize(out int nSamples);

        [PreserveSig]
        int SetFadeInSamples(int nSamples);

        [PreserveSig]
        int SetMixer(int mixCh1, int mixCh2);

        [PreserveSig]
        int SetAmplitudes(double ampCh1, double ampCh2);
    }

    #endregion

    #region BriteMex.SoundCardIO.IGNOPcmInputFilter Interface

    /// <summary>
    /// PcmInput COM object interface class.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("1B60408D-F60A-4904-9802-FBAFE1836784")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNOPcmInputFilter
    {
        [PreserveSig]
        int RequestSamplerate(int samplerate);

        [PreserveSig]
        int RequestBufferSize(int samples);

        [PreserveSig]
        int GetSamplerate(out int size);

        [PreserveSig]
        int GetBufferSize(out int size);

        /// <summary>
        /// FunctionPtr hands native code a pointer to a runtime-generated thunk for the delegate.
        /// The runtime does not keep the delegate alive on behalf of native code, so the caller
        /// must hold a reference until ClearBufferCallback has been called. Otherwise native code
        /// could call into a thunk whose delegate has already been collected.
        /// </summary>
        [PreserveSig]
        int SetBufferCallback([MarshalAs(UnmanagedType.FunctionPtr), 
                               In] PcmInputBufferCallback callback);

        [PreserveSig]
        int ClearBufferCallback();
    }

#endregion

    #region BriteMex.SoundCardIO.IGNORepeatFilter Interface

    /// <summary>
    /// Repeat COM object interface class.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("8340A013-5336-4C68-9BDD-B6B193EC3272")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNORepeatFilter
    {
        [PreserveSig]
        int SetRepeatWhenEndOfStream(bool repeat);

        [PreserveSig]
        int GetRepeatWhenEndOfStream(out bool repeat);
    }

    #endregion

    #region BriteMex.SoundCardIO.IGNOSignalOutputFilter Interface

    /// <summary>
    /// Signal output COM object interface class.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("0875D176-E630-4E98-AD09-2DA5A57B6713")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNOSignalOutputFilter
    {
        /// <summary>
        /// Accessors follow the COM property naming of get_ and put_ pairs; each get_ returns its
        /// value through an out parameter next to the HRESULT.
        /// </summary>
        [PreserveSig]
        int get_Frequency(out int frequency);

        [PreserveSig]
        int put_Frequency(int frequency);

        [PreserveSig]
        int get_Waveform(out int waveform);

        [PreserveSig]
        int put_Waveform(int waveform);

        [PreserveSig]
        int get_Channels(out int channels);

        [PreserveSig]
        int put_Channels(int channels);

        [PreserveSig]
        int get_BitsPerSample(out int bitsPerSample);

        [PreserveSig]
        int put_BitsPerSample(int bitsPerSample);

        [PreserveSig]
        int get_SamplesPerSec(out int samplesPerSec);

        [PreserveSig]
        int put_SamplesPerSec(int samplesPerSec);

        /// <summary>
        /// Reads the left and right amplitudes in one call, matching put_Amplitude, which sets both
        /// together.
        /// </summary>
        [PreserveSig]
        int get_Amplitude(out double amplitudeL, out double amplitudeR);

        [PreserveSig]
        int put_Amplitude(double amplitudeL, double amplitudeR);
    }

    #endregion

    #region BriteMex.SoundCardIO.IGNOFirFilter Interface

    /// <summary>
    /// FIR filter COM object interface class.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("85365843-ADA7-48EB-A041-C4E64F0CD7DD")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNOFirFilter
    {
        [PreserveSig]
        int SetSamplerate(int samplerate);

        [PreserveSig]
        int GetSamplerate(out int samplerate);

        [PreserveSig]
        int SetNumberOfTaps(int nTaps);

        [PreserveSig]
        int GetNumberOfTaps(out int nTaps);

        /// <summary>
        /// LPArray passes only a pointer to the first element, and no length travels with it. The
        /// caller therefore has to size the four arrays for whatever the native side reads or
        /// writes.
        /// </summary>
        [PreserveSig]
        int GetCoefficients([MarshalAs(UnmanagedType.LPArray), In] 
                            double[] firLow1, 
                            [MarshalAs(UnmanagedType.LPArray), In] 
                            double[] firLow2, 
                            [MarshalAs(UnmanagedType.LPArray), In] 
                            double[] firHigh1, 
                            [MarshalAs(UnmanagedType.LPArray), In] 
                            double[] firHigh2);

        [PreserveSig]
        int SetCoefficients([MarshalAs(UnmanagedType.LPArray), Out] 
                            double[] firLow1, 
                            [MarshalAs(UnmanagedType.LPArray), Out] 
                            double[] firLow2, 
                            [MarshalAs(UnmanagedType.LPArray), Out] 
                            double[] firHigh1, 
                            [MarshalAs(UnmanagedType.LPArray), Out] 
                            double[] firHigh2, 
                            bool symmetric);

        /// <summary>
        /// Takes two coefficient arrays instead of the four that SetCoefficients takes, with the
        /// same symmetric flag.
        /// </summary>
        [PreserveSig]
        int SetCoefficientsBoth([MarshalAs(UnmanagedType.LPArray), Out] 
                                double[] firLow, 
                            [MarshalAs(UnmanagedType.LPArray), Out] 
                                double[] firHigh, 
                                bool symmetric);

        [PreserveSig]
        int SetMonoOutput(bool mono);

        [PreserveSig]
        int SetVolumes(double vol1, double vol2);

        [PreserveSig]
        int GetVolumes(out double vol1, out double vol2);

        [PreserveSig]
        int RequestBufferSize(int nSamples);

        [PreserveSig]
        int GetBufferSize(out int nSamples);

        [PreserveSig]
        int SetSoftClipKneePoint(double kneePoint);

        [PreserveSig]
        int GetSoftClipKneePoint(out double kneePoint);
    }

    #endregion

    #region BriteMex.SoundCardIO.PcmInputBufferCallback Delegate

    /// <summary>
    /// Define delegate which represents buffer callback of the PcmInput
    /// COM object.
    /// </summary>
    public delegate void PcmInputBufferCallback(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] float[] ch1, 
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] float[] ch2, 
            int size);
    
    #endregion

    #region BriteMex.SoundCardIO.SignalWaveType Enumeration

    /// <summary>
    /// Identify enumerator type which represents the kind of generating signal.
    /// </summary>
    public enum SignalWaveType
    {
        /// <summary>
        /// With default numbering, WAVE_SINE is 0 and the following members count up by one, so
        /// WAVE_SILENCE is 5.
        /// </summary>
        WAVE_SINE,
        WAVE_SQUARE,
        WAVE_SAWTOOTH,
        WAVE_SINESWEEP,
        WAVE_WHITENOISE,
        WAVE_SILENCE,
        /// <summary>
        /// Sinus and Silence are aliases that hold the same values as WAVE_SINE (0) and
        /// WAVE_SILENCE (5). A switch cannot list both names of one value as separate cases.
        /// Enum.ToString on such a value may return either name.
        /// </summary>
        Sinus = WAVE_SINE,
        Silence = WAVE_SILENCE,
    }
    
    #endregion
}
