/*
 * Command that hands the stored overlay tuple, an object and a nullable flag, unchanged to
 * SetOverlaySelection on the process properties. It reports success once that call returns; the
 * tuple's contents are not inspected here.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class OverlaySelectionCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        Tuple<object, bool?> selectedOverlay;

        internal OverlaySelectionCommand(IBusinessLogic logic, IProcessProperties processProperties, Tuple<object, bool?> selectedOverlay)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.selectedOverlay = selectedOverlay;
        }

        public CommandResponse Execute()
        {
            processProperties.SetOverlaySelection(this.selectedOverlay);
            return new CommandResponse(true);
        }
    }
}
