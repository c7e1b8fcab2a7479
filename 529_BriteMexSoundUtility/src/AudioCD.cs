using System;
using System.IO;
using System.Linq;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// The audio CD drives of the machine, for the sound-source choices of the Aud, REM and VSM
    /// players.
    /// </summary>
    public static class AudioCD
    {
        public static char[] GetCDDriveLetters()
        {
            return DriveInfo.GetDrives()
                .Where(drive => drive.DriveType == DriveType.CDRom && drive.Name.Length > 0)
                .Select(drive => char.ToUpperInvariant(drive.Name[0]))
                .ToArray();
        }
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
