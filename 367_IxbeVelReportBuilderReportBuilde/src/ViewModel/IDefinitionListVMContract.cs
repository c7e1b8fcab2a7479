/*
 * Abstract stub explicitly implementing IDefinitionListVM whose AllDefinitions returns null.
 */
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    abstract class IDefinitionListVMContract : IDefinitionListVM
    {
        ReadOnlyObservableCollection<ReportElementDefinitionViewModel> IDefinitionListVM.AllDefinitions => default;
    }
}
