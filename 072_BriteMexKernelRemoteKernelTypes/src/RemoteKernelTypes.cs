using System;

namespace BriteMex.Kernel.RemoteKernelTypes
{
    // Important! All these types must be kept in sync with the GloballyCallableMethods
    // in remotekernelcallhandler, and the copies in the various interfaces
    // e. g. in remotekernelinterface

    [Serializable()]
    public struct DeviceInfoEx
    {
        /// <summary>
        /// The struct is [Serializable], so binary serialization uses these private field names;
        /// renaming one breaks exchange with a peer built from the older layout.
        /// </summary>
        string name_;
        long serialNo_;
        /// <summary>
        /// The array is held by reference: the constructor and setter store the caller's array, so
        /// later changes to its elements show through, and it may be null.
        /// </summary>
        string[] capabilities_;
        bool connected_;
        string pluginName_;

        /// <summary>
        /// No argument is checked; null strings and a null capabilities array are stored as given.
        /// </summary>
        public DeviceInfoEx(string name, long serialNo, string[] capabilities, bool connected, string pluginName)
        {
            name_ = name;
            serialNo_ = serialNo;
            capabilities_ = capabilities;
            connected_ = connected;
            pluginName_ = pluginName;
        }

        public string Name
        {
            get {
                return name_;
            }
            set {
                name_ = value;
            }
        }
        /// <summary>
        /// Being a struct, copies are independent; setting a property on a copy taken from a
        /// collection or a property leaves the original unchanged.
        /// </summary>
        public long SerialNo
        {
            get {
                return serialNo_;
            }
            set {
                serialNo_ = value;
            }
        }
        public string[] Capabilities
        {
            get {
                return capabilities_;
            }
            set {
                capabilities_ = value;
            }
        }
        public bool Connected
        {
            get {
                return connected_;
            }
            set {
                connected_ = value;
            }
        }
        public string PluginName
        {
            get {
                return pluginName_;
            }
            set {
                pluginName_ = value;
            }
        }
    }

    // This is a copy of the TestLocationsToSearch enumeration in
    // the serial kernel. It is also copied in the various
    // remote interfaces, which are forced to use their own copies
    // to avoid having to reference Kernel.Serial just
    // to get these definitions.
    //
    // It MUST be kept in-sync with all those other definitions!!!
    //
    [Serializable()]
    public enum UserTestLocationsToSearchIn
    {
        /// <summary>
        /// look for tests only in folder created for factory defaults
        /// </summary>
        FactoryDefault,

        /// <summary>
        /// look for tests only in shared settings tests folder
        /// </summary>
        SharedSettings,

        /// <summary>
        /// look for tests only in 'my documents' tests folder
        /// </summary>
        PersonalSettings,

        /// <summary>
        /// look everywhere (in order default, shared, personal)
        /// </summary>
        All,

        /// <summary>
        /// The name the remote kernel (403) uses for All.
        /// </summary>
        AllLocations = All,
    }
}
