/*
 * View model for the Tymp options dialog. It loads IncludeTymp from the general measurement
 * settings and tells the general selection whenever that flag changes. The flag and its checkbox
 * enable state are kept as named bindable values in the base class, and the dialog reads and
 * writes them by those names.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    using IxbeVel.Immittance.MeasurementSettings.Interface;

    internal class TympOptionsDialogVM : ViewModelBase
    {
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private readonly IGeneralSelection _generalSelection;

        #region Constructor

        public TympOptionsDialogVM(
			IMessenger messenger,
			IGeneralSelection generalSelection,
			IGeneralMeasurementSettings generalMeasurementSettings)
        {
            _generalSelection = generalSelection;
			_generalMeasurementSettings = generalMeasurementSettings;
            // Initialize runs before subscribing, so loading the stored flag does not trigger
            // SelectionChanged through the handler.
            Initialize();
			PropertyChanged += TympOptionsDialogVM_PropertyChanged;
        }

        #endregion

        #region Private Methods

		#region HZ

		private void Initialize()
		{
			IncludeTymp = _generalMeasurementSettings.IncludeTympInAutoSequence;
		}

		#endregion

        #endregion

        /// <summary>
        /// Only IncludeTymp is acted on. The case string must match the name that property passes
        /// to GetValue and SetValue, or changes stop reaching the general selection.
        /// </summary>
        void TympOptionsDialogVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IncludeTymp":
                    _generalSelection.SelectionChanged();
                    break;
            }
        }

        #region Properties

        #region Tymp

		public bool IncludeTymp
		{
			get { return GetValue<bool>("IncludeTymp"); }
			set { SetValue("IncludeTymp", value); }
		}

		public bool TympCheckBoxIsEnabled
		{
			get { return GetValue<bool>("TympCheckBoxIsEnabled"); }
			set { SetValue("TympCheckBoxIsEnabled", value); }
		}

		#endregion

        #endregion

        #region Update properties

        internal void UpdateSettings()
        {
        }

        #endregion
    }
}
