/*
 * Acts as a rotation editor with no state of its own. It shows a localized name and description,
 * reports itself as never altered and always valid, and does nothing in Initialize or
 * ApplyChanges.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    [GenerateLangText("Name", "Rotation")]
    [GenerateLangText("Description", "Defines how many degrees the element should be rotated.")]
    [ExcludeFromCodeCoverage]
    public class RotationSettingFacade : ViewModelBase, IReportElementSettingsEditorViewModel
    {
        /// <summary>
        /// The owning settings view model, stored as given; nothing in this class reads it.
        /// </summary>
        public ReportElementSettingsViewModel Owner { get; private set; }

        public RotationSettingFacade(ReportElementSettingsViewModel owner)
        {
            Owner = owner;
        }

        #region IDefaultValuesReportElementSettingsEditor

        /// <summary>
        /// Writes nothing. With IsAltered always false and IsValid always true, this editor never
        /// reports pending changes.
        /// </summary>
        public void ApplyChanges()
        {
        }

        #endregion IDefaultValuesReportElementSettingsEditor

        #region IReportElementSettingsEditorViewModel

        /// <summary>
        /// Read from resources on every get, so a missing resource makes Lang throw
        /// InvalidOperationException.
        /// </summary>
        public string Description
        {
            get { return Lang.Description(); }
        }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        /// <summary>
        /// Ignores the settings object; no value is read or kept.
        /// </summary>
        public void Initialize(IReportElementSettings settings)
        {
        }

        public bool IsAltered
        {
            get { return false; }
        }

        public bool IsValid
        {
            get { return true; }
        }

        #endregion IReportElementSettingsEditorViewModel

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.RotationSettingFacade", typeof(RotationSettingFacade).Assembly);

            public static string Name() { return GetText("Name"); }

            public static string Description() { return GetText("Description"); }

            private static string GetText(string key)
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
