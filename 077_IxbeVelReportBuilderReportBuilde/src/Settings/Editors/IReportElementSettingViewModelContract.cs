/*
 * Code Contracts class for IReportElementSettingsEditorViewModel in which every getter returns
 * default and Initialize and ApplyChanges are empty, so it declares no conditions: a null display
 * name or description, or a null settings object, is not excluded here.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor( typeof ( IReportElementSettingsEditorViewModel ) )]
    abstract class IReportElementSettingViewModelContract : IReportElementSettingsEditorViewModel
    {
        string IReportElementSettingsEditorViewModel.DisplayName
        {
            get
            {
                return default ( string );
            }
        }

        string IReportElementSettingsEditorViewModel.Description
        {
            get
            {
                return default ( string );
            }
        }

        bool IReportElementSettingsEditorViewModel.IsAltered
        {
            get
            {
                return default ( bool );
            }
        }

        bool IReportElementSettingsEditorViewModel.IsValid
        {
            get
            {
                return default ( bool );
            }
        }

        /// <summary>
        /// No precondition is placed on the settings passed in, and nothing here demands that
        /// Initialize be called before ApplyChanges.
        /// </summary>
        void IReportElementSettingsEditorViewModel.Initialize ( IReportElementSettings settings )
        {            
        }

        void IReportElementSettingsEditorViewModel.ApplyChanges ()
        {            
        }
    }
}
