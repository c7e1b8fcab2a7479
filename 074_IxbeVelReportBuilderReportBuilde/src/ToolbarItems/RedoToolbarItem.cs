/*
 * Supplies the Redo button for the ribbon: a plain toolbar button, in the category named by its
 * Category resource, that raises WPF's built-in Redo command. Its SortOrder of 2 places it after
 * Undo, which has 1, because the menu configurer adds toolbar items in ascending order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderApp.ToolbarItems
{
    [GenerateLangText("Title", "Redo")]
    [GenerateLangText("Category", "Edit")]
    [RegisterType(typeof(IReportBuilderToolbarItem))]
    public class RedoToolbarItem : IReportBuilderToolbarButton
    {
        /// <summary>
        /// ApplicationCommands.Redo is a routed command, so the focused element that handles it
        /// performs the redo; this class holds no undo state.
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
                // The large and small icons use the same image, addressed by a WPF pack URI into
                // this assembly's Resources folder.
                return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilderApp;component/Resources/Redo.png";
            }
        }

        public string SmallIconUri
        {
            get
            {
                return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilderApp;component/Resources/Redo.png";
            }
        }

        public int SortOrder
        {
            get { return 2; }
        }

        public string Title
        {
            // Title and Category are looked up on every read, so they follow the current UI
            // culture and throw if the resource key is missing.
            get { return Lang.Title(); }
        }

        public RedoToolbarItem()
        {
            Command = ApplicationCommands.Redo;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilderApp.ToolbarItems.RedoToolbarItem", typeof(RedoToolbarItem).Assembly);

            public static string Title()
            {
                return GetString("Title");
            }

            public static string Category()
            {
                return GetString("Category");
            }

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
