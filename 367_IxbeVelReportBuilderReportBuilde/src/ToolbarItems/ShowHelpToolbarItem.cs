/*
 * Exposes a single help action both as a toolbar button and as a menu item, in the Help category
 * at sort order 117. It holds no logic of its own. The command is taken from the shared report
 * template commands at construction, so whether it can run and what it does are decided by that
 * command. Title and category are read from the class's resources on every access.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Storage;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    [GenerateLangText("Title", "Help")]
    [GenerateLangText("Category", "Help")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    [RegisterType(typeof(IReportBuilderMenuItem))]
    public class ShowHelpToolbarItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
    {
        private IReportTemplateCommands _reportTemplateCommands;

        public ICommand Command { get; private set; }

        public string Title => Lang.Title();

        public string Category => Lang.Category();

        public string SmallIconUri => 
            "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Help.png";

        public string LargeIconUri => 
            "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Help.png";

        public int SortOrder => 117;

        public ShowHelpToolbarItem(IReportTemplateCommands reportTemplateCommands)
        {
            _reportTemplateCommands = reportTemplateCommands;
            // The command is captured once, so a later replacement of ShowHelpCommand on the
            // shared object is not picked up.
            Command = _reportTemplateCommands.ShowHelpCommand;
        }

        /// <summary>
        /// Returns null rather than an empty collection, so the menu entry supplies no child items.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IMenuItem> MenuItems => null;

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// A missing Title or Category key throws InvalidOperationException when the
            /// corresponding property is read.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.ShowHelpToolbarItem",
                typeof(ShowHelpToolbarItem).Assembly);

            public static string Title()
            {
                var val = _rm.GetString("Title");
                if (val == null)
                    throw new System.InvalidOperationException(
                        "Could not find string resource with key: Title");
                return val;
            }

            public static string Category()
            {
                var val = _rm.GetString("Category");
                if (val == null)
                    throw new System.InvalidOperationException(
                        "Could not find string resource with key: Category");
                return val;
            }
        }
    }
}
