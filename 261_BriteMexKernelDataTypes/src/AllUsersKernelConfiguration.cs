namespace BriteMex.Kernel.Data.Types
{
    using System.Xml.Serialization;

	using BriteMex.Plugin;

	/// <summary>
    /// This class converts to and from generic code in AllUsersKernelConfiguration
    /// </summary>
    public class AllUsersKernelConfiguration : BriteMex.Plugin.IGeneralConfiguration
    {
        /// <summary>
        /// Starts with a fresh configuration, so Configuration and TheConfiguration return an
        /// object even before a value is assigned.
        /// </summary>
        private TheAllUsersKernelConfiguration _configuration = new TheAllUsersKernelConfiguration();

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public object Configuration
        {
            get { return _configuration; }
            // Both properties share this one field, so a value set through either is seen through
            // the other. Assigning an object of any other type throws InvalidCastException.
            set { _configuration = (TheAllUsersKernelConfiguration)value; }
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// For backwards compability Only
        /// </summary>
        /// <value>The configuration.</value>
        [XmlIgnore]
        public TheAllUsersKernelConfiguration TheConfiguration
        {
            get { return _configuration; }
            set { _configuration = value; }
        }

        /// <summary>
        /// As this interface is for the all users configuration, this property will always return null.
        /// </summary>
        /// <value>The personal settings.</value>
        /// <returns>Always null.</returns>
        public object PersonalSettings
        {
            get { return null; }

            // ReSharper disable ValueParameterNotUsed
            set { }

            // ReSharper restore ValueParameterNotUsed
        }
	}
}
