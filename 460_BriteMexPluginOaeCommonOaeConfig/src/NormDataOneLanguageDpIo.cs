namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;

    using BriteMex.Utility;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// The norm data one language dp io.
    /// </summary>
    public class NormDataOneLanguageDpIo : NormDataOneLanguageBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NormDataOneLanguageDpIo"/> class.
        /// </summary>
        public NormDataOneLanguageDpIo()
        {
        }

        /// <summary>
        /// Gets SpecifierString
        /// </summary>
        protected internal override string SpecifierString
        {
            get
            {
                // This fixed text is the specifier the base class uses for this data set; changing
                // it would break matching with stored data.
                return "DpIo";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormDataOneLanguageDpIo"/> class.
        /// </summary>
        /// <param name="configuration">
        /// The configuration.
        /// </param>
        /// <param name="clientType">
        /// The client type.
        /// </param>
        /// <param name="parentNotificationHandler">
        /// The notification handler.
        /// </param>
        public NormDataOneLanguageDpIo(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets NormDatas
        /// </summary>
        [PropertyId(ConfigurationId.NormDatasDpIo)]
        public override List<Tuple<string, NormativeData>> NormDatas
        {
            get
            {
                // The override only exists to carry the NormDatasDpIo property id; getting and
                // setting both pass straight to the base.
                return base.NormDatas;
            }

            set
            {
                base.NormDatas = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // The copy keeps the concrete DpIo type.
            return this.Clone<NormDataOneLanguageDpIo>(this);
        }

        #endregion
    }
}
