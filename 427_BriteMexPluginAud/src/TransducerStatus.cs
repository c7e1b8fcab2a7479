namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// status of the transducer
    /// </summary>
    public enum TransducerStatus
    {
        /// <summary>
        /// transducer not available
        /// </summary>
        NotPresent,

        /// <summary>
        /// transducer is not calibrated but available
        /// </summary>
        NotCalibrated,

        /// <summary>
        /// transducer is available ans calibrated (= ok)
        /// </summary>
        OK,
        // names the demo and manual devices use
        Connected = OK, Ok = OK,
        // names the audiometer driver (413) uses
        PortableCalibration = 20480,
        // names the Sparc/Dragonfly driver (420) uses
        TransducertypeNotCalibrated = 20481,
        // names the Itera/Xeta driver (418) uses
        NoTransducer = NotPresent,
        // names the audio device (421) uses: a transducer it may use (Headset) is one that is available (OK)
        Headset = OK,
    }
}
