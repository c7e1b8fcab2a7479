/*
 * Builds a fixed six-row legend for the tone audiogram, with one row each for AC, BC, SF, MCL, UCL
 * and NR. Each row holds a symbol and colour for every ear column. InitializeLegendTable clears
 * and refills a private ObservableCollection that is exposed through a read-only wrapper. It runs
 * after settings updates, after a ToneSymbolsUpdatedEvent and after a print condition change. Each
 * cell comes from GetContent, which builds a placeholder measurement point from fixed transducers
 * and asks the symbol provider for the symbol and its appearance. UseWyswygSetting comes from the
 * print condition and is passed to every provider call.
 */
using System.Windows.Media;

using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Audiometry.TonePresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend
{
	/// <summary>
	/// Tone audiogram legend table view model. 
	/// </summary>
	[GenerateLangText( "Name", "Tone Audiogram Legend" )]
	[GenerateLangText( "Table_Header", "Legend" )]
	[GenerateLangText( "LegendName_AC", "AC" )]
	[GenerateLangText( "LegendName_BC", "BC" )]
	[GenerateLangText( "LegendName_SF", "SF" )]
	[GenerateLangText( "LegendName_MCL", "MCL" )]
	[GenerateLangText( "LegendName_UCL", "UCL" )]
	[GenerateLangText( "LegendName_NR", "NR" )]
	[RegisterType( typeof( IToneAudiogramLegendTableViewModel ) )]
	[RegisterResource( "ViewModel\\ToneAudiogramLegend\\Resources.xaml" )]
	public class ToneAudiogramLegendTableViewModel : ViewModelBase, IToneAudiogramLegendTableViewModel
	{
		#region Private Fields

		/// <summary>
		/// Selects the special cases in GetTransducerLegends and GetContent: NR uses the
		/// no-response symbol, and MCL, UCL and NR have no masked cells.
		/// </summary>
		private enum ToneLegend
		{
			AC = 0,
			BC,
			SF,
			MCL,
			UCL,
			NR
		}

		private ReportElementSettingsVO _settings;
		private IToneAudiogramSymbolProvider _toneAudiogramSymbolProvider;

		/// <summary>
		/// Only this class changes the backing list. Bindings see it through ToneAudiogramLegneds.
		/// </summary>
		ObservableCollection<ToneAudiogramLegendViewModel> _toneAudiogramLegneds;

		/// <summary>
		/// Fixed transducers with empty names, used only to build measurement conditions. The MCL,
		/// UCL and NR rows reuse the air transducer.
		/// </summary>
		private AirTransducer _airTransducer;
		private BoneTransducer _boneTransducer;
		private SoundFieldTransducer _sfTransducer;
		/// <summary>
		/// Width and height in device units passed to every symbol request.
		/// </summary>
		private const double SYMBOL_SIZE = 10;
		private const double MIN_SIZE = 120.0;
		private const double ORIGINAL_HEIGHT = 126;
		private const double ORIGINAL_WIDTH = 132;

		private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;

		#endregion

		#region Public Properties

		public Guid InstanceId { get; private set; }

		public string DisplayName
		{
			get { return Lang.Name(); }
		}

		public double MinHeight
		{
			get { return MIN_SIZE; }
		}
		public double MinWidth
		{
			get { return MIN_SIZE; }
		}
		public double OriginalHeight
		{
			get { return ORIGINAL_HEIGHT; }
		}
		public double OriginalWidth
		{
			get { return ORIGINAL_WIDTH; }
		}

		/// <summary>
		/// Initialize sets this to NaN, which WPF treats as automatic size when it is bound to an
		/// element's Width.
		/// </summary>
		public double Width
		{
			get { return GetValue<double>( "Width" ); }
			private set { SetValue( "Width", value ); }
		}

		public double Height
		{
			get { return GetValue<double>( "Height" ); }
			private set { SetValue( "Height", value ); }
		}

		/// <summary>
		/// Stays false until PrintConditionChanged sets it to the inverse of
		/// UseTemplateDefinedSettings.
		/// </summary>
		public bool UseWyswygSetting { get; private set; }

		public string HeaderText
		{
			get { return Lang.Table_Header(); }
		}

		/// <summary>
		/// Set only in Initialize, and unlike Width it is not stored through SetValue.
		/// </summary>
		public SolidColorBrush HeaderBackground { get; private set; }

		public ReadOnlyObservableCollection<ToneAudiogramLegendViewModel> ToneAudiogramLegneds { get; private set; }

		#endregion

		#region Class Constructor

		public ToneAudiogramLegendTableViewModel( IToneAudiogramSymbolProvider toneAudiogramSymbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IGUIMessenger messenger )
		{
			InstanceId = Guid.NewGuid();

			_toneAudiogramSymbolProvider = toneAudiogramSymbolProvider;
			_toneAudiogramLegneds = new ObservableCollection<ToneAudiogramLegendViewModel>();
			// The wrapper reflects later changes to the inner collection, so bound views see each
			// Clear and Add.
			ToneAudiogramLegneds = new ReadOnlyObservableCollection<ToneAudiogramLegendViewModel>( _toneAudiogramLegneds );

			_airTransducer = Transducer.AirTransducer("", AirTransducer.AirTransducerType.Supra_Aural);
			_boneTransducer = Transducer.BoneTransducer("");
			_sfTransducer = Transducer.SoundFieldTransducer("");

			_configurationRepository = configurationRepository;

			// Each symbol update rebuilds the whole table, so changed symbols or colours appear in
			// the legend.
			messenger.Register<ToneSymbolsUpdatedEvent>( this, SymbolsUpdated );
		}

		#endregion

		#region SymbolsUpdated

		private void SymbolsUpdated( ToneSymbolsUpdatedEvent e )
		{
			InitializeLegendTable();
		}

		#endregion

		#region IReportElement Members

		public void Initialize( ReportElementSettingsVO settings )
		{
			IGlobalConfigurationModels globalConfigurationModel = _configurationRepository.GetConfigurationModel( GlobalConfigurationId.UniqueId ) as IGlobalConfigurationModels;
			if( globalConfigurationModel != null )
			{
				HeaderBackground = new SolidColorBrush( globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground );
			}
			// Both dimensions start at NaN, meaning no fixed size.
			Width = double.NaN;
			Height = double.NaN;

			// Runs last because the table rebuild needs the settings.
			SettingsUpdated( settings );
		}

		public void SettingsUpdated( ReportElementSettingsVO settings )
		{
			_settings = settings;
			InitializeLegendTable();
		}

		#endregion

		#region Private Methods

		private void InitializeLegendTable()
		{
			// Clearing first keeps the row count at six, in the order AC, BC, SF, MCL, UCL, NR,
			// however often the table is rebuilt.
			_toneAudiogramLegneds.Clear();
			//Add AC lines
			_toneAudiogramLegneds.Add( GetTransducerLegends( _airTransducer, Lang.LegendName_AC(), Response.Heard, LevelType.HTL, ToneLegend.AC ) );

			//Add BC lines
			_toneAudiogramLegneds.Add(GetTransducerLegends(_boneTransducer, Lang.LegendName_BC(), Response.Heard, LevelType.HTL, ToneLegend.BC));

			//Add SF lines
			_toneAudiogramLegneds.Add( GetTransducerLegends( _sfTransducer, Lang.LegendName_SF(), Response.Heard, LevelType.HTL, ToneLegend.SF ) );

			//Add MCL lines
			_toneAudiogramLegneds.Add(GetTransducerLegends( _airTransducer, Lang.LegendName_MCL(), Response.Heard, LevelType.MCL, ToneLegend.MCL ) );

			//Add UCL lines
			_toneAudiogramLegneds.Add( GetTransducerLegends( _airTransducer, Lang.LegendName_UCL(), Response.Heard, LevelType.UCL, ToneLegend.UCL ) );

			//Add NR lines
			_toneAudiogramLegneds.Add( GetTransducerLegends( _airTransducer, Lang.LegendName_NR(), Response.NoResponse, LevelType.HTL, ToneLegend.NR ) );
		}

		/// <summary>
		/// Every row gets left, right and binaural cells, and only AC, BC and SF rows also get
		/// masked cells. For example, the MCL row asks for air-transducer MCL symbols for three
		/// ears and leaves both masked cells null.
		/// </summary>
		private ToneAudiogramLegendViewModel GetTransducerLegends( Transducer transducer, string name, Response response, LevelType levelType, ToneLegend legend )
		{
			ToneAudiogramLegendViewModel item = new ToneAudiogramLegendViewModel();
			item.Name = name;
			item.Left = GetContent( Ears.LEFT, response, transducer, levelType, false, legend );
			item.Right = GetContent( Ears.RIGHT, response, transducer, levelType, false, legend );
            item.Binaural = GetContent(Ears.BINAURAL, response, transducer, levelType, false, legend);

            if ( legend == ToneLegend.MCL || legend == ToneLegend.UCL || legend == ToneLegend.NR )
			{
				item.MaskedLeft = null;
				item.MaskedRight = null;
			}
			else
			{
				item.MaskedLeft = GetContent( Ears.LEFT, response, transducer, levelType, true, legend );
				item.MaskedRight = GetContent( Ears.RIGHT, response, transducer, levelType, true, legend );
			}

			return item;
		}

		private LegendViewModel GetContent( Ears ear, Response response, Transducer transducer, LevelType levelType, bool isMasked, ToneLegend legend )
		{
			ISymbol symbol;
			// Black is kept for the NR branch, which asks for no appearance.
			SolidColorBrush color = new SolidColorBrush( Colors.Black );

			if( legend == ToneLegend.NR )
			{
				symbol = _toneAudiogramSymbolProvider.GetNoResponseSymbol( ear, SYMBOL_SIZE, SYMBOL_SIZE );
			}
			else
			{
				// Only the isMasked flag makes masked and unmasked cells differ.
				TonePoint point = GetTonePoint( response, isMasked );
				MeasurementConditions measurmentCondition = GetMeasurementConditions( ear, transducer, levelType );
				bool overRangeResponse = ( response == Response.NoResponse );
				symbol = _toneAudiogramSymbolProvider.GetSymbol( PresentationPoint.Create( measurmentCondition, point, false, SpecialCase.Normal, false ), overRangeResponse, SYMBOL_SIZE,
																 SYMBOL_SIZE, SpaceStatus.NoSpace, UseWyswygSetting);

				SymbolAppearance appearance = GetSymbolAppearance( PresentationPoint.Create( measurmentCondition, point, false, SpecialCase.Normal, false ) );
				// When the provider returns no appearance, the symbol is drawn in black.
				color = new SolidColorBrush( appearance != null ? appearance.SymbolColor : Colors.Black );
			}

			// A null cell leaves that column of the row empty.
			if( symbol == null ) { return null; }
			var emfSymbol = symbol.Symbol as IEmfSymbolVM;
			// A symbol with this id is left out of the legend, and the cell stays empty.
			if (emfSymbol != null && emfSymbol.SymbolId.Equals("85.emf"))
			{
				return null;
			}
			return new LegendViewModel( symbol.Symbol, color );
		}

		private SymbolAppearance GetSymbolAppearance( PresentationPoint point )
		{
			return _toneAudiogramSymbolProvider.GetSymbolAppearance( point, UseWyswygSetting );
		}

		/// <summary>
		/// The masked and unmasked points differ only in the fifth argument: a NaN HL intensity for
		/// a masked point, and default(Intensity) for an unmasked one. The other levels are NaN, so
		/// the point carries no real measurement and only selects the symbol.
		/// </summary>
		private TonePoint GetTonePoint( Response response, bool isMasked )
		{
			Intensity emptyIntensity = new Intensity( Double.NaN, Intensity.IntensityUnit.HL );
			if( isMasked )
			{
				return new TonePoint( response, Double.NaN, emptyIntensity, Double.NaN, emptyIntensity, default(Response), emptyIntensity, emptyIntensity, null ); // Masking test
			}
			else
			{
				return new TonePoint( response, Double.NaN, emptyIntensity, Double.NaN, default( Intensity ), default( Response ), emptyIntensity, emptyIntensity, null ); // Monoaural test
			}
		}

		private MeasurementConditions GetMeasurementConditions( Ears ear, Transducer transducer, LevelType levelType )
		{
			// The third argument is always null for legend points.
			return new MeasurementConditions( ear, transducer, null, levelType );
		}

		#endregion

		#region IPrintModeReportElement Members

		public void PrintConditionChanged( IReportPrintCondition condition )
		{
            // A null condition leaves the current setting and the table unchanged.
            if (condition == null) return;

			UseWyswygSetting = !condition.UseTemplateDefinedSettings;
			// The table is rebuilt so every cell is requested again with the new setting.
			InitializeLegendTable();
		}

		#endregion

		#region Lang

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			/// <summary>
			/// Resources are looked up under the full class name in this assembly.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend.ToneAudiogramLegendTableViewModel", typeof( ToneAudiogramLegendTableViewModel ).Assembly );

			public static string Name()
			{
				return GetString( "Name" );
			}

			public static string Table_Header()
			{
				return GetString( "Table_Header" );
			}

			public static string LegendName_AC()
			{
				return GetString( "LegendName_AC" );
			}

			public static string LegendName_BC()
			{
				return GetString( "LegendName_BC" );
			}

			public static string LegendName_SF()
			{
				return GetString( "LegendName_SF" );
			}

			public static string LegendName_MCL()
			{
				return GetString( "LegendName_MCL" );
			}

			public static string LegendName_UCL()
			{
				return GetString( "LegendName_UCL" );
			}

			public static string LegendName_NR()
			{
				return GetString( "LegendName_NR" );
			}

			/// <summary>
			/// Throws instead of returning null when a key is missing from the resources.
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
