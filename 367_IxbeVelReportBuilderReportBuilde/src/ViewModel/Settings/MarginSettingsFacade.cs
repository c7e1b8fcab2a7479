/*
 * Adds a "Margins" entry to an element's list of settings editors, while the margin values
 * themselves stay on the owning ReportElementSettingsViewModel. Its validity comes from the
 * owner's IsMarginValid. It never reports itself as altered and its ApplyChanges does nothing, so
 * the owner's apply pass never selects it. Margin edits reach the document through the owner's
 * margin properties instead. Display texts come from embedded resources through the nested Lang
 * class.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    [GenerateLangText("Name", "Margins")]
    [GenerateLangText("Description", "Defines margins around the element when in a layout.")]
    public class MarginSettingsFacade : ViewModelBase, IReportElementSettingsEditorViewModel
    {
        /// <summary>
        /// Fixed at construction; AddMarginSettings on the owner passes itself here.
        /// </summary>
        public ReportElementSettingsViewModel Owner { get; private set; }

        public MarginSettingsFacade(ReportElementSettingsViewModel owner)
        {
            Owner = owner;
        }

        public void ApplyChanges()
        {}

        public string Description
        {
            get { return Lang.Description(); }
        }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public void Initialize(IReportElementSettings settings)
        {}

        /// <summary>
        /// Always false, so the owner's apply loop, which requires IsAltered and IsValid, filters
        /// this facade out.
        /// </summary>
        public bool IsAltered
        {
            get { return false; }
        }

        public bool IsValid
        {
            get { return Owner.IsMarginValid; }
        }


        [ExcludeFromCodeCoverage]
        static class Lang
        {
            /// <summary>
            /// Throws InvalidOperationException when the resource key is missing instead of
            /// returning null.
            /// </summary>
            public static string Name()
            {
                string str = _rm.GetString("Name");
                if (str == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return str;
            }
            public static string Description()
            {
                string str = _rm.GetString("Description");
                if (str == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Description");
                return str;
            }
            /// <summary>
            /// The resource base name is the facade's full type name, looked up in its own
            /// assembly.
            /// </summary>
            static private System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.MarginSettingsFacade", typeof(MarginSettingsFacade).Assembly);
        }// Lang
    }
}
