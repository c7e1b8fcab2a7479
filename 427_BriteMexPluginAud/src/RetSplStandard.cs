using System;
using System.Linq;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Enum for retsplStandard defined in ACP core
    /// </summary>
    public enum RetSplStandard
    {
        /// <summary>
        /// Define Ret-SPL standard as ANSI S3.6-2004 from Equipment Under Test 
        /// </summary>
        ANSI,

        /// <summary>
        /// Define Ret-SPL standard as IEC 389-2001 from Equipment Under Test 
        /// </summary>
        IEC,

        /// <summary>
        /// Define Ret-SPL standard as Custom, possibly defined in software. 
        /// </summary>
        Custom,
        // names the demo and manual devices use
        TransSpeciTrueRetspl = 3,
        // names the audiometer driver (413) uses
        Ansi = ANSI,
        Iec = IEC,
        Japan = 20480,
        // names the audio device (421) uses
        Ansi3006 = ANSI,
        Ieee389 = 20482,
        // names 432 uses (other version) for the portable speech RETSPL table, no counterpart
        NotSet = 28672, RetSplHeadSet = 28673, RetSplSpeakerStand = 28674
    }
}
