/*
 * Declares lookups in the Try pattern: each returns whether it succeeded and passes its result
 * out. They give a report element by definition id, default settings for a definition, and a
 * definition provider for an element type.
 */
using System;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    public interface IReportElementProvider : ISingletonInScopeDependency
    {
        bool TryCreateReportElement(string elementDefinitionId, out IReportElement reportElement);
        bool PrepareReportElementSettings(ReportElementDefinition elementDefinition, out ReportElementSettingsVO defaultSettings);
        bool TryGetReportElementProviderType(string elementType, out IReportElementDefinitionProvider definitionProvider);
    }
}
