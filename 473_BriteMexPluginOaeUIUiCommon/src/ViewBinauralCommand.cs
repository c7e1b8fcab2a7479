/*
 * Command that sets the process properties to the binaural view mode and reports success once the
 * setter returns; the selected ear is left as it was.
 */
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class ViewBinauralCommand : ICommand
    {
        IProcessProperties processProperties;

        internal ViewBinauralCommand(IProcessProperties processProperties)
        {
            this.processProperties = processProperties;
        }

        public CommandResponse Execute()
        {
            this.processProperties.ViewMode = ViewMode.BinauralView;

            return new CommandResponse(true);
        }
    }
}
