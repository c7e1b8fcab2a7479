namespace BriteMex.Drivers.Silabs
{
    /// <summary>
    /// State reported by the device, written by the token handler as replies arrive and read by
    /// the commands that asked for it (CommonCommand.SetSharedMembers). Device drivers derive
    /// from it for their own reply data.
    /// </summary>
    public class SharedMembers
    {
        /// <summary>
        /// The licence is read in 16 blocks of 8 bytes (NLD replies).
        /// </summary>
        public const int LicenseBlockCount = 16;

        public DSPDevice dspDevice;
        public DSPDisk dspDisk;
        public SilabsDevice silabsDevice;
        public SilabsDisk silabsDisk;

        public byte[] LicenseData = new byte[LicenseBlockCount * 8];

        /// <summary>
        /// Last self-test code from RDY, INR or INE; 0 means no error.
        /// </summary>
        public int selfTestErrorCode;
        public string selfTestErrorStr = string.Empty;

        /// <summary>
        /// Set when the signal processor restarted or reported an error that a restart cures; the
        /// next Execute reconnects first.
        /// </summary>
        public bool CheckDspRestart;

        public bool coolDownMute;
    }
}
