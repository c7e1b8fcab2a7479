/*
 * Lists the outcomes a remote call can report, from success through lookup, argument, invocation,
 * timeout and transport failures. The second group adds names with the same numeric values, so
 * RemoteCallStatus.Ok == RemoteCallStatus.Success and a comparison against either name matches.
 */
namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    public enum RemoteCallStatus
    {
        /// <summary>
        /// Zero is the enum default, so a status that was never set reads as UnknownError.
        /// </summary>
        UnknownError = 0,

        Success = 1,

        /// <summary>
        /// Remote instance with the requested type was not found
        /// </summary>
        TargetNotFound = 2,

        /// <summary>
        /// Method of the provided name is not found in the target instance
        /// </summary>
        MethodNotFound = 3,

        /// <summary>
        /// The provided call argument doesn't matches the parameter of the target method.
        /// </summary>
        ArgumentsMismatch = 4,

        InvokationFailed = 5,

        MethodFailed = 6,

        /// <summary>
        /// Remote call request isnt' recieved by the desired target in given time
        /// </summary>
        ResponseTimeout = 7,

        /// <summary>
        /// The call could not be sent or its response not received.
        /// </summary>
        Failed = 8,

        // Names the callers use for the members above.
        Ok = Success,
        Completed = Success,
        NoMatchingMethod = MethodNotFound,
        WrongParameters = ArgumentsMismatch,
        Exception = InvokationFailed,
        RemoteMethodException = MethodFailed,
        Timeout = ResponseTimeout
    }
}
