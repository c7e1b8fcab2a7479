/*
 * Command that switches the process properties to single-data view and then selects the stored
 * ear, in that order, reporting success once both setters return.
 */
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class ViewEarCommand : ICommand
    {
        IProcessProperties processProperties;
        Ear ear;

        internal ViewEarCommand(IProcessProperties processProperties, Ear ear)
        {
            this.processProperties = processProperties;
            this.ear = ear;
        }

        public CommandResponse Execute()
        {
            this.processProperties.ViewMode = ViewMode.SingleDataView;
            this.processProperties.SelectedEar = this.ear;

            return new CommandResponse(true);
        }
    }
}
