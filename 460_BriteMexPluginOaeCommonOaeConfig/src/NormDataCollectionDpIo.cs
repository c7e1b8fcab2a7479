namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;

    using BriteMex.Utility;

    /// <summary>
    /// The norm data collection dp io.
    /// </summary>
    public class NormDataCollectionDpIo : NormDataCollectionBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NormDataCollectionDpIo"/> class.
        /// </summary>
        public NormDataCollectionDpIo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormDataCollectionDpIo"/> class.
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
        public NormDataCollectionDpIo(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The create language.
        /// </summary>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The <see cref="NormDataOneLanguageBase"/>.
        /// </returns>
        protected internal override NormDataOneLanguageBase CreateLanguage(string language)
        {
            // Each language entry shares this collection's configuration and client type but gets
            // no handler. Its Index comes from GetLanguageIx, the same index the view options use
            // to fetch remote data.
            return new NormDataOneLanguageDpIo(this.configuration, this.clientType, null) { Index = GetLanguageIx(language), LanguageCode = language };
        }

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // The copy is made as NormDataCollectionDpIo, so Clone on the base type returns this
            // subclass.
            return this.Clone<NormDataCollectionDpIo>(this);
        }

        #endregion
    }
}
