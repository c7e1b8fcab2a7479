using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// The audio CD drives of the machine, for the sound-source choices of the Aud, REM and VSM
    /// players, and the disc in the drive chosen: its tracks (read from the table of contents)
    /// and whether a disc is there (CDInserted and CDRemoved while the drive is watched).
    /// </summary>
    public class AudioCD : IDisposable
    {
        /// <summary>Bytes of one second of CD audio: 44100 samples of two 16-bit channels.</summary>
        private const int BytesPerSecond = 44100 * 2 * 2;
        /// <summary>Bytes of one CD sector (1/75 s of audio).</summary>
        private const int BytesPerSector = 2352;
        private const uint IOCTL_CDROM_READ_TOC = 0x00024000;
        private const uint IOCTL_STORAGE_CHECK_VERIFY = 0x002D4800;
        private const uint GENERIC_READ = 0x80000000;
        private const uint FILE_SHARE_READ = 0x1;
        private const uint OPEN_EXISTING = 3;
        private const int MaxTracks = 100;

        private readonly object sync = new object();
        private readonly Timer watch;
        private char drive;
        private TrackData[] tracks;
        private bool discPresent;

        public event EventHandler CDInserted;
        public event EventHandler CDRemoved;

        public AudioCD()
        {
            watch = new Timer(Watch, null, 1000, 1000);
        }

        public static char[] GetCDDriveLetters()
        {
            return DriveInfo.GetDrives()
                .Where(drive => drive.DriveType == DriveType.CDRom && drive.Name.Length > 0)
                .Select(drive => char.ToUpperInvariant(drive.Name[0]))
                .ToArray();
        }

        /// <summary>The playing time of so many bytes of CD audio.</summary>
        public static TimeSpan GetLength(int trackSize)
        {
            return TimeSpan.FromSeconds((double)trackSize / BytesPerSecond);
        }

        /// <summary>
        /// Chooses the drive to read and watch; false when it is no CD drive.
        /// </summary>
        public bool SelectCDDrive(char driveLetter)
        {
            driveLetter = char.ToUpperInvariant(driveLetter);
            if (Array.IndexOf(GetCDDriveLetters(), driveLetter) < 0)
                return false;
            lock (sync)
            {
                drive = driveLetter;
                tracks = null;
                discPresent = IsReady(drive);
            }
            return true;
        }

        /// <summary>Whether a disc is in the chosen drive.</summary>
        public bool IsCDReady()
        {
            char current;
            lock (sync)
                current = drive;
            return current != 0 && IsReady(current);
        }

        /// <summary>Reads the table of contents of the disc again; false when there is none.</summary>
        public bool RefreshContent()
        {
            char current;
            lock (sync)
                current = drive;
            TrackData[] read = current != 0 && IsReady(current) ? ReadToc(current) : null;
            lock (sync)
                tracks = read;
            return read != null;
        }

        /// <summary>
        /// The audio tracks of the disc (data tracks left out), read afresh; null when the drive
        /// holds no disc or no audio track. The REM CD handler (477) calls this.
        /// </summary>
        public ICdContent GetCDContent()
        {
            CdContent content = null;
            if (RefreshContent())
            {
                int numTracks = GetNumTracks();
                for (int track = 1; track <= numTracks; ++track)
                {
                    if (IsAudioTrack(track))
                    {
                        if (content == null)
                            content = new CdContent();
                        content.Add(new CdTrack(null, GetLength(TrackSize(track)), track));
                    }
                }
            }
            return content;
        }

        /// <summary>The tracks of the disc, data tracks included.</summary>
        public int GetNumTracks()
        {
            TrackData[] toc = Toc();
            return toc == null ? 0 : toc.Length;
        }

        public int GetNumAudioTracks()
        {
            TrackData[] toc = Toc();
            return toc == null ? 0 : toc.Count(track => track.IsAudio);
        }

        /// <param name="track">The track number, 1 for the first.</param>
        public bool IsAudioTrack(int track)
        {
            TrackData[] toc = Toc();
            return toc != null && track >= 1 && track <= toc.Length && toc[track - 1].IsAudio;
        }

        /// <summary>The size in bytes of the track's audio (see GetLength).</summary>
        /// <param name="track">The track number, 1 for the first.</param>
        public int TrackSize(int track)
        {
            TrackData[] toc = Toc();
            if (toc == null || track < 1 || track > toc.Length)
                return 0;
            return (toc[track - 1].EndSector - toc[track - 1].StartSector) * BytesPerSector;
        }

        public void Dispose()
        {
            watch.Dispose();
        }

        private TrackData[] Toc()
        {
            lock (sync)
            {
                if (tracks == null && drive != 0 && IsReady(drive))
                    tracks = ReadToc(drive);
                return tracks;
            }
        }

        /// <summary>Raises CDInserted or CDRemoved when the chosen drive gets or loses its disc.</summary>
        private void Watch(object state)
        {
            char current;
            bool was;
            lock (sync)
            {
                current = drive;
                was = discPresent;
            }
            if (current == 0)
                return;
            bool present = IsReady(current);
            if (present == was)
                return;
            lock (sync)
            {
                discPresent = present;
                tracks = null;
            }
            EventHandler handler = present ? CDInserted : CDRemoved;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static bool IsReady(char driveLetter)
        {
            using (SafeFileHandle handle = Open(driveLetter))
            {
                if (handle.IsInvalid)
                    return false;
                uint returned;
                return DeviceIoControl(handle, IOCTL_STORAGE_CHECK_VERIFY, IntPtr.Zero, 0, IntPtr.Zero, 0, out returned, IntPtr.Zero);
            }
        }

        /// <summary>
        /// The tracks of the disc from its table of contents (CDROM_TOC: 4 header bytes, then
        /// 8 bytes per track: reserved, control/adr, track number, reserved, start address as MSF
        /// in the last three bytes), or null when it cannot be read.
        /// </summary>
        private static TrackData[] ReadToc(char driveLetter)
        {
            using (SafeFileHandle handle = Open(driveLetter))
            {
                if (handle.IsInvalid)
                    return null;
                int size = 4 + MaxTracks * 8;
                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    uint returned;
                    if (!DeviceIoControl(handle, IOCTL_CDROM_READ_TOC, IntPtr.Zero, 0, buffer, (uint)size, out returned, IntPtr.Zero))
                        return null;
                    byte[] toc = new byte[size];
                    Marshal.Copy(buffer, toc, 0, size);
                    int first = toc[2], last = toc[3];
                    if (last < first)
                        return null;
                    // One entry per track and the lead-out after the last, whose start ends it.
                    var result = new TrackData[last - first + 1];
                    for (int i = 0; i < result.Length; i++)
                    {
                        int entry = 4 + i * 8;
                        result[i] = new TrackData
                        {
                            IsAudio = (toc[entry + 1] & 0x04) == 0,
                            StartSector = Sector(toc, entry + 5),
                            EndSector = Sector(toc, entry + 8 + 5)
                        };
                    }
                    return result;
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        /// <summary>The sector of a minute/second/frame address; the disc starts 2 seconds (150 frames) in.</summary>
        private static int Sector(byte[] toc, int offset)
        {
            return (toc[offset] * 60 + toc[offset + 1]) * 75 + toc[offset + 2] - 150;
        }

        private static SafeFileHandle Open(char driveLetter)
        {
            return CreateFile(@"\\.\" + driveLetter + ":", GENERIC_READ, FILE_SHARE_READ, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
        }

        private struct TrackData
        {
            public bool IsAudio;
            public int StartSector;
            public int EndSector;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, IntPtr inBuffer, uint inBufferSize, IntPtr outBuffer, uint outBufferSize, out uint bytesReturned, IntPtr overlapped);
    }

    /// <summary>
    /// No filter graph could be built for the sound file's format.
    /// </summary>
    public class SoundFormatException : ApplicationException
    {
        public SoundFormatException()
            : base("The sound file's format cannot be played.")
        {
        }
    }

    /// <summary>
    /// A DirectShow filter of the graph refused to run without a licence (E_LICENSE_REQUIRED).
    /// </summary>
    public class LicenseException : ApplicationException
    {
        public LicenseException()
            : base("A filter of the sound graph requires a licence.")
        {
        }
    }
}
