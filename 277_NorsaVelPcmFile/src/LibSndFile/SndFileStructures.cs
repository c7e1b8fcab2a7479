using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace NorsaVel.PcmFile.LibSndFile.Structures
{
    // SF_INFO of libsndfile's sndfile.h: sf_count_t frames; int samplerate, channels, format,
    // sections, seekable.
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal struct SF_INFO
    {
        public long frames;
        public int samplerate;
        public int channels;
        public int format;
        public int sections;
        public int seekable;
    } // SF_INFO

    // The format codes of sndfile.h that this library uses: a major format or'ed with a subtype.
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal enum SF_FORMAT
    {
        SF_FORMAT_WAV = 0x010000,
        SF_FORMAT_FLAC = 0x170000,

        SF_FORMAT_PCM_16 = 0x0002,
        SF_FORMAT_PCM_24 = 0x0003,
        SF_FORMAT_PCM_32 = 0x0004,
        SF_FORMAT_PCM_U8 = 0x0005,
        SF_FORMAT_FLOAT = 0x0006
    } // SF_FORMAT
}
