/*
 * Wraps a report element definition and a preview element for display, exposing the definition's
 * type, the preview's display name and an optional context menu. The definition and preview are
 * fixed at construction. The menu collection and its visibility flag are change-notifying values
 * kept by the base class, and only the three-argument constructor builds the menu.
 */
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  public class ReportElementDefinitionViewModel : ViewModelBase
  {
    private readonly ReportElementDefinition _elementDefinition;
    private IReportElement _preview;

    public string ElementType
    {
      get { return _elementDefinition.ElementType; }
    }

    public string Name
    {
      get { return _preview.DisplayName; }
    }

    public ReportElementDefinition ElementDefinition
    {
      get { return _elementDefinition; }
    }

    public IReportElement Preview
    {
      get { return _preview; }
    }

    public bool IsContextMenuVisible
    {
      get { return GetValue<bool>("IsContextMenuVisible"); }
      set { SetValue("IsContextMenuVisible", value); }
    }

    public ContextMenuItemCollection ContextMenuItems
    {
      get { return GetValue<ContextMenuItemCollection>("ContextMenuItems"); }
      private set { SetValue("ContextMenuItems", value); }
    }

    /// <summary>
    /// Leaves ContextMenuItems and IsContextMenuVisible untouched, so no menu is built for this
    /// element.
    /// </summary>
    public ReportElementDefinitionViewModel(ReportElementDefinition elementDefinition, IReportElement preview)
    {
      _elementDefinition = elementDefinition;
      _preview = preview;
    }

    public ReportElementDefinitionViewModel(ReportElementDefinition elementDefinition, IReportElement preview, ICollection<IContextMenuItem> contextMenuItems)
    {
      _elementDefinition = elementDefinition;
      _preview = preview;

      // The collection must exist before InitializeContextMenu runs, because that method adds to
      // it and reads its count.
      ContextMenuItems = new ContextMenuItemCollection();
      InitializeContextMenu(contextMenuItems);
    }

    private void InitializeContextMenu(ICollection<IContextMenuItem> contextMenuItems)
    {
      ContextMenuItems.AddCollection(contextMenuItems);
      // The flag is only ever set to true here; an empty item list leaves it at the base class
      // default.
      if (ContextMenuItems.Count > 0)
      {
        IsContextMenuVisible = true;
      }
    }
  }
}
