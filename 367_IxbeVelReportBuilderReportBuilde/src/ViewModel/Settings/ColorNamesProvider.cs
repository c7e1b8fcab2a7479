/*
 * Lists the WPF predefined colors by reflecting over the static properties of
 * System.Windows.Media.Colors. It returns them either as names sorted alphabetically or as Color
 * values sorted by their string form. The second type is an abstract implementation of
 * IReportElementSettingsViewModel whose members do nothing or return false.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Media;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    public static class ColorNamesProvider
    {
        public static List<string> GetColors()
        {
            var lst = new List<string>();
            // Each public static property of Colors is one named color, so the property name is
            // the color name.
            foreach (var type in typeof(System.Windows.Media.Colors).GetProperties())
            {
                lst.Add(type.Name);
            }
            lst.Sort();
            return lst;
        }

        public static List<System.Windows.Media.Color> GetColorInstances()
        {
            var lst = new List<System.Windows.Media.Color>();
            foreach (var type in typeof(System.Windows.Media.Colors).GetProperties())
            {
                // The properties are static, so GetValue is called with a null target.
                lst.Add((System.Windows.Media.Color)type.GetValue(null, null));
            }
            // Sorting uses Color.ToString(), the hex form such as #FFFF0000, not the name. This
            // list therefore does not line up index by index with GetColors.
            return lst.OrderBy(x => x.ToString()).ToList();
        }
    }

    /// <summary>
    /// Every member returns false or has an empty body.
    /// </summary>
    abstract class IReportElementSettingsViewModelContract : IReportElementSettingsViewModel
    {
        bool IReportElementSettingsViewModel.SettingsApplied { get { return false; } }
        public bool IsDirty(ReportElementSettingsVO settingsVo)
        {
            return false;
        }
        void IReportElementSettingsViewModel.Initialize(ReportElementId elementId) { }
        void IReportElementSettingsViewModel.AddMarginSettings() { }
        void IReportElementSettingsViewModel.UnregisterListeners() { }
    }

}
