/*
 * Code Contracts class for IMultipageReportElement that places conditions only on Parent and
 * Children; the remaining IReportElement members have empty bodies or return default values just
 * so the abstract class compiles.
 */
using System;

using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage
{
    [ContractClassFor(typeof(IMultipageReportElement))]
    abstract class MultipageReportElementContract : IMultipageReportElement
    {
        double IMultipageReportElement.ActualHeight
        {
            // ActualHeight carries no condition, so a zero or negative height is not excluded
            // here; 0.0 only satisfies the compiler.
            get { return 0.0; }
        }

        Guid IReportElement.InstanceId
        {
            get { return default(Guid); }
        }


        public IMultipageReportElement Parent
        {
            get
            {
                // A root of a page structure returns null; any non-null parent must be a different
                // object, so the contract rules out an element naming itself as its parent.
                Contract.Ensures(
                    Contract.Result<IMultipageReportElement>() == null
                    || Contract.Result<IMultipageReportElement>() != this);
                return default(IMultipageReportElement);
            }
        }

        ICollection<IMultipageReportElement> IMultipageReportElement.Children
        {
            get
            {
                // Declares that the returned collection is not reference-equal to this element;
                // there is no non-null condition, so a null Children collection is not excluded
                // here.
                Contract.Ensures(Contract.Result<ICollection<IMultipageReportElement>>() != this);
                return default(ICollection<IMultipageReportElement>);
            }
        }

        void IReportElement.Initialize(ReportElementSettingsVO settings)
        {
        }

        void IReportElement.SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        double IReportElement.MinWidth
        {
            get
            {
                return default(double);
            }
        }
        

        
        double IReportElement.MinHeight
        {
            get
            {
                return default(double);
            }
        }
        

        double IReportElement.OriginalWidth
        {
            get
            {
                return default(double);
            }
        }

        double IReportElement.OriginalHeight
        {
            get
            {
                return default(double);
            }
        }
        
        string IReportElement.DisplayName
        {
            get
            {
                return default(string);
            }
        }
    }
}
