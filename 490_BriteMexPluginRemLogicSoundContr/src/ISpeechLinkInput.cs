/*
 * Binds a native COM interface by GUID: Deliver passes short sample arrays, InitWav and
 * FinalizeWav bracket a wav file, and each returns its raw status instead of throwing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    [ComImport,
    Guid("FFC08882-CDAC-11CE-8A03-11AA226ECB65"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpeechLinkInput
    {
        [PreserveSig]
        int Deliver([In, MarshalAs(UnmanagedType.LPArray)] short[] samples);
        [PreserveSig]
        int InitWav([In, MarshalAs(UnmanagedType.LPStr)] string path);
        [PreserveSig]
        int FinalizeWav();
    }
}
