namespace BriteMex.Plugin.Aud
{
    /// <summary>Error status of the transducers</summary>
    public enum TransducerErrorStatus
    {
        /// <summary>No error</summary>
        NoError,

        /// <summary>A transducer is not available</summary>
        TransducerXisNotAvailable,

        /// <summary>No transducers are available</summary>
        NoTransducersAreAvailable,

        // names the device drivers use for the members above
        NoErrors = NoError,
        Changed = TransducerXisNotAvailable,
        Unavailable = NoTransducersAreAvailable
    }
}
