/*
 * Code Contracts contract class paired with IMultipageElementDefinitionProvider through
 * ContractClassFor. It implements the four IReportElementDefinitionProvider members explicitly,
 * returning null or false only to satisfy their signatures. The class is abstract and internal, so
 * it cannot be instantiated.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [ContractClassFor(typeof(IMultipageElementDefinitionProvider))]
    internal abstract class IMultipageElementDefinitionProviderContract : IMultipageElementDefinitionProvider
    {
        #region IReportElementDefinitionProvider

        string IReportElementDefinitionProvider.ElementType
        {
            get { return null; }
        }

        IEnumerable<ReportElementDefinition> IReportElementDefinitionProvider.GetDefinitions()
        {
            return null;
        }

        IReportElement IReportElementDefinitionProvider.CreateElement()
        {
            return null;
        }

        bool IReportElementDefinitionProvider.PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return false;
        }

        #endregion
    }
}
