/*
 * Declares an internal abstract type that implements ISettingsRepository and
 * IGlobalSingletonDependency, with both GetSettings overloads returning null whatever the
 * arguments.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
    // ReSharper disable once InconsistentNaming
    internal abstract class SettingsRepositoryContract : ISettingsRepository, IGlobalSingletonDependency
    {
        // DI Contract
        public ISettings GetSettings(SettingsModelId modelId, bool immediatelyInitialized)
        {
            return null;
        }

        ISettings ISettingsRepository.GetSettings(SettingsModelId modelId)
        {
            return null;
        }
    }
}
