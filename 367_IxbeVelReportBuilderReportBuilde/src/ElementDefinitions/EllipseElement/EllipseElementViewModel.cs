/*
 * Holds the view state of an ellipse element, whose only formatting is a box-format set read from
 * settings. Initialize or SettingsUpdated must run before EndEdit, because EndEdit builds on the
 * stored _settings and would throw on null. Editing is tracked by a flag. BeginEdit sets it.
 * EndEdit raises SettingsEdited with the updated settings and then clears it. The cancel path
 * clears it without raising anything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.EllipseElement
{
    [RegisterType(typeof(IEllipseElementViewModel))]
    [RegisterResource("ElementDefinitions/EllipseElement/Resources.xaml")]
    [GenerateLangText("DisplayName", "Ellipse")]
    public class EllipseElementViewModel : ViewModelBase, IEllipseElementViewModel
    {
        /// <summary>
        /// A new Guid is made in the constructor, so it is unique per view model and is not taken
        /// from settings.
        /// </summary>
        public Guid InstanceId { get; private set; }

		/// <summary>
		/// Kept in the base class's value store under "IsEditing"; the private setter leaves only
		/// the edit methods able to change it.
		/// </summary>
		public bool IsEditing
		{
			get { return GetValue<bool>("IsEditing"); }
			private set { SetValue("IsEditing", value); }
		}

        /// <summary>
        /// These start as NaN and are returned as-is by OriginalWidth and OriginalHeight.
        /// </summary>
        private double _origHeight = double.NaN;
        private double _origWidth = double.NaN;

        private ReportElementSettingsVO _settings;

		private readonly IBoxFormatSettings _boxFormatSettings;

        public EllipseElementViewModel(IBoxFormatSettings boxFormatSettings)
        {
            InstanceId = Guid.NewGuid();
			_boxFormatSettings = boxFormatSettings;
			IsEditing = false;
        }

	    public void BeginEdit()
		{
			IsEditing = true;
		}

		public void EndEdit()
		{
		    // Writes the literal "Ellipse" under the shared name key and hands the resulting
		    // settings object to subscribers.
		    var set = _settings.SetStringSetting(EllipseElementDefinitionProvider.SETTINGS_KEY, "Ellipse");
			// Copying the delegate to a local means the null check and the call see the same
			// subscriber list.
			var handler = SettingsEdited;
			if (handler != null)
			{
				handler(set);
			}
			// Cleared only after the handlers run, so handlers still see IsEditing as true.
			IsEditing = false;
		}

		public event Action<ReportElementSettingsVO> SettingsEdited;

		private void ExecuteEndEditElement()
		{
			EndEdit();
		}

		/// <summary>
		/// Ends editing without raising SettingsEdited, so subscribers never see a change.
		/// </summary>
		private void ExecuteCancelEditElement()
		{
			IsEditing = false;
		}

		public IBoxFormatSettings BoxFormat
		{
			get { return _boxFormatSettings; }
		}

		/// <summary>
		/// Goes through SettingsUpdated, so the first load and later updates take the same parsing
		/// path.
		/// </summary>
		public void Initialize(ReportElementSettingsVO settings)
		{
			_settings = settings;
			SettingsUpdated(settings);
		}

	    public void SettingsUpdated(ReportElementSettingsVO settings)
	    {
		    _settings = settings;
		    ParseSettings();
	    }

	    public string DisplayName
        {
            get { return Lang.DisplayName();  }
        }

        /// <summary>
        /// Fixed minimum of 30 by 30, whatever the settings say.
        /// </summary>
        public double MinWidth
        {
            get { return 30; }
        }

        public double MinHeight
        {
            get { return 30; }
        }

        public double OriginalWidth
        {
            get { return _origWidth; }
        }

        public double OriginalHeight
        {
            get { return _origHeight; }
        }

		/// <summary>
		/// Reads only the box-format set; when it is absent, the injected box format keeps its
		/// current values.
		/// </summary>
		private void ParseSettings()
        {
			var boxFormatSettings = _settings.GetSettingsSet(EllipseElementDefinitionProvider.BOX_FORMAT_SETTING_KEY);
			if (boxFormatSettings != null)
			{
				_boxFormatSettings.UpdateSettings(boxFormatSettings);
			}
       
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                var text = _rm.GetString("DisplayName");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                }
                return text;
            }

            /// <summary>
            /// The resource base name is this view model's full type name in its own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.EllipseElement.EllipseElementViewModel", typeof(EllipseElementViewModel).Assembly);
        }
    }
}
