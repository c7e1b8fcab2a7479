/*
 * Requests EVER and, in InterpretArgs, copies Args entries 1 through 4 into string properties,
 * also parsing the first one into a Version through FwConvert.ToVersion.
 */
using System;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class EVER_Command : ArgsReplyCommand
    {
        public EVER_Command()
            : base("EVER", "VER", 3, 2000)
        {
        }

        /// <summary>
        /// Args[0] is never read, and the reply must hold at least five entries or the indexing
        /// fails.
        /// </summary>
        public override void InterpretArgs()
        {
            VersionString = Args[1];
            Version = FwConvert.ToVersion(VersionString);
            LinkTimeDate = Args[2];
            Copyright = Args[3];
            HardwareVersion = Args[4];
        }

        public string VersionString { get; private set; }
        public Version Version { get; private set; }
        public string LinkTimeDate { get; private set; }
        public string Copyright { get; private set; }
        public string HardwareVersion { get; private set; }
    }
}
