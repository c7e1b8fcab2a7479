using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IDefinitionListVM
    {
        ReadOnlyObservableCollection<ReportElementDefinitionViewModel> AllDefinitions { get; }
    }
}
