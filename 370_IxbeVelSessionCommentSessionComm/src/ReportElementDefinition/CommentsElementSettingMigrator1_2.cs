/*
 * Upgrades stored comments element settings from version 1 to 2. The only change is that a
 * ShowGeneralCommentsKey value of false becomes true.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;
using System.Resources;

namespace IxbeVel.SessionComment.SessionCommentPresentation.ReportElementDefinition
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class CommentsElementSettingMigrator1_2 : ISettingsMigrator
    {
        public string ElementType
        {
            get { return CommentsElementDefinitionProvider.ElementTypeName; }
        }

        public int FromVersion => 1;

        public int ToVersion => 2;

        public void Migrate(IMigratableReportElementSettings settings)
        {
            // A value that is already true is left alone, and no other key is touched.
            if (settings.GetBooleanSetting("ShowGeneralCommentsKey") == false)
            {
                settings.SetBooleanSetting("ShowGeneralCommentsKey", true);
            }
        }
    }
}
