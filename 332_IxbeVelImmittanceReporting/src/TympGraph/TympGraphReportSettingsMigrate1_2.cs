/*
 * Upgrades stored tympanogram graph element settings from version 1 to version 2. The migration
 * only touches "CurvesPerSideKey": a stored value of 0 becomes 1, and any other value is kept as
 * it is.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    /// <summary>
    /// Registered under ISettingsMigrator. ElementType, FromVersion and ToVersion state which
    /// element and which version step this migrator handles.
    /// </summary>
    [RegisterType(typeof(ISettingsMigrator))]
    public class TympGraphReportSettingsMigrate1_2 : ISettingsMigrator
    {
        public string ElementType => TympGraphReportDefinitionProvider.ElementTypeName;

        public int FromVersion => 1;

        public int ToVersion => 2;

        public void Migrate(IMigratableReportElementSettings settings)
        {
            if (settings.GetIntSetting("CurvesPerSideKey") == 0)
            {
                settings.SetIntSetting("CurvesPerSideKey", 1);
            }
        }       
    }
}
