/*
 * Supplies the localized user-interface strings for OpenFileToolbarItem from a ResourceManager
 * over that class's assembly. Each accessor looks up one fixed key. When the resource is absent it
 * throws InvalidOperationException instead of returning null, so a missing entry surfaces at first
 * use, such as when the toolbar reads Title. Only the error description takes an argument, which
 * is substituted into its format string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Solnotia.GndFileStorage.ToolbarItem
{
    [ExcludeFromCodeCoverage]
    static class Lang
    {
        /// <summary>
        /// Created once, when Lang is first used. If no resources exist under this base name in
        /// that assembly, GetString throws MissingManifestResourceException rather than returning
        /// null.
        /// </summary>
        static ResourceManager _rm = new ResourceManager("IxbeVel.Gnd.GndFileStorage.ToolbarItem.OpenFileToolbarItem", typeof(OpenFileToolbarItem).Assembly);

        public static string ToolbarTitle()
        {
            // The lookup uses the current UI culture and falls back through parent cultures to the
            // neutral resources. A null result means no culture has the key.
            string val = _rm.GetString("ToolbarTitle");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ToolbarTitle");
            }
            return val;
        }

        public static string Category()
        {
            string val = _rm.GetString("Category");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: Category");
            }
            return val;
        }

        public static string OpenDialogTitle()
        {
            string val = _rm.GetString("OpenDialogTitle");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: OpenDialogTitle");
            }
            return val;
        }

        public static string OpenDialogFilter()
        {
            string val = _rm.GetString("OpenDialogFilter");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: OpenDialogFilter");
            }
            return val;
        }

        public static string ErrorLoadingDataMessageBoxTitle()
        {
            string val = _rm.GetString("ErrorLoadingDataMessageBoxTitle");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ErrorLoadingDataMessageBoxTitle");
            }
            return val;
        }

        public static string ErrorLoadingDataMessageBoxDescription(object arg0)
        {
            string val = _rm.GetString("ErrorLoadingDataMessageBoxDescription");
            if (val == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ErrorLoadingDataMessageBoxDescription");
            }
            // arg0 replaces {0}. For example, the text "Error loading data: {0}" with the message
            // "Access denied" gives "Error loading data: Access denied". A stored text that uses
            // {1} or higher throws FormatException.
            return String.Format(val, arg0);
        }
    }
}
