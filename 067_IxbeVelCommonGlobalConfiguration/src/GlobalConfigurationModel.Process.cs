using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    public partial class GlobalConfigurationModel
    {
        /// <summary>
        /// Only the typed commands are processed; any other command is refused.
        /// </summary>
        public void Process(IDomainCommand<GlobalConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }
    }

    public partial class GlobalConfigurationReadModel
    {
        /// <summary>
        /// Nothing to clear: every event replaces the values it carries.
        /// </summary>
        public void Reset()
        {
        }
    }
}
