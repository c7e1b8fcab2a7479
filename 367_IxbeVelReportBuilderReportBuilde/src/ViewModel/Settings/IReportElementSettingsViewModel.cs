/*
 * Declares the settings editor for one report element. Initialize binds it to an element id, and
 * AddMarginSettings adds margin settings. IsDirty compares the given settings object with it,
 * SettingsApplied reports whether the settings were applied, and UnregisterListeners detaches its
 * listeners when the editor is finished.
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
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    public interface IReportElementSettingsViewModel : IDependency
    {
        bool SettingsApplied { get; }
        void Initialize(ReportElementId elementId);
        void AddMarginSettings();
        void UnregisterListeners();
        bool IsDirty(ReportElementSettingsVO settingsVo);
    }
}
