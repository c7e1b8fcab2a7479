/*
 * Both Process overloads refuse every domain command, whichever id type addresses it, by throwing
 * InvalidOperationException with the command's text.
 */
using System;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.PmmConfigurationModel
{
    public partial class PmmConfigurationModel
    {
        /// <summary>
        /// The Pmm configuration takes no commands; any command is refused.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Commands addressed by the Pmm configuration id are refused the same way as those
        /// addressed by the general configuration id.
        /// </summary>
        public void Process(IDomainCommand<PmmConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }
    }
}
