/*
 * Code Contracts contract class attached to IReportElementDefinitionProvider through
 * ContractClassFor. Its explicit implementations of ElementType, GetDefinitions, CreateElement and
 * PrepareCreateElement return null or false only to satisfy the signatures. As an abstract
 * internal class, it cannot be instantiated and is not visible outside its assembly.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [ContractClassFor(typeof(IReportElementDefinitionProvider))]
    internal abstract class IReportElementDefinitionProviderContract : IReportElementDefinitionProvider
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
