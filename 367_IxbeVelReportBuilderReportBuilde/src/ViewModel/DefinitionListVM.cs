/*
 * Builds the palette of report element definitions shown to the user and keeps it current. At
 * construction it asks each provider for its definitions, creates an initialized preview element
 * for each, and groups the view models into categories by tag, then appends stored custom elements
 * under the localized Custom category. Afterwards messenger events drive changes: an added event
 * appends a custom entry, and a deleted event removes the matching entry and drops the Custom
 * category once it is empty. Deleting from a custom entry's context menu only sends a delete
 * request; the list changes when the deleted event comes back. Expand/collapse commands set every
 * category's IsChecked, and the name/icon commands toggle ShowPrview.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement;
using IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using System.Windows.Input;
using IxbeVel.ReportBuilder.ReportBuilder.Storage;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IDefinitionListVM))]
    [GenerateLangText("Custom_Header", "Custom")]
    [GenerateLangText("ShowNameOnly", "Show names only")]
    [GenerateLangText("ShowNamesIcon", "Show names and icon")]
    [GenerateLangText("CollapseAll", "Collapse All")]
    [GenerateLangText("ExpandAll", "Expand All")]
    [GenerateLangText("Delete", "Delete Element")]
    public class DefinitionListVM : ViewModelBase, IDefinitionListVM
    {
        /// <summary>
        /// Backing list behind AllDefinitions; entries are added only through AddDefinition and
        /// removed only in the deleted-event handler.
        /// </summary>
        private readonly ObservableCollection<ReportElementDefinitionViewModel> _allDefinitions = new ObservableCollection<ReportElementDefinitionViewModel>();
        private readonly IObjectFactory<IBoxFormatSettings> _boxSettingsFactory;
        private readonly ICustomElementRepository _customElementRepository;
        private readonly IContextMenuItemFactory _contextMenuItemFactory;
        private readonly IGUIMessenger _messenger;
        private readonly ITracking _tracker;
        private readonly ILogger _logger;

        private void AddDefinition(ReportElementDefinitionViewModel definition)
        {
            _allDefinitions.Add(definition);
        }

        public ICommand AllExpand { get; private set; }
        public ICommand AllCollapse { get; private set; }
        public ICommand ShowNamesCommand { get; private set; }
        public ICommand ShowIconsCommand { get; private set; }

        /// <summary>
        /// True shows names with icons, false shows names only; the constructor starts it at true.
        /// </summary>
        public bool ShowPrview
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// Set only by the expand-all and collapse-all commands, so it reflects the last of those,
        /// not individual category changes.
        /// </summary>
        public bool IsAllCategoryChecked
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public ReadOnlyObservableCollection<ReportElementDefinitionViewModel> AllDefinitions { get; private set; }
        public ObservableCollection<CategoryVM> Categories { get; private set; }
        public string TooltipShowNameOnly => Lang.ShowNameOnly();
        public string TooltipShowNamesIcon => Lang.ShowNamesIcon();
        public string TooltipCollapseAll => Lang.CollapseAll();
        public string TooltipExpandAll => Lang.ExpandAll();
        /// <summary>
        /// Reassigned by every CreateContextMenu call, so it holds the command built for the most
        /// recently created custom entry.
        /// </summary>
        public ICommand DeleteElementCommand { get; private set; }


        public DefinitionListVM(IReportElementDefinitionProvider[] elementDefinitionProviders, IObjectFactory<IBoxFormatSettings> boxSettingsFactory, ICustomElementRepository customElementRepository, IContextMenuItemFactory contextMenuItemFactory, IGUIMessenger messenger, ILogger logger, ITracking tracker)
        {
            _logger = logger;

            logger.WriteVerbose($"Enter DefinitionListVM ctor. No of supplied definition providers = {elementDefinitionProviders.Length}");

            _boxSettingsFactory = boxSettingsFactory;
            _customElementRepository = customElementRepository;
            _contextMenuItemFactory = contextMenuItemFactory;
            _messenger = messenger;
            _tracker = tracker;
           
            // Handlers are registered before the lists are filled, so events can reach this
            // instance from construction on.
            _messenger.Register<CustomElementAddedEvent>(this, HandleCustomElementAddedEvent);
            _messenger.Register<CustomElementDeletedEvent>(this, HandleCustomElementDeletedEvent);
            Categories = new ObservableCollection<CategoryVM>();
            PopulateDefinitionLists(elementDefinitionProviders);
            // The read-only wrapper shares _allDefinitions, so later additions and removals still
            // show through it.
            AllDefinitions = new ReadOnlyObservableCollection<ReportElementDefinitionViewModel>(_allDefinitions);
            AllExpand = new DelegateCommand(this, AllExpandCommandExecuted, AllExpandCommandCanExecute);
            ShowNamesCommand = new DelegateCommand(this, ShowNamesCommandExecuted, ShowNamesCommandCanExecute);
            ShowIconsCommand = new DelegateCommand(this, ShowIconsCommandExecuted, ShowIconsCommandCanExecute);

            AllCollapse = new DelegateCommand(this, AllCollapseCommandExecuted, AllCollapseCommandCanExecute);
            ShowPrview = true;

            logger.WriteVerbose($"Exit DefinitionListVM ctor. No of supplied element definitions added to collection = {AllDefinitions.Count}. No of categories = {Categories.Count}");
        }

        private bool ShowIconsCommandCanExecute() =>
                true;

        private void ShowIconsCommandExecuted() =>
            ShowPrview = true;

        private bool ShowNamesCommandCanExecute() =>
                true;

        private void ShowNamesCommandExecuted()
        {
            ShowPrview = false;
        }

        private bool AllCollapseCommandCanExecute() =>
                true;


        /// <summary>
        /// Unchecks every category, then records the feature use with the tracker.
        /// </summary>
        private void AllCollapseCommandExecuted() {
            foreach (var i in Categories)
            {
                i.IsChecked = false;
            }

            IsAllCategoryChecked = false;
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.DefinitionList, Features.CollapseAll));
        }

        private bool AllExpandCommandCanExecute() =>
                true;
        
        /// <summary>
        /// Checks every category and marks all as checked before recording the feature use.
        /// </summary>
        private void AllExpandCommandExecuted() {

            foreach (var i in Categories)
            {
                i.IsChecked = true;
            }

            IsAllCategoryChecked = true;
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.DefinitionList, Features.CollapseAll));
        }
        /// <summary>
        /// The command parameter arrives as object; anything that is not a
        /// ReportElementDefinitionViewModel is ignored.
        /// </summary>
        private void HandleDeleteElementExecute(object vm)
        {
            if (vm is ReportElementDefinitionViewModel viewModel)
            {
                DeleteCustomElement(viewModel);
            }
        }

        /// <summary>
        /// Builds a custom entry the same way AddCustomElements does: a group-element preview plus
        /// a definition of the custom type whose settings carry the event's Id under
        /// CUSTOMELEMENTID, tagged with the Custom header.
        /// </summary>
        private void HandleCustomElementAddedEvent(CustomElementAddedEvent ev)
        {
            var groupElementDefinitionProvider = new GroupElementDefinitionProvider(_boxSettingsFactory);
            var defaultReportElement = groupElementDefinitionProvider.CreateElement();

            var settings = new ReportElementSettingsVO("JalvetroReportBuilder.ElementDefinitions.Custom", 1)
                .SetStringSetting("CUSTOMELEMENTID", ev.Id);

            var elementDefinition = new ReportElementDefinition(ev.Name, "JalvetroReportBuilder.ElementDefinitions.Custom", settings, new List<string> { Lang.Custom_Header() });

            defaultReportElement.Initialize(elementDefinition.DefaultSettings);

            var contextMenu = CreateContextMenu();
            var definition = CreateDefinitionViewModelWithContextMenu(elementDefinition, defaultReportElement, contextMenu);
            AddDefinition(definition);

            // SingleOrDefault throws if more than one category has the Custom display name; a
            // provider tag equal to the header text also produces a category that matches here.
            var customCategory = Categories.SingleOrDefault(x => x.DisplayName == Lang.Custom_Header());

            // The first custom element added creates the Custom category and appends it to the end
            // of Categories.
            if (customCategory == null)
            {
                customCategory = new CategoryVM(Lang.Custom_Header());
                Categories.Add(customCategory);
            }

            customCategory.AddElementDefinitionVM(definition);
        }

        /// <summary>
        /// Builds a one-item menu with a Delete entry and its icon; only custom entries receive
        /// this menu, provider definitions are built without one.
        /// </summary>
        private ICollection<IContextMenuItem> CreateContextMenu()
        {
            DeleteElementCommand = new DelegateCommand<object>(HandleDeleteElementExecute);

            var deleteContextMenuItem = _contextMenuItemFactory.Create(Lang.Delete(),
                DeleteElementCommand,
                new Uri(@"/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Delete16x16.png", UriKind.Relative));

            var contextMenu = new List<IContextMenuItem>();
            contextMenu.Add(deleteContextMenuItem);
            return contextMenu;
        }

        /// <summary>
        /// The dictionary maps each tag to its single CategoryVM, so categories appear in the order
        /// tags are first met, and a definition with two tags is listed in both categories.
        /// </summary>
        private void PopulateDefinitionLists(IEnumerable<IReportElementDefinitionProvider> elementDefinitionProviders)
        {
            var categories = new Dictionary<string, CategoryVM>();

            foreach (var elementDefinitionProvider in elementDefinitionProviders)
            {
                foreach (var definition in elementDefinitionProvider.GetDefinitions())
                {
                    // A definition whose preview creation, initialization or categorizing throws
                    // is logged and skipped; if the failure comes after AddDefinition, the entry
                    // stays in AllDefinitions.
                    try
                    {
                        var defaultReportElement = elementDefinitionProvider.CreateElement();
                        defaultReportElement.Initialize(definition.DefaultSettings);

                        var definitionViewModel = CreateDefinitionViewModel(definition, defaultReportElement);
                        AddDefinition(definitionViewModel);

                        foreach (var tag in definition.Tags)
                        {
                            CategoryVM category;
                            var found = categories.TryGetValue(tag, out category);

                            if (!found || category == null)
                            {
                                category = new CategoryVM(tag);
                                categories.Add(tag, category);
                                Categories.Add(category);
                            }

                            category.AddElementDefinitionVM(definitionViewModel);
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.TraceException(e);
                    }
                }
            }

            // The same dictionary is passed on, so custom elements join an existing category when
            // a provider tag equals the Custom header text.
            AddCustomElements(categories);
        }

        private ReportElementDefinitionViewModel CreateDefinitionViewModel(ReportElementDefinition definition, IReportElement preview)
        {
            return new ReportElementDefinitionViewModel(definition, preview);
        }

        private ReportElementDefinitionViewModel CreateDefinitionViewModelWithContextMenu(ReportElementDefinition definition, IReportElement preview, ICollection<IContextMenuItem> contextMenuCollection)
        {
            return new ReportElementDefinitionViewModel(definition, preview, contextMenuCollection);
        }

        /// <summary>
        /// Only entries present in the list are handled; the CUSTOMELEMENTID setting is expected to
        /// exist, since First throws otherwise.
        /// </summary>
        private void DeleteCustomElement(ReportElementDefinitionViewModel viewModel)
        {
            if (_allDefinitions.Contains(viewModel))
            {
                var idSetting = viewModel.ElementDefinition.DefaultSettings.GetAllStringSettings().First(s => s.Key == "CUSTOMELEMENTID");
                // Sends the id and display name as a delete request; removal from the list waits
                // for the CustomElementDeletedEvent handled below.
                _messenger.Send(new DeleteElementEvent(idSetting.Value, viewModel.ElementDefinition.DisplayName));
            }
        }

        private void HandleCustomElementDeletedEvent(CustomElementDeletedEvent ev)
        {
            // Matching is by display name, taking the first entry in list order.
            var viewModel = _allDefinitions.FirstOrDefault(x => x.ElementDefinition.DisplayName == ev.DisplayName);

            // The category is touched only when the entry was actually removed from the list.
            if (viewModel != null && _allDefinitions.Remove(viewModel))
            {
                var customCategory = Categories.SingleOrDefault(x => x.DisplayName == Lang.Custom_Header());

                if (customCategory != null)
                {
                    customCategory.RemoveElementDefinitionVM(viewModel);

                    // An emptied Custom category is removed, and the next added custom element
                    // recreates it.
                    if (customCategory.ElementDefinitionVMs.Count == 0)
                    {
                        Categories.Remove(customCategory);
                    }
                }
            }
        }

        /// <summary>
        /// Each repository entry's Value supplies the element's Id and Name; every element gets a
        /// fresh GroupElementDefinitionProvider for its preview.
        /// </summary>
        private void AddCustomElements(Dictionary<string, CategoryVM> alreadyAddedCategories)
        {
            var customElements = _customElementRepository.GetAllElements();

            foreach (var customElement in customElements)
            {
                try
                {
                    var groupElementDefinitionProvider = new GroupElementDefinitionProvider(_boxSettingsFactory);
                    var defaultReportElement = groupElementDefinitionProvider.CreateElement();

                    var settings = new ReportElementSettingsVO("JalvetroReportBuilder.ElementDefinitions.Custom", 1)
                   .SetStringSetting("CUSTOMELEMENTID", customElement.Value.Id);

                    var elementDefinition = new ReportElementDefinition(customElement.Value.Name, "JalvetroReportBuilder.ElementDefinitions.Custom", settings, new List<string> { Lang.Custom_Header() });

                    defaultReportElement.Initialize(elementDefinition.DefaultSettings);

                    var contextMenu = CreateContextMenu();
                    var definition = CreateDefinitionViewModelWithContextMenu(elementDefinition, defaultReportElement, contextMenu);
                    AddDefinition(definition);

                    CategoryVM category;
                    // The first custom element creates and registers the Custom category; later
                    // ones find it in the dictionary and reuse it.
                    var found = alreadyAddedCategories.TryGetValue(Lang.Custom_Header(), out category);

                    if (!found || category == null)
                    {
                        category = new CategoryVM(Lang.Custom_Header());
                        alreadyAddedCategories.Add(Lang.Custom_Header(), category);
                        Categories.Add(category);
                    }

                    category.AddElementDefinitionVM(definition);
                }
                catch (Exception e)
                {
                    _logger.TraceException(e);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        static class Lang
        {
            /// <summary>
            /// Strings are read from the resource set named after this class in its own assembly;
            /// each accessor throws when a key is missing.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.DefinitionListVM", typeof(DefinitionListVM).Assembly);

            public static string Custom_Header()
            {
                string result = _rm.GetString("Custom_Header");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: Custom_Header");
                return result;
            }

            public static string ShowNameOnly()
            {
                string result = _rm.GetString("ShowNameOnly");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: ShowNameOnly");
                return result;
            }

            public static string ShowNamesIcon()
            {
                string result = _rm.GetString("ShowNamesIcon");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: ShowNamesIcon");
                return result;
            }

            public static string CollapseAll()
            {
                string result = _rm.GetString("CollapseAll");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: CollapseAll");
                return result;
            }

            public static string ExpandAll()
            {
                string result = _rm.GetString("ExpandAll");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: ExpandAll");
                return result;
            }

            public static string Delete()
            {
                string result = _rm.GetString("Delete");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: Delete");
                return result;
            }

        }
    }
}
