/*
 * Code Contracts class for IDataFieldValue in which only DisplayName carries a condition, a
 * non-blank name; Initialize, SettingsUpdated, ValueChanged and Value place no conditions on
 * implementers.
 */
using System;
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField
{
    [ContractClassFor(typeof(IDataFieldValue))]
    abstract class IDataFieldValueContract : IDataFieldValue
    {
        void IDataFieldValue.Initialize(ReportElementSettingsVO settings)
        {
        }

        void IDataFieldValue.SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        event EventHandler IDataFieldValue.ValueChanged
        {
            add { }
            remove { }
        }

        object IDataFieldValue.Value
        {
            get
            {
                return default(object);
            }
        }

        string IDataFieldValue.DisplayName
        {
            get
            {
                // Null, empty and whitespace-only names all break this postcondition.
                Contract.Ensures(!String.IsNullOrWhiteSpace(Contract.Result<string>()));
                return default(string);
            }
        }
    }
}
