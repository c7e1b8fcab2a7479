/*
 * Builds the application ribbon from the toolbar and menu items handed in by dependency injection.
 * Configure adds one HOME tab, then walks the toolbar items in ascending SortOrder. Each item that
 * has a Category goes into a tab group on that tab as a plain or toggle button, and plain buttons
 * whose Title is in the saved quick-access list are also mirrored there. Menu items are then added
 * in their own SortOrder. ReportBuilderAppViewModel calls Configure from its constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Text;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Common.ApplicationConfiguration.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderApp
{
    public interface IApplicationMenuConfigurer : IDependency
    {
        void Configure();
    }

    [GenerateLangText("TabTitle", "Home")]
    [RegisterType(typeof(IApplicationMenuConfigurer))]
    public class ApplicationMenuConfigurer : IApplicationMenuConfigurer
    {
        private IRibbonBuilder _ribbonBuilder;
        private IReportBuilderToolbarItem[] _toolbarItems;
        private IReportBuilderMenuItem[] _menuItems;
        private readonly ILogger _logger;
        private readonly IApplicationConfiguration _applicationConfiguration;

        public ApplicationMenuConfigurer(IRibbonBuilder ribbonBuilder, IReportBuilderToolbarItem[] toolbarItems, IReportBuilderMenuItem[] menuItems, ILogger logger, IApplicationConfiguration applicationConfiguration)
        {
            _ribbonBuilder = ribbonBuilder;
            _toolbarItems = toolbarItems;
            _menuItems = menuItems;
            _logger = logger;
            _applicationConfiguration = applicationConfiguration;;
        }

        public void Configure()
        {
           _ribbonBuilder.AddTab("HOME", Lang.TabTitle());

            // Items with a null Category are skipped entirely, so they are never type-checked and
            // never raise the unknown-type error below.
            foreach (var item in _toolbarItems.OrderBy(x => x.SortOrder))
            {
                if (item.Category != null)
                {
                    // The upper-cased category is the group id and the original text is its
                    // caption, e.g. Category "Edit" gives group "EDIT". AddTabGroup is called for
                    // every item, so items that share a category call it again with the same id.
                    var tabGroup = item.Category.ToUpper();
                    _ribbonBuilder.AddTabGroup(tabGroup, item.Category, "HOME");
                    if (item is IReportBuilderToolbarButton)
                    {
                        var toolbarButton = (IReportBuilderToolbarButton) item;

                        // The button id is the item's full type name, e.g.
                        // IxbeVel.ReportBuilder.ReportBuilderApp.ToolbarItems.UndoToolbarItem.
                        _ribbonBuilder.AddTabGroupButton(item.GetType().FullName, item.Title, item.LargeIconUri, item.SmallIconUri, toolbarButton.Command, tabGroup);

                        // The saved list is matched by exact, case-sensitive Title text; it is
                        // refilled from the ribbon's quick-access headers when the main window
                        // closes.
                        if (_applicationConfiguration.QuickAccessToolBarItems != null &&
                            _applicationConfiguration.QuickAccessToolBarItems.Count > 0 &&
                            _applicationConfiguration.QuickAccessToolBarItems.Any(a => a == item.Title))
                        {
                            _ribbonBuilder.AddQuickAccessItem(item.Title, item.SmallIconUri,toolbarButton.Command);
                        }
                    }
                    else if (item is IReportBuilderToolbarToggleButton)
                    {
                        var toggleButton = (IReportBuilderToolbarToggleButton)item;
                        _ribbonBuilder.AddTabGroupToggleButton(item.GetType().FullName, item.Title, item.LargeIconUri, item.SmallIconUri, toggleButton.IsCheckedHandler, tabGroup);
                    }
                    else
                    {
                        // A toolbar item of neither kind is logged and stops configuration,
                        // leaving the ribbon partly built.
                        const string exceptionMessage = "Unknown toolbar item type";
                        _logger.WriteError(string.Format("Invalid toolbar item type - {0}", item.ToString()));
                        throw new InvalidOperationException(exceptionMessage);
                    }

                   
                }
            }

            // Menu items have no category filter; each one is added in SortOrder together with its
            // own sub-items.
            foreach (var menuItem in _menuItems.OrderBy(x => x.SortOrder))
            {
                _ribbonBuilder.AddMenuItem(menuItem.GetType().FullName, menuItem.Title, menuItem.SmallIconUri, menuItem.Command, menuItem.MenuItems);
            }
                                            
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Texts come from the resource set named after this class, looked up in the current UI
            /// culture.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilderApp.ApplicationMenuConfigurer", typeof(ApplicationMenuConfigurer).Assembly);

            public static string TabTitle()
            {
                return GetString("TabTitle");
            }

            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                // A missing key throws rather than showing an empty caption.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
