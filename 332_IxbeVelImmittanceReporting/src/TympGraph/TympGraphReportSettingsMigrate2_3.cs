/*
 * Upgrades tympanogram graph element settings from version 2 to version 3 by writing four
 * settings. These are the baseline-compensated scale, the non-compensated scale, autoscale and the
 * baseline compensation mode, each set to a fixed default.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class TympGraphReportSettingsMigrate2_3 : ISettingsMigrator
    {
        public string ElementType => TympGraphReportDefinitionProvider.ElementTypeName;

        public int FromVersion => 2;

        public int ToVersion => 3;

        /// <summary>
        /// Every call overwrites these four keys regardless of what they held before. Enum values
        /// are stored as their names through ToString, so readers must parse them back by name.
        /// </summary>
        public void Migrate(IMigratableReportElementSettings settings)
        {
            settings.SetStringSetting("BaselineCompensationScale", VerticalTympScale.Standard.ToString());
            settings.SetStringSetting("NonBaselineCompensationScale", VerticalTympScale.Widened.ToString());
            settings.SetBooleanSetting("Autoscale", true);
            settings.SetStringSetting("BaselineCompensation", BaselineCompensation.Automatic.ToString());
        }       
    }
}
