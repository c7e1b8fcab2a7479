// Stands in for the DirectShowTLB interop library: the DirectShow class ids, interfaces and pin helpers the sound graphs use (no DirectShow runtime exists here).
using System;
using System.Collections;
using System.Runtime.InteropServices;
using MSVidCtlLib;

namespace DirectShowTLB
{
    public static class Clsid
    {
        public static readonly Guid FilterGraph = new Guid("E436EBB3-524F-11CE-9F53-0020AF0BA770");
        public static readonly Guid DMOWrapperFilter = new Guid("94297043-BD82-4DFD-B0DE-8177739C6D20");
        // the filters 512's FileRecorderGraph builds its recording graph from
        public static readonly Guid NullRenderer = new Guid("C1F400A4-3F08-11D3-9F0B-006008039E37");
        public static readonly Guid WavDest = new Guid("3C78B8E2-6C4D-11D1-ADE2-0000F8754B99");
        public static readonly Guid FileWriter = new Guid("8596E5F0-0DA5-11D0-BD21-00A0C911CE86");
        // the Infinite Pin Tee filter the REM hit-box listening graph (490) splits the capture with
        public static readonly Guid InfTee = new Guid("F8388A40-D5BB-11D0-BE5A-0080C706568E");
        // the filters 524's VideoPlayerGraph plays an AVI file through
        public static readonly Guid AviSplitter = new Guid("1B544C20-FD0B-11CE-8C63-00AA0044B51E");
        public static readonly Guid VideoMixingRenderer9 = new Guid("51B4ABF3-748F-4E3B-A276-C828330E926A");
    }

    /// <summary>
    /// The graph's clock (IMediaFilter): a live capture graph runs without a reference clock.
    /// Its slots in COM order (IPersist.GetClassID, Stop, Pause, Run, GetState) up to SetSyncSource.
    /// </summary>
    [ComImport, Guid("56A86899-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaFilter
    {
        void GetClassID(out Guid pClassID);

        void Stop();

        void Pause();

        void Run(long tStart);

        void GetState(int dwMilliSecsTimeout, out int filtState);

        void SetSyncSource([MarshalAs(UnmanagedType.Interface)] object pClock);
    }

    /// <summary>
    /// COM result codes the graphs compare exceptions against.
    /// </summary>
    public static class WinErr
    {
        public const int E_FAIL = unchecked((int)0x80004005);
    }

    public static class DMOCategory
    {
        public static readonly Guid AudioDecoder = new Guid("57F2DB8B-E6BB-4513-9D43-DCD2A6593125");
    }

    /// <summary>
    /// Filter graph event codes (EC_*).
    /// </summary>
    public enum EventCode
    {
        None = 0x00,
        Complete = 0x01,
        Paused = 0x0E,
        DeviceLost = 0x1F
    }

    [ComImport, Guid("00855B90-CE1B-11D0-BD4F-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileSinkFilter2
    {
        void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, [MarshalAs(UnmanagedType.IUnknown)] object pmt);

        void SetMode(int dwFlags);
    }

    [ComImport, Guid("56A868A6-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileSourceFilter
    {
        void Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, ref MSVidCtlLib._AMMediaType pmt);
    }

    [ComImport, Guid("52D6F586-9F0F-4824-8FC8-E32CA04930C2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDMOWrapperFilter
    {
        void Init(ref Guid clsidDMO, ref Guid catDMO);
    }

    [ComImport, Guid("54C39221-8380-11D0-B3F0-00AA003761C5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMAudioInputMixer
    {
        // the interface's first slots, in their COM order, up to the mix level that 512 sets
        void put_Enable(bool fEnable);

        void get_Enable(out bool pfEnable);

        void put_Mono(bool fMono);

        void get_Mono(out bool pfMono);

        void put_MixLevel(double level);
    }

    [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyBag
    {
        void Write([MarshalAs(UnmanagedType.LPWStr)] string pszPropName, ref object pVar);
    }

    /// <summary>
    /// Pin lookups on a filter.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The index-th pin of the given direction, or null.
        /// </summary>
        public static void GetPin(IBaseFilter filter, _PinDirection direction, int index, out IPin pin)
        {
            pin = null;
            IEnumPins pins;
            filter.EnumPins(out pins);
            IPin candidate;
            uint fetched;
            while (true)
            {
                pins.Next(1, out candidate, out fetched);
                if (fetched == 0 || candidate == null)
                    break;
                _PinDirection candidateDirection;
                candidate.QueryDirection(out candidateDirection);
                if (candidateDirection == direction && index-- == 0)
                {
                    pin = candidate;
                    break;
                }
                Marshal.ReleaseComObject(candidate);
            }
            Marshal.ReleaseComObject(pins);
        }

        /// <summary>
        /// The input pins of the filter that are audio input mixers (a capture device's lines).
        /// </summary>
        public static void EnumMixerPins(IBaseFilter filter, out ArrayList mixerPins)
        {
            mixerPins = new ArrayList();
            IEnumPins pins;
            filter.EnumPins(out pins);
            IPin candidate;
            uint fetched;
            while (true)
            {
                pins.Next(1, out candidate, out fetched);
                if (fetched == 0 || candidate == null)
                    break;
                _PinDirection direction;
                candidate.QueryDirection(out direction);
                if (direction == _PinDirection.PINDIR_INPUT && candidate is IAMAudioInputMixer)
                    mixerPins.Add(candidate);
                else
                    Marshal.ReleaseComObject(candidate);
            }
            Marshal.ReleaseComObject(pins);
        }
    }
}

namespace DirectShowTLB
{
    /// <summary>
    /// The mixing matrix of the multi-channel mixer filter ("JALVETRO MultiChannelMixer"): the gain
    /// from each input channel to each output channel. Its interface id is not known here.
    /// </summary>
    public interface IMultiChannelMixer
    {
        /// <summary>
        /// 0 routes each input to the output of the same index, 1 restores the filter's defaults.
        /// </summary>
        void SetToDefault(int nLine);

        void SetMixerGain(float gain, int inputChannel, int outputChannel);
    }
}
