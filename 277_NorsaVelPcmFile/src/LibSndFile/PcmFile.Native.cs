/*
 * Loads the native libsndfile library and declares the P/Invoke entry points that the reader and
 * writer code call. On Windows, the first use of DllMethods runs its static constructor, which
 * calls EmbedLibSndfile.Ensure. Ensure writes the embedded DLL bytes that match the process
 * bitness into a fresh temp folder and loads them with LoadLibrary, so later DllImport lookups of
 * libsndfile-1.dll can find that module already loaded. EmbedLibSndfile holds the single loader
 * under a lock, and Free unloads it and deletes the temp copy. The enums hold the open modes and
 * sf_command codes that are passed straight to the library.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using NorsaVel.PcmFile.LibSndFile.Structures;

namespace NorsaVel.PcmFile.LibSndFile
{
    /// <summary>
    /// Owns one temp copy of a native DLL and the handle returned by loading it; the copy sits in
    /// its own GUID-named folder, so separate instances get separate paths.
    /// </summary>
    internal class EmbedNativeDll
    {
        /// <summary>
        /// Returns IntPtr.Zero when the load fails; the constructor stores that value as is, and
        /// Dispose then skips both the unload and the file cleanup.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.Winapi)]
        static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string dllToLoad);  

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Module handle from LoadLibrary: zero until loaded and zero again after Dispose. Dispose
        /// checks it to decide whether there is anything to unload and delete.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Full path of the written DLL; its parent directory is the GUID folder that Dispose
        /// removes.
        /// </summary>
        private string _tempDllPath;
        /// <summary>
        /// Set on the first Dispose call, so the explicit call and the finalizer run the cleanup at
        /// most once between them.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Writes data to temp/guid/libraryName and loads it from there. libraryName has to match
        /// the name used in the DllImport attributes for the imports to bind to this module. Throws
        /// if the folder or the file cannot be written.
        /// </summary>
        public EmbedNativeDll(byte[] data, string libraryName)
        {
            var tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempDir);
            _tempDllPath = Path.Combine(tempDir, libraryName);

            File.WriteAllBytes(_tempDllPath, data);
            _handle = LoadLibrary(_tempDllPath);
        }



        /// <summary>
        /// Unloads the module before deleting, because Windows keeps a loaded DLL file locked. It
        /// then deletes the file and its now-empty folder. Any exception is swallowed, so a failed
        /// delete never escapes, not even from the finalizer.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Marked before the cleanup starts, so a re-entrant or repeated call returns at once
            // instead of freeing the handle twice.
            _disposed = true;
          
            try
            { 
                if (_handle != IntPtr.Zero)
                {
                    FreeLibrary(_handle);
                    _handle = IntPtr.Zero;
                    File.Delete(_tempDllPath);
                    Directory.Delete(Path.GetDirectoryName(_tempDllPath));
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs the same cleanup when the owner never called Dispose, so the temp copy is still
        /// removed when the object is collected.
        /// </summary>
        ~EmbedNativeDll()
        {
            Dispose();
        }
    }

    /// <summary>
    /// Process-wide holder of the one loaded libsndfile copy; _mutex serialises Ensure and Free so
    /// two threads cannot both extract and load the DLL.
    /// </summary>
    internal static class EmbedLibSndfile
    {
        static EmbedNativeDll _instance = null;
        static object _mutex = new object();

        public static void Ensure()
        {
            lock (_mutex)
            {
                // Only Windows loads the embedded DLL; elsewhere the system's libsndfile is
                // loaded by name (NorsaVel.PcmFile.dll.config maps the name).
                if (_instance != null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return;
                }
                // Picks the x64 or x86 binary to match the process, since a process can only load
                // a DLL of its own bitness; for example, a 64-bit process gets libsndfile_1_x64
                // written out as libsndfile-1.dll.
                _instance = new EmbedNativeDll(Environment.Is64BitProcess ? NativeDlls.libsndfile_1_x64 : NativeDlls.libsndfile_1_x86, "libsndfile-1.dll");
            }
        }

        /// <summary>
        /// Unloads the library and clears the slot, so a later Ensure call extracts a fresh copy.
        /// DllMethods' static constructor runs only once per process, so it does not make that
        /// later call itself.
        /// </summary>
        public static void Free()
        {
            lock (_mutex)
            {
                if (_instance == null)
                {
                    return;
                }
                _instance.Dispose();
                _instance = null;
            }
        }
    }

    /// <summary>
    /// P/Invoke declarations over the libsndfile C API, all cdecl, with managed arrays passed as
    /// native buffers. sf_readf_float and sf_readf_double count in frames (one sample per channel),
    /// while sf_write_short, sf_write_int and sf_write_double count in single samples, as the C
    /// signatures above them show.
    /// </summary>
    internal static class DllMethods
    {
        /// <summary>
        /// Runs before the first call into any import declared here, which ensures the embedded DLL
        /// is loaded before the runtime resolves libsndfile-1.dll.
        /// </summary>
        static DllMethods()
        {
            EmbedLibSndfile.Ensure();
        }

        // SNDFILE* sf_open(const char *path, int mode, SF_INFO* sfinfo);
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr sf_open(string path, OpenMode mode, ref SF_INFO sf_info);

        // int sf_close(SNDFILE *sndfile)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int sf_close(IntPtr sndfilePtr);

        // sf_count_t 	sf_readf_float (SNDFILE *sndfile, float *ptr, sf_count_t frames)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_readf_float(IntPtr sndfilePtr, [Out] float[] buffer, long frames);

        // sf_count_t 	sf_readf_double (SNDFILE *sndfile, double *ptr, sf_count_t frames)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_readf_double(IntPtr sndfilePtr, [Out] double[] buffer, long frames);

        // sf_count_t 	sf_read_raw (SNDFILE *sndfile , void *ptr , sf_count_t bytes)

        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_read_raw(IntPtr sndfilePtr, [Out] byte[] buffer, long bytes);

        // sf_count_t sf_write_raw (SNDFILE *sndfile, const void *ptr, sf_count_t bytes)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_write_raw(IntPtr sndfilePtr, [In] byte[] buffer, long bytes);

        // sf_count_t sf_write_short (SNDFILE *sndfile, const short *ptr, sf_count_t items)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_write_short(IntPtr sndfilePtr, [In] short[] buffer, long frames);
                        
        // sf_count_t 	sf_write_int (SNDFILE *sndfile, const int *ptr, sf_count_t items)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_write_int(IntPtr sndfilePtr, [In] int[] buffer, long frames);

        // sf_count_t 	sf_write_double (SNDFILE *sndfile, const double *ptr, sf_count_t items)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_write_double(IntPtr sndfilePtr, [In] double[] buffer, long frames);

        // int 	sf_command (SNDFILE *sndfile, int command, void *data, int datesize)
        [DllImport("libsndfile-1.dll", EntryPoint = "sf_command", CallingConvention = CallingConvention.Cdecl)]
        private static extern int sf_command_native(IntPtr sndfilePtr, SFC command, ref double data, int datasize);

        /// <summary>
        /// Wraps the native sf_command for commands whose data is one double, passing that double's
        /// address; datasize is its byte size, 8. The int result is widened to long.
        /// </summary>
        internal static long sf_command(IntPtr sndfilePtr, SFC command, ref double data, int datasize)
        {
            return sf_command_native(sndfilePtr, command, ref data, datasize);
        }

        // const char * 	sf_version_string (void)
        [DllImport("libsndfile-1.dll", EntryPoint = "sf_version_string", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr sf_version_string_native();

        /// <summary>
        /// Copies the library's version text into a managed string. The native pointer is not
        /// freed, because the library owns that string.
        /// </summary>
        internal static string sf_version_string()
        {
            return Marshal.PtrToStringAnsi(sf_version_string_native());
        }

        // sf_count_t 	sf_seek (SNDFILE *sndfile, sf_count_t frames, int whence)
        [DllImport("libsndfile-1.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long sf_seek(IntPtr sndfilePtr, long frames, int whence);
        // SF_RDWR = (SFM_READ | SFM_WRITE)

    } // DllMethods

    namespace Structures
    {
        /// <summary>
        /// Mode flags for sf_open; SFM_RDWR is the bitwise OR of read and write, 0x10 | 0x20 =
        /// 0x30.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        internal enum OpenMode
        {
            SFM_READ = 0x10,
            SFM_WRITE = 0x20,
            SFM_RDWR = 0x30
        } // OpenModes

        /// <summary>
        /// Command codes for sf_command. The values are passed straight into the native call, so
        /// each one must equal the library's own number for that command.
        /// </summary>
        [Flags]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        internal enum SFC
        {
            SFC_GET_LIB_VERSION = 0x1000,
            SFC_GET_LOG_INFO = 0x1001,
            SFC_GET_CURRENT_SF_INFO = 0x1002,

            SFC_GET_NORM_DOUBLE = 0x1010,
            SFC_GET_NORM_FLOAT = 0x1011,
            SFC_SET_NORM_DOUBLE = 0x1012,
            SFC_SET_NORM_FLOAT = 0x1013,
            SFC_SET_SCALE_FLOAT_INT_READ = 0x1014,
            SFC_SET_SCALE_INT_FLOAT_WRITE = 0x1015,

            SFC_GET_SIMPLE_FORMAT_COUNT = 0x1020,
            SFC_GET_SIMPLE_FORMAT = 0x1021,

            SFC_GET_FORMAT_INFO = 0x1028,

            SFC_GET_FORMAT_MAJOR_COUNT = 0x1030,
            SFC_GET_FORMAT_MAJOR = 0x1031,
            SFC_GET_FORMAT_SUBTYPE_COUNT = 0x1032,
            SFC_GET_FORMAT_SUBTYPE = 0x1033,

            SFC_CALC_SIGNAL_MAX = 0x1040,
            SFC_CALC_NORM_SIGNAL_MAX = 0x1041,
            SFC_CALC_MAX_ALL_CHANNELS = 0x1042,
            SFC_CALC_NORM_MAX_ALL_CHANNELS = 0x1043,
            SFC_GET_SIGNAL_MAX = 0x1044,
            SFC_GET_MAX_ALL_CHANNELS = 0x1045,

            SFC_SET_ADD_PEAK_CHUNK = 0x1050,
            SFC_SET_ADD_HEADER_PAD_CHUNK = 0x1051,
            SFC_SET_ADD_DITHER_ON_WRITE = 0x1070,
            SFC_SET_ADD_DITHER_ON_READ = 0x1071,

            SFC_UPDATE_HEADER_NOW = 0x1060,
            SFC_SET_UPDATE_HEADER_AUTO = 0x1061,

            SFC_FILE_TRUNCATE = 0x1080,
            SFC_SET_RAW_START_OFFSET = 0x1090,

            SFC_SET_DITHER_ON_WRITE = 0x10A0,
            SFC_SET_DITHER_ON_READ = 0x10A1,
            SFC_GET_DITHER_INFO_COUNT = 0x10A2,
            SFC_GET_DITHER_INFO = 0x10A3,

            SFC_GET_EMBED_FILE_INFO = 0x10B0,

            SFC_SET_CLIPPING = 0x10C0,
            SFC_GET_CLIPPING = 0x10C1,

            SFC_GET_INSTRUMENT = 0x10D0,
            SFC_SET_INSTRUMENT = 0x10D1,

            SFC_GET_LOOP_INFO = 0x10E0,

            SFC_GET_BROADCAST_INFO = 0x10F0,
            SFC_SET_BROADCAST_INFO = 0x10F1,

            SFC_GET_CHANNEL_MAP_INFO = 0x1100,
            SFC_SET_CHANNEL_MAP_INFO = 0x1101,

            SFC_RAW_DATA_NEEDS_ENDSWAP = 0x1110,

            /* Support for Wavex Ambisonics Format */
            SFC_WAVEX_SET_AMBISONIC = 0x1200,
            SFC_WAVEX_GET_AMBISONIC = 0x1201,

            /* Note: SF_AMBISONIC_NONE and SF_AMBISONIC_B_FORMAT are the only
            **       valid parameters for setting the ambisonic format.
            ** Using SF_AMBISONIC_NONE resets the format to the default which
            ** is Channel Order: SF_AMBISONIC_ORDER_FUMA,
            ** Normalization:    SF_AMBISONIC_NORM_FUMA
            **
            ** When getting the ambisonic format, in the case of the format
            ** being set to SF_AMBISONIC_NONE, the format actually used by
            ** the read/write code will be returned (ie either
            ** SF_AMBISONIC_B_FORMAT with SN3D normalisation, or
            ** SF_AMBISONIC_B_FORMAT with FUMA normalisation.
            */

            SFC_SET_VBR_ENCODING_QUALITY = 0x1300,
            /// <summary>
            /// WriteFlac sends this right after sf_open and before any samples are written.
            /// </summary>
            SFC_SET_COMPRESSION_LEVEL = 0x1301,

            SFC_TEST_IEEE_FLOAT_REPLACE = 0x6001
        }
    } // Structures
} // LibSnd
