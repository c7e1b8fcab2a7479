namespace BriteMex.Plugin
{
    using System;
    using System.Collections.Generic;

    public class IsConfigurationTypeSupportedEventArgs : EventArgs
    {
        /// <summary>
        /// Kept by reference, not copied. A lazy sequence is evaluated again on each enumeration.
        /// </summary>
        private readonly IEnumerable<string> consumedConfigurationTypes;
        private bool isConfigurationTypeSupported;

        public IsConfigurationTypeSupportedEventArgs(
            IEnumerable<string> consumedConfigurationTypes,
            bool isConfigurationTypeSupported)
        {
            this.consumedConfigurationTypes = consumedConfigurationTypes;
            this.isConfigurationTypeSupported = isConfigurationTypeSupported;
        }

        /// <summary>
        /// Gets the collection of configuration types that a plugin may consume.
        /// </summary>
        /// <value>Collection of configuration types that a plugin may consume.</value>
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get { return consumedConfigurationTypes; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether plugin accepts any of the given configuration types.
        /// </summary>
        /// <value>Whether the configuration type is supported or not.</value>
        public bool IsConfigurationTypeSupported
        {
            get
            {
                return this.isConfigurationTypeSupported;
            }

            set
            {
                // Handlers share one instance, so the last handler to set the flag decides the
                // result the raiser sees.
                this.isConfigurationTypeSupported = value;
            }
        }
    }
}
