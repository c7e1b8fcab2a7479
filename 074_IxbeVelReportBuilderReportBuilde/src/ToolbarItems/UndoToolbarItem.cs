/*
 * Supplies the Undo button for the ribbon: a toolbar button whose Command is WPF's built-in Undo
 * command, with captions read from its own resource set. SortOrder 1 puts it first among the
 * toolbar items shown here. If its Category text matches Redo's, both land in the same tab group.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderApp.ToolbarItems
{


    [GenerateLangText("Title", "Undo")]
    [GenerateLangText("Category", "Edit")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class UndoToolbarItem : IReportBuilderToolbarButton
    {
        /// <summary>
        /// This is a routed command, so the focused element that handles Undo performs it, not this
        /// class.
        /// </summary>
        public ICommand Command { get; private set; }

        public string Category
        {
            get { return Lang.Category(); }
        }

        public string LargeIconUri
        {
            get
            {
                return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilderApp;component/Resources/Undo.png";
            }
        }

        public string SmallIconUri
        {
            get
            {
                return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilderApp;component/Resources/Undo.png";
            }
        }

        /// <summary>
        /// Lower SortOrder values are added earlier; with Redo at 2, Undo comes first in a shared
        /// group.
        /// </summary>
        public int SortOrder
        {
            get { return 1; }
        }

        public string Title
        {
            get { return Lang.Title(); }
        }

        public UndoToolbarItem()
        {
            Command = ApplicationCommands.Undo;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilderApp.ToolbarItems.UndoToolbarItem", typeof(UndoToolbarItem).Assembly);

            public static string Title()
            {
                return GetString("Title");
            }

            public static string Category()
            {
                return GetString("Category");
            }

            /// <summary>
            /// A missing key throws InvalidOperationException. Because Title and Category are read
            /// during ribbon configuration, that exception stops the configuration.
            /// </summary>
            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
