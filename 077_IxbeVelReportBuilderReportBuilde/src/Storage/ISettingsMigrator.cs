using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage
{
    /// <summary>
    ///  This interface can be used to migrate data from older version of report element.
    /// A single migrator can support a wide range of versions.
    /// </summary>
    public interface ISettingsMigrator : ICompositionDependency
    {
        /// <summary>
        /// Element type that this migrator applies to.
        /// </summary>
        string ElementType { get; }
        /// <summary>
        /// FromVersion and ToVersion bound the versions this migrator handles, and they are matched
        /// against IReportElementSettingsProvider.ElementVersion.
        /// </summary>
        int FromVersion { get; }
        int ToVersion { get; }

        void Migrate(IMigratableReportElementSettings settings);
    }
}
