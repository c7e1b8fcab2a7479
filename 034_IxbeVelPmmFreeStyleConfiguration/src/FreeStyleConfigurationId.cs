/*
 * Identifies the free-style configuration by a fixed GUID in the view settings category, and
 * provides one shared instance.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface
{
	using System;
	using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

	public class FreeStyleConfigurationId : ConfigurationModelId
	{
		public static FreeStyleConfigurationId UniqueId => TheId.Value;
		/// <summary>
		/// Lazy's default mode builds this instance only once, even under concurrent first access.
		/// </summary>
		private static readonly Lazy<FreeStyleConfigurationId> TheId = new Lazy<FreeStyleConfigurationId>(() => new FreeStyleConfigurationId());

		public FreeStyleConfigurationId() : base(new Guid("BDA56080-6B9A-46B7-8FD7-B186E6EAC211"),
			new ViewSettingsCategory())
		{
		}
	}
}
