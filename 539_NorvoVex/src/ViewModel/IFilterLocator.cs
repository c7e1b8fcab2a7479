using System;

namespace NorvoVex.ViewModel
{
  /// <summary>
  /// Functionality provided to ViewModels
  /// </summary>
  public interface IMainViewModelEvents
  {
    /// <summary>
    /// Carries no arguments, so a listener that needs the new filter state has to read it back from
    /// the headers itself.
    /// </summary>
    event Action ColumnHeaderFiltersChanged;
    /// <summary>
    /// The argument is the header whose popup opened or closed.
    /// </summary>
    event Action<IColumnHeaderLocator> IsHeaderPopupOpenChanged;
    void RaiseColumnHeaderFiltersChanged();
    void RaiseIsHeaderPopupOpenChanged(IColumnHeaderLocator columnHeaderVM);
  }

  /// <summary>
  /// Public interface allows abritary filters to be applied without requiring a reference to the original project.
  /// </summary>
  public interface IFilterLocator
  {
    /// <summary>Filter string if this column header filter is active</summary>
    string FilterText { get; }

    /// <summary>If the filter needs applying when doing a search</summary>
    bool IsActive { get; set; }
  }
}
