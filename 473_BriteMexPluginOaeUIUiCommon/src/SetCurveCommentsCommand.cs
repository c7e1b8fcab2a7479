/*
 * Command that stores curve comments through the process properties, first making sure the data of
 * the tuple's ear can be edited.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.LowLevelUtility;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    internal class SetCurveCommentsCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        Tuple<Ear, int, string> comment;

        internal SetCurveCommentsCommand(IBusinessLogic logic, IProcessProperties processProperties, Tuple<Ear, int, string> comment)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.comment = comment;
        }

        public CommandResponse Execute()
        {
            // OpenForEdit with false is tried first. Only when it returns false does the dialog
            // for that ear appear, owned by ExceptionHandler.Owner. Confirming calls OpenForEdit
            // with true, whose result is not checked, and then saves the comment. Cancelling or
            // closing the dialog returns success without saving.
            if (!this.logic.OpenForEdit(processProperties.DataType, comment.Item1, false))
            {
                NewActionDialog dialog = new NewActionDialog(this.comment.Item1);
                bool? startNew = dialog.JalvetroShowDialogNonTopMost(ExceptionHandler.Owner);
                if (startNew.HasValue && startNew.Value)
                {
                    this.logic.OpenForEdit(processProperties.DataType, comment.Item1, true);
                }
                else
                {
                    return new CommandResponse(true);
                }
            }

            this.processProperties.SetCurveComments(this.comment);

            return new CommandResponse(true);
        }
    }
}
