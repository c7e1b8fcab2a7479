using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System;

namespace IxbeVel.Pmm.ReurConfigurationModel.Interface {
	/// <summary>
	/// This class identifies the configuration.
	/// </summary>
	public class ReurConfigurationId : ConfigurationModelId {
		/// <summary>
		/// Accessor for the id.
		/// </summary>
		public static ReurConfigurationId UniqueId {
			// Lazy<T> defaults to thread-safe creation, so every caller gets the same instance,
			// built once on first access rather than at type load.
			get { return TheId.Value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ReurConfigurationId() : base(Guid.Parse("CACDB270-80BF-45EB-B7C5-BFE158C6106A"), new ViewSettingsCategory()) { }

		/// <summary>
		/// The id of this configuration.
		/// </summary>
		private static readonly Lazy<ReurConfigurationId> TheId = new Lazy<ReurConfigurationId>(() => new ReurConfigurationId());
	}
}
