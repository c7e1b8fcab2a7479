using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class PmmConfigurationModelRepositoryTests
    {
        /// <summary>
        /// The PMM configuration's command model repository (138), found by the DI scan, hands out
        /// the PMM configuration model that the configuration repository holds.
        /// </summary>
        [Test]
        public void RepositoryGivesThePmmConfigurationModel()
        {
            using (var session = new ModuleSession("IxbeVel.Pmm.PmmConfigurationModel.dll", "ValdaVan.Modules.Common.ConfigurationRepository.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var repository = session.Container.Resolve<ICommandModelRepository<PmmConfigurationId>>();

                var model = session.Container.Resolve<IConfigurationRepository<ViewSettingsCategory>>().GetConfigurationModel(PmmConfigurationId.UniqueId);
                Assert.AreSame(model, repository.GetCommandModel(PmmConfigurationId.UniqueId));
            }
        }
    }
}
