/*
 * Adds the Ungroup button to the Arrange category of the report builder toolbar at sort order 20.
 * The button owns no behaviour. Its command is the grouping handler's UngroupCommand, read once at
 * construction, so that handler decides when ungrouping is available and what it does. Only a
 * small icon is supplied.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
    [GenerateLangText("Title", "Ungroup")]
    [GenerateLangText("Category", "Arrange")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class UngroupToolbarItem : IReportBuilderToolbarButton
    {
        public string Title => Lang.Title();

        public int SortOrder => 20;

        public string Category => Lang.Category();
        public string SmallIconUri => 
            "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ungroup.png";

        /// <summary>
        /// Null means no large image is offered for this button.
        /// </summary>
        public string LargeIconUri => null;

        public ICommand Command { get; private set; }
        public UngroupToolbarItem(IGroupingHandler groupingHandler)
        {
            Command = groupingHandler.UngroupCommand;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// A missing Title or Category resource key throws InvalidOperationException when the
            /// corresponding property is read.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.UngroupToolbarItem",
                typeof(UngroupToolbarItem).Assembly);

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
