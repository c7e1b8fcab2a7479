/*
 * Code Contracts contract class for ISettingsMigrator, which exposes an element type and a from
 * and to version. Its Migrate method takes an IMigratableReportElementSettings and returns void,
 * so any result stays in that object.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage
{
    [ContractClassFor(typeof(ISettingsMigrator))]
    internal abstract class ISettingsMigratorContract : ISettingsMigrator
    {
        string ISettingsMigrator.ElementType
        {
            get { return default(string); }
        }

        int ISettingsMigrator.FromVersion
        {
            get { return default(int); }
        }

        int ISettingsMigrator.ToVersion
        {
            get { return default(int); }
        }

        void ISettingsMigrator.Migrate(IMigratableReportElementSettings settings)
        {
        }
    }
}
