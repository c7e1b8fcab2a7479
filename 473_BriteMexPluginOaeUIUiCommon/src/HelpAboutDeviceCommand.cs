/*
 * Command that calls ShowAboutDevice on the process properties and reports success once it
 * returns; nothing from that call is checked.
 */
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class HelpAboutDeviceCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal HelpAboutDeviceCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        public CommandResponse Execute()
        {
            this.processProperties.ShowAboutDevice();
            return new CommandResponse(true);
        }
    }
}
