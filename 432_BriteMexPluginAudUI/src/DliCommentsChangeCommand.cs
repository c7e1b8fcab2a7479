/*
 * Sends the left and right comment strings held in Tag to the service as a DLI data change of type
 * Comments.
 */
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud.UI {
    class DliCommentsChangeCommand : ServiceCommandEx {
        public DliCommentsChangeCommand(AudService service) : base(service) { }

        public override void Execute() {
            var leftAndRightString = (ILeftAndRightString) Tag;
            // The two leading arguments are null, so only the Comments modify type and the strings
            // are supplied.
            var dataChange = new DLIDataChange(
                null, null,
                DataModifyType.Comments, leftAndRightString);
            service.ModifyData(dataChange);
        }
    }
}
