/*
 * Gives command handlers the single TE configuration model, which is looked up once from the
 * view-settings configuration repository by TeConfigurationId.UniqueId.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel
{
	[RegisterType(typeof(ICommandModelRepository<TeConfigurationId>))]
	public class TeConfigurationModelRepository : ICommandModelRepository<TeConfigurationId>, IGlobalSingletonDependency
	{
		#region Own 

		private ICommandModel<TeConfigurationId, IDomainCommand<TeConfigurationId>> _teConfigurationModel;

		#endregion
		#region Construction

		public TeConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
		{
			// The cast throws InvalidCastException if the repository returns an object that does
			// not implement this command interface.
			_teConfigurationModel = (ICommandModel<TeConfigurationId, IDomainCommand<TeConfigurationId>>)configurationRepository.GetConfigurationModel(TeConfigurationId.UniqueId);
		}

		#endregion
		#region ICommandModelRepository

		/// <summary>
		/// aggregateId is ignored, and every call returns the same instance that was cached in the
		/// constructor.
		/// </summary>
		public ICommandModel<TeConfigurationId, IDomainCommand<TeConfigurationId>> GetCommandModel(TeConfigurationId aggregateId)
		{
			return _teConfigurationModel;
		}

		#endregion
	}
}
