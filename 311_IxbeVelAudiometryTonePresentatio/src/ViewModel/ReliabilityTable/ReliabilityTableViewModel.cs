/*
 * Shows the test reliability of the current audiogram as a report element that can hide itself
 * when it has nothing to show. The constructor subscribes to ToneId changes on the current tone
 * controller, and each change runs UpdateData. UpdateData sets ReliabilityValue to localized enum
 * text, or to an empty string, and then re-evaluates HideElement. Initialize sets the header brush
 * and then runs SettingsUpdated, which reads the ShowIfContent flag and requests an update. The
 * print and design mode switches set IsPrintMode, and its setter also re-evaluates HideElement.
 */
using NorsaVel.DataModel;
using Jalvetro.Tools.CustomTool.Interface;
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;


using System;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ReliabilityTable
{
	/// <summary>
	/// ReliabilityTable view model. 
	/// </summary>
    [GenerateLangText("Name", "Reliability Table")]
    [GenerateLangText( "Table_Header", "Reliability" )]
    [RegisterType(typeof(IReliabilityTableViewModel))]
    [RegisterResource("ViewModel\\ReliabilityTable\\Resources.xaml")]
    public class ReliabilityTableViewModel : ViewModelBase, IReliabilityTableViewModel
	{
		#region Private Fields

		/// <summary>
		/// Settings key whose boolean value ParseShowIFContentSettings copies into ShowIfContent.
		/// </summary>
		public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

		/// <summary>
		/// The minimum and original sizes are reported to the report builder through the matching
		/// read-only properties.
		/// </summary>
		private const double MIN_WIDTH = 80.0;
		private const double MIN_HEIGHT = 30.0;
		private const double ORIGINAL_SIZE_WIDTH = 87.0;
		private const double ORIGINAL_SIZE_HEIGHT = 34.0;

		private readonly ICurrentToneController _currentAudiogramController;
		private readonly ViewModelUpdater _viewModelUpdater;
		private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
		/// <summary>
		/// Turns a Reliability value into display text looked up in ToneStringResource.
		/// </summary>
		private readonly EnumResourceProvider<Reliability> toneEnumResourceProvider
						= new EnumResourceProvider<Reliability>(typeof(ToneStringResource));

		#endregion

		public ReliabilityTableViewModel( ICurrentToneController audiogramController, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository )
		{
			InstanceId = Guid.NewGuid();
			_currentAudiogramController = audiogramController;
			_viewModelUpdater = new ViewModelUpdater( messenger );
			// The callback reads _currentAudiogramController, which is assigned on the line above
			// this registration.
			_viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>( CurrentToneDataChanged, audiogramController );
			_configurationRepository = configurationRepository;
		}

		/// <summary>
		/// The event payload is ignored, so any ToneId change rereads everything from the
		/// controller.
		/// </summary>
		private void CurrentToneDataChanged( ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<ToneId> obj )
		{
			UpdateData();
		}


		#region IReportElement Members

		public string DisplayName
		{
			get { return Lang.Name(); }
		}

		public void Initialize( ReportElementSettingsVO settings )
		{
			// The header brush is set before SettingsUpdated runs, so the first update already has
			// it.
			SetBackgroundBrush();
			SettingsUpdated( settings );
		}

		public double MinHeight
		{
			get { return MIN_HEIGHT; }
		}

		public double MinWidth
		{
			get { return MIN_WIDTH; }
		}

		public double OriginalHeight
		{
			get { return ORIGINAL_SIZE_HEIGHT; }
		}

		public double OriginalWidth
		{
			get { return ORIGINAL_SIZE_WIDTH; }
		}

		public void SettingsUpdated( ReportElementSettingsVO settings )
		{
			ParseShowIFContentSettings( settings );
			// Asks the updater for a ToneId update, the same type that CurrentToneDataChanged is
			// registered for. Through it, the new ShowIfContent value reaches the visibility
			// check.
			_viewModelUpdater.TriggerUpdate<ToneId>();
		}

		private void ParseShowIFContentSettings( ReportElementSettingsVO settings )
		{
			// If the setting comes back null, Convert.ToBoolean yields false, so the element stays
			// visible.
			ShowIfContent = Convert.ToBoolean( settings.GetBooleanSetting( SHOWIFCONTENT_KEY ) );
		}

		#endregion

		#region IReliabilityTableViewModel Members

		public Guid InstanceId { get; private set; }
		
		public string HeaderText
		{
			get { return Lang.Table_Header(); }
		}

		public bool IsPrintMode
		{
			get { return GetValue<bool>( "IsPrintMode" ); }
			// Every assignment re-evaluates HideElement, so switching modes takes effect at once.
			private set
			{
				SetValue( "IsPrintMode", value );
				VerifyConditionalDisplay();
			}
		}

		public bool ShowIfContent
		{
			get { return GetValue<bool>( "ShowIfContent" ); }
			set { SetValue( "ShowIfContent", value ); }
		}

		public bool HideElement
		{
			get { return GetValue<bool>( "HideElement" ); }
			set { SetValue( "HideElement", value ); }
		}

		public SolidColorBrush HeaderBackground
		{
			get { return GetValue<SolidColorBrush>( "HeaderBackground" ); }
			private set { SetValue( "HeaderBackground", value ); }
		}

		public string ReliabilityValue
		{
			get { return GetValue<string>( "ReliabilityValue" ); }
			private set { SetValue( "ReliabilityValue", value ); }
		}

		#endregion

		#region Private Methods

		private void SetBackgroundBrush()
		{
			// If no model is found, or it is not IGlobalConfigurationModels, HeaderBackground
			// keeps its previous value.
			IGlobalConfigurationModels globalConfigurationModel = _configurationRepository.GetConfigurationModel( GlobalConfigurationId.UniqueId ) as IGlobalConfigurationModels;
			if( globalConfigurationModel != null )
			{
				HeaderBackground = new SolidColorBrush( globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground );
			}
		}

		private void UpdateData()
		{
			// For example, a missing Audiogram or TestReliability equal to Reliability.NONE gives
			// an empty ReliabilityValue.
			if( IsReliabilityDataAvailable() )
			{
				ReliabilityValue = toneEnumResourceProvider.GetString( _currentAudiogramController.CurrentAudiogram.Audiogram.TestReliability );
			}
			else
			{
				ReliabilityValue = string.Empty;
			}
			// Data availability may have changed, so visibility is recomputed after every data
			// update.
			VerifyConditionalDisplay();
		}


		/// <summary>
		/// True only when the current audiogram, its Audiogram and a reliability other than NONE
		/// are all present.
		/// </summary>
		private bool IsReliabilityDataAvailable()
		{
            if (_currentAudiogramController.CurrentAudiogram != null &&
                _currentAudiogramController.CurrentAudiogram.Audiogram != null &&
                _currentAudiogramController.CurrentAudiogram.Audiogram.TestReliability != Reliability.NONE)
            {
                return true;
            }

			return false;
		}

		#endregion


		#region IHandleDesignModeReportElement Members

		/// <summary>
		/// HideElement is true only when ShowIfContent is on, the element is in print mode and
		/// there is no reliability data. In design mode the element is always shown.
		/// </summary>
		private void VerifyConditionalDisplay()
		{
			if( ShowIfContent && IsPrintMode )
			{
				if( IsReliabilityDataAvailable() )
				{
					HideElement = false;
				}
				else
				{
					HideElement = true;
				}
			}
			else
			{
				HideElement = false;
			}
		}

		public void SwitchToDesignMode()
		{
			IsPrintMode = false;
		}

		public void SwitchToPrintMode()
		{
			IsPrintMode = true;
		}

		#endregion

		#region Lang

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			/// <summary>
			/// The base name is the full class name, so the resources must be embedded under that
			/// name in this assembly.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.Audiometry.TonePresentation.ViewModel.ReliabilityTable.ReliabilityTableViewModel", typeof( ReliabilityTableViewModel ).Assembly );

			public static string Name()
			{
				return GetString( "Name" );
			}

			public static string Table_Header()
			{
				return GetString( "Table_Header" );
			}

			/// <summary>
			/// A missing key throws InvalidOperationException instead of returning null text.
			/// </summary>
			private static string GetString( string key )
			{
				string value = _rm.GetString( key );
				if( value == null )
				{
					throw new InvalidOperationException( "Could not find string resource with key: " + key );
				}
				return value;
			}
		}

		#endregion
	}
}
