#region Using directives


#endregion //Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Categories for failures reported by configuration operations. NoError is pinned to zero so a
    /// default-initialised value means success; the other members take the following values in
    /// order, so inserting one in the middle shifts every later value seen by clients.
    /// </summary>
    public enum ErrorCategory
    {
        /// <summary>
        /// no error
        /// </summary>
        NoError = 0,
        /// <summary>
        /// range error
        /// </summary>
        RangeError,
        /// <summary>
        /// invalid argument error
        /// </summary>
        ArgumentError,
        /// <summary>
        /// index out of range
        /// </summary>
        IndexOutOfRangeError,
        /// <summary>
        /// null reference error
        /// </summary>
        NullReferenceError,
        /// <summary>
        /// error if service cannot perform the given task
        /// </summary>
        InvalidOperationError,
        /// <summary>
        /// error when string length is out of range
        /// </summary>
        StringLengthOutOfRangeError,
        /// <summary>
        /// Something unknown happened
        /// </summary>
        UnknownError
    }

    /// <summary>
    /// Defines specific client types
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// The client type is a client
        /// </summary>
        Client,
        /// <summary>
        /// The client type is a server
        /// </summary>
        Server,
        /// <summary>
        /// The client type is a local client reading from file
        /// </summary>
        ClientReadLocal,
        /// <summary>
        /// The configurator client (OaeConfiguration built without a configuration); like the server it keeps its own values
        /// </summary>
        Configurator,
        /// <summary>
        /// The options plug-in of the kernel's configuration dialog; it keeps its own values
        /// </summary>
        GnoffkaOptionPlugin,
        /// <summary>
        /// The plug-in's test modality adapters; they keep their own values
        /// </summary>
        Plugin
    }

    /// <summary>
    /// Defines the available configuration clients. Kernel configuration is the client that holds all presets.
    /// Configuration is the configuration client that is used from the user interface and that is the data holder during a OAE measurement.
    /// </summary>
    public enum ConfigurationClientType
    {
        /// <summary>
        /// The client is the configuration client that holds all presets and is given to the
        /// performance objects when a measurement is started.
        /// </summary>
        KernelConfiguration,
        /// <summary>
        /// the configuration client that is used from the user interface and that is the data holder during an OAE measurement.
        /// </summary>
        Configuration
    }

}
