/*
 * Holds a box format settings object and exposes its background color, border color and border
 * thickness as bindable properties. UpdateSettings stores a settings object and re-parses all
 * three properties from it, and GetSettings returns the stored object unchanged. The GetSettings
 * overloads that take colors only build new settings objects tagged with the box format element
 * type and version, without storing them.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;


namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.BoxFormatSettings
{
	[RegisterType(typeof(IBoxFormatSettings))]
	public class BoxFormatSettings : ViewModelBase, IBoxFormatSettings
	{
		#region Fields

		/// <summary>
		/// Single source for the three properties; they change only when UpdateSettings replaces
		/// it.
		/// </summary>
		private ReportElementSettingsVO _settings;

		#endregion


		#region Properties

		public String BackgroundColor
		{
			get { return GetValue<String>(); }
			private set { SetValue(value); }
		}


		public String BorderColor
		{
			get { return GetValue<String>(); }
			private set { SetValue(value); }
		}


		public Thickness BorderThickness
		{
			get { return GetValue<Thickness>(); }
			private set { SetValue(value); }
		}

		#endregion


		#region Construction

		public BoxFormatSettings()
		{
			// Seeds transparent border and background with thickness 1, so the properties hold
			// values before any UpdateSettings call.
			UpdateSettings(GetSettings(Colors.Transparent, Colors.Transparent, 1));
		}

		#endregion


		#region Implementation of IBoxFormatSettings

		/// <summary>
		/// Colors are stored as strings from Color.ToString(); for example, Colors.Transparent
		/// becomes "#00FFFFFF".
		/// </summary>
		public ReportElementSettingsVO GetSettings(Color borderColor, Color backgroundColor, Double borderThickness)
		{
			return new ReportElementSettingsVO(BoxFormatReportElementSettingDefinition.BOXFORMAT_SETTINGS_ELEMENT_TYPE,
				BoxFormatReportElementSettingDefinition.BOXFORMAT_SETTINGS_VERSION)
				.SetStringSetting(ReportElementBoxFormatSettingViewModel.GetBackgroundColorSettingKey(),
				backgroundColor.ToString())
				.SetStringSetting(ReportElementBoxFormatSettingViewModel.GetBorderColorSettingKey(), borderColor.ToString())
				.SetDoubleSetting(ReportElementBoxFormatSettingViewModel.GetBorderThicknessSettingKey(), borderThickness);
		}


		/// <summary>
		/// Same as above but without a background color key, so the result holds only border color
		/// and thickness.
		/// </summary>
		public ReportElementSettingsVO GetSettings(Color borderColor, Double borderThickness)
		{
			return new ReportElementSettingsVO(BoxFormatReportElementSettingDefinition.BOXFORMAT_SETTINGS_ELEMENT_TYPE,
				BoxFormatReportElementSettingDefinition.BOXFORMAT_SETTINGS_VERSION)
				.SetStringSetting(ReportElementBoxFormatSettingViewModel.GetBorderColorSettingKey(), borderColor.ToString())
				.SetDoubleSetting(ReportElementBoxFormatSettingViewModel.GetBorderThicknessSettingKey(), borderThickness);
		}

		#endregion


		#region Implementation of ISettingsHolder

		public ReportElementSettingsVO GetSettings()
		{
			return _settings;
		}


		/// <summary>
		/// Replaces the stored settings and re-parses them at once, so the properties always match
		/// the last settings passed in.
		/// </summary>
		public void UpdateSettings(ReportElementSettingsVO settings)
		{
			_settings = settings;

			// Parse everything
			ParseSettings();
		}

		#endregion


		#region Implementation


		private void ParseSettings()
		{
			BackgroundColor = _settings.GetStringSetting(ReportElementBoxFormatSettingViewModel.GetBackgroundColorSettingKey());
			BorderColor = _settings.GetStringSetting(ReportElementBoxFormatSettingViewModel.GetBorderColorSettingKey());
			// Reads the thickness value through .Value; Thickness(Double) applies that one value
			// to all four sides, so 2 gives a uniform 2-unit border.
			BorderThickness = new Thickness(_settings.GetDoubleSetting(ReportElementBoxFormatSettingViewModel.GetBorderThicknessSettingKey()).Value);
		}

		#endregion
	}
}
