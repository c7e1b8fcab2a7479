namespace BriteMex.Plugin
{
    /// <summary>
    /// The NotificationWithId to use for sending notifications to another module.
    /// </summary>
    public sealed class NotificationWithId : INotificationWithId
    {
        private readonly int _destinationModuleId;
        private readonly NotificationId _id;
        private readonly NotificationInfo _info;

        /// <summary>
        ///     Initialize a new instance of the <see cref="NotificationWithId" />.
        /// </summary>
        /// <param name="moduleId">The destination module id.</param>
        /// <param name="id">The id of the other module.</param>
        public NotificationWithId(int moduleId, NotificationId id)
        {
            _destinationModuleId = moduleId;
            // id is a NotificationId value; the destination module is given only by moduleId.
            _id = id;
            // This is always a default NotificationInfo, and that class is immutable, so
            // CreateIfNotInstantiated is always false for instances built here.
            _info = new NotificationInfo();
        }
        /// <summary>
        /// The id of destination module
        /// </summary>
        public int DestinationModuleId
        {
            get { return _destinationModuleId; }
        }
        /// <summary>
        /// The id of the other module
        /// </summary>
        public NotificationId Id
        {
            get { return _id; }
        }

        /// <summary>
        /// The notification info to use when sending a notification to another module.
        /// </summary>
        public NotificationInfo Info
        {
            get { return _info; }
        }

        /// <summary>
        /// Indicates if the destination module must create itself when it is not instantiated.
        /// </summary>
        public bool CreateIfNotInstantiated
        {
            get { return Info.CreateIfNotInstantiated; }
        }
    }

    /// <summary>
    /// The NotificationInfo to use when sending a NotificationWithId to another module (see <see cref="INotificationWithId"/>).
    /// </summary>
    public sealed class NotificationInfo
    {
        private readonly bool _createIfNotInstantiated;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationInfo"/> class. 
        /// </summary>
        /// <param name="createIfNotInstantiated">a bool which is true if the other module must create itself or false if it must be instantiated, p ex by the startup sequence.((gtestinterface.xml).</param>
        public NotificationInfo(bool createIfNotInstantiated = false)
        {
            // Fixed at construction. There is no setter, so a different choice needs a new
            // instance.
            _createIfNotInstantiated = createIfNotInstantiated;
        }

        /// <summary>
        /// This boolean indicates if the sender object wants the destination module (if not instantiated) to create itself or is the sender is already aware that the destination module already is instantiated.
        /// </summary>
        public bool CreateIfNotInstantiated
        {
            get { return _createIfNotInstantiated; }
        }
    }
}
