/*
 * Exposes every report element definition as a read-only observable collection that bindings can
 * watch but not change.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IDefinitionListVM : IDependency
    {
        ReadOnlyObservableCollection<ReportElementDefinitionViewModel> AllDefinitions { get; }
    }
}
