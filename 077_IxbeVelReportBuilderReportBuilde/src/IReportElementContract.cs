/*
 * Code Contracts contract class bound to IReportElement through ContractClassFor. The interface
 * covers initialization, settings updates, minimum and original size, and display name. Every
 * member here does nothing or returns its type's default, and because the class is abstract it
 * cannot be created.
 */
using System;
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [ContractClassFor(typeof(IReportElement))]
    internal abstract class IReportElementContract : IReportElement
    {
        /// <summary>
        /// Implemented implicitly as a public property, whereas every other member here is an
        /// explicit interface implementation.
        /// </summary>
        public Guid InstanceId
        {
            get { return default(Guid); }
        }

        void IReportElement.Initialize(ReportElementSettingsVO settings)
        {
        }

        void IReportElement.SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        double IReportElement.MinWidth
        {
            get { return default(double); }
        }

        double IReportElement.MinHeight
        {
            get { return default(double); }
        }

        double IReportElement.OriginalWidth
        {
            get { return default(double); }
        }

        double IReportElement.OriginalHeight
        {
            get { return default(double); }
        }

        string IReportElement.DisplayName
        {
            get { return default(string); }
        }
    }
}
