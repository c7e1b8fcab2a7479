/*
 * Shows hearing-instrument test results as a table of sections, one per test type, and starts,
 * aborts and deletes those tests. The constructor builds sample rows only in the designer. At
 * runtime the host sets GetEarState and then calls Initialize, which builds the sections, sets the
 * header and subscribes to settings changes. Settings events refresh checkboxes and default
 * descriptions. HitDataChanged pulls measurements from DataHandler for the current ear into each
 * row, and CanTestChanged gates the controls. Sections are always looked up by testing the
 * HiTestType flags of the shared TableSections collection in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Plugin.Hit.WpfControls
{
	public partial class ResultTable : UserControl
	{
		/// <summary>
		/// Holds the section list. It is private and reached through the TableSections property
		/// below. InitializeTableRows replaces it as a whole and never edits it in place.
		/// </summary>
		private static readonly DependencyProperty TableSectionsProperty =
			DependencyProperty.Register("TableSections",
																  typeof(TableSectionCollection),
																  typeof(UserControl));

		/// <summary>
		/// Backs SequenceEnabled, which CanTestChanged sets to true only when the test result is
		/// Ok.
		/// </summary>
		private static readonly DependencyProperty SequenceEnabledProperty =
			DependencyProperty.Register("SequenceEnabled",
																   typeof(bool),
																   typeof(UserControl));

		/// <summary>
		/// The header text defaults to "Measurement" through the metadata. UpdateHitStandard and
		/// UpdateHitStandardChange overwrite it once they run.
		/// </summary>
		public static readonly DependencyProperty GrpBoxHeaderInfoProperty =
			DependencyProperty.Register("GrpBoxHeaderInfo",
																typeof(string),
																typeof(ResultTable),
																new UIPropertyMetadata("Measurement"));

		/// <summary>
		/// Gets or sets the GetEarState.
		/// The GetEarState function provides the active ear state (right, left or both)
		/// for this ResultTable.
		/// </summary>
		public Func<EarStates> GetEarState { private get; set; }

		/// <summary>
		/// At runtime the constructor does nothing, and even InitializeComponent waits until
		/// Initialize is called. The design-mode branch builds two sample sections so the designer
		/// has rows to render.
		/// </summary>
		public ResultTable()
		{
			// This is true only inside a designer, so none of the sample data below exists in a
			// running application.
			if(DesignerProperties.GetIsInDesignMode(this))
			{
				// ========= This section contains code used only in design mode ===========
				InitializeComponent();

				// Example settings for the Hit result table in Visual Studio designer.
				TableSections = new TableSectionCollection();

				// Both sample sections use the OSPL type with example frequencies 1 to 6. They are
				// for layout only and never reach DataHandler.
				TableSection t = new TableSection(HiTestTypes.OutputSoundPressureLevel);
				t.PlayButtonVisible = true;
				t.TableRowState = TableRowState.ReadyToTest;
				t.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(1.0, "Example 1", "unit", ""));
				t.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(2.0, "Example 2", "unit", ""));
				t.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(3.0, "Example 3", "unit", ""));
				t.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(4.0, "Example 4", "unit", ""));

				TableSections.Add(t);

				TableSection t2 = new TableSection(HiTestTypes.OutputSoundPressureLevel);
				t2.PlayButtonVisible = true;
				t2.TableRowState = TableRowState.ReadyToTest;
				t2.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(5.0, "Example 5", "unit", ""));
				t2.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(6.0, "Example 6", "unit", ""));

				TableSections.Add(t2);

				// The runtime path never assigns rows.ItemsSource. The sample collection is wired
				// to the list directly only here.
				this.rows.ItemsSource = TableSections; //lint !e613
			}
		}

		/// <summary>
		/// Initializes the contained functionallity.
		/// </summary>
		public void Initialize()
		{
			// GetEarState is invoked by the header update that runs later in this method, so it
			// must be set first.
			if(GetEarState == null)
			{
				throw new InvalidOperationException("Please set GetEarState before initializing.");
			}

			// InitializeComponent runs here rather than in the constructor. Calling Initialize a
			// second time would load the component again and add the settings handlers twice.
			InitializeComponent();
			InitializeTableRows();

			// Fills GrpBoxHeaderInfo from the standard and coupler of the current ear, falling
			// back to configuration values when DataHandler has none.
			UpdateHitStandard();

			// Both settings objects raise changes through the same handler, which tells them apart
			// only by e.Id.
			Config.Instance.StdTmMeasSettings.OptionsChangedId += MeasurementSettings_OptionsChangedId;
			Config.Instance.GeneralMeasurementSettings.OptionsChangedId += MeasurementSettings_OptionsChangedId;
		}

		/// <summary>
		/// Initializes the data and sets the specified standard.
		/// </summary>
		private void InitializeTableRows()
		{
			// Sections are added in a fixed order. GetTableRowFromTestType returns the first
			// section whose flags contain the requested type, so this order decides which section
			// a lookup finds.
			TableSections = new TableSectionCollection();

			// Each section follows the same pattern: set SequenceChecked from the configured
			// run-as-default flag, then add rows. Rows that show a description get their initial
			// text from the configured default for that test.
			TableSection ospl = new TableSection(HiTestTypes.OutputSoundPressureLevel);
			ospl.SequenceChecked = Config.Instance.StdTmMeasSettings.OsplFreqRespParameters.RunAsDefault;

			// The default is a double turned into text with the current culture.
			// UpdateDescriptionFormatItem0 later replaces it the same way when the settings
			// change.
			string osplDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.OutputSoundPressureLevel).ToString();
			ospl.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplSingleValue(HitDataTypes.Max, StringResource.OsplMax, StringResource.DecibelSPL, osplDesc));
			ospl.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplSingleValue(HitDataTypes.Hfa, StringResource.OsplHfa, StringResource.DecibelSPL, osplDesc));
			ospl.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(500, StringResource.Ospl500Hz, StringResource.DecibelSPL, osplDesc));
			ospl.TableRowDataCollection.Add(TableRowData.GetTableRowDataForOsplFrequency(1600, StringResource.Ospl1600Hz, StringResource.DecibelSPL, osplDesc));

			TableSections.Add(ospl);

			TableSection fog = new TableSection(HiTestTypes.Fog);
			fog.SequenceChecked = Config.Instance.StdTmMeasSettings.FogFreqRespParameters.RunAsDefault;

			string fogDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.Fog).ToString();
			fog.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogSingleValue(HitDataTypes.HfaFog, StringResource.FogHfaGain, StringResource.DecibelGain, fogDesc));
			fog.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogFrequency(1600, StringResource.Fog1600HzGain, StringResource.DecibelGain, fogDesc));
			fog.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogSingleValue(HitDataTypes.MaxFog, StringResource.FogMaxGain, StringResource.DecibelGain, fogDesc));

			TableSections.Add(fog);

			// The RTS rows are built with the FOG single-value factory. They differ from the FOG
			// rows only in data type, labels and units.
			TableSection rts = new TableSection(HiTestTypes.Rts);
			rts.SequenceChecked = Config.Instance.StdTmMeasSettings.RtsFreqRespParameters.RunAsDefault;

			string rtsDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.Rts).ToString();
			// MinRtsFreq and MaxRtsFreq are frequencies, so these rows use the Hz unit even though
			// they are built with a gain-section factory.
			rts.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogSingleValue(HitDataTypes.MinRtsFreq, StringResource.RtsMinFreq, StringResource.FrequencyHz, rtsDesc));
			rts.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogSingleValue(HitDataTypes.MaxRtsFreq, StringResource.RtsMaxFreq, StringResource.FrequencyHz, rtsDesc));
			rts.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFogSingleValue(HitDataTypes.HfaFog, StringResource.RtgHfaGain, StringResource.DecibelGain, rtsDesc));

			TableSections.Add(rts);

			TableSection thd = new TableSection(HiTestTypes.Thd);
			thd.SequenceChecked = Config.Instance.StdTmMeasSettings.ThdParameters.RunThdAsDefault;

			thd.TableRowDataCollection.Add(TableRowData.GetTableRowDataForThd(500, StringResource.Thd500Hz, StringResource.Percent));
			thd.TableRowDataCollection.Add(TableRowData.GetTableRowDataForThd(800, StringResource.Thd800Hz, StringResource.Percent));
			thd.TableRowDataCollection.Add(TableRowData.GetTableRowDataForThd(1600, StringResource.Thd1600Hz, StringResource.Percent));

			TableSections.Add(thd);

			TableSection ein = new TableSection(HiTestTypes.InputNoiseLevel);
			ein.SequenceChecked = Config.Instance.StdTmMeasSettings.EinParameters.RunEinAsDefault;

			ein.TableRowDataCollection.Add(TableRowData.GetTableRowDataForEIN(StringResource.Ein, StringResource.DecibelSPL));

			TableSections.Add(ein);

			// The THD, EIN and battery drain rows get no description argument. The update methods
			// rewrite a description only when its format item type is not None.
			TableSection batteryDrain = new TableSection(HiTestTypes.BatteryDrain);
			batteryDrain.SequenceChecked = Config.Instance.StdTmMeasSettings.BatteryDrainParameters.RunBatteryDrainAsDefault;

			batteryDrain.TableRowDataCollection.Add(TableRowData.GetTableRowDataForBatteryDrain(StringResource.CurrentDrain, StringResource.MilliAmpere));

			TableSections.Add(batteryDrain);

			TableSection attackRelease = new TableSection(HiTestTypes.AttackRelease);
			attackRelease.SequenceChecked = Config.Instance.StdTmMeasSettings.AttackParameters.RunAttackReleaseAsDefault;

			string attackReleaseDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.Frequency, HiTestTypes.AttackRelease).ToString();
			attackRelease.TableRowDataCollection.Add(TableRowData.GetTableRowDataForAttackReleaseTime(HitDataTypes.AttackTime, StringResource.AttackTime, StringResource.Milliseconds, attackReleaseDesc));
			attackRelease.TableRowDataCollection.Add(TableRowData.GetTableRowDataForAttackReleaseTime(HitDataTypes.ReleaseTime, StringResource.ReleaseTime, StringResource.Milliseconds, attackReleaseDesc));

			TableSections.Add(attackRelease);

			TableSection io = new TableSection(HiTestTypes.InputOutput);
			io.SequenceChecked = Config.Instance.StdTmMeasSettings.InputOutputParameters.RunInputOutputAsDefault;

			string ioDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.Frequency, HiTestTypes.InputOutput).ToString();
			io.TableRowDataCollection.Add(TableRowData.GetTableRowDataForIo(HitDataTypes.IoKneePoint, StringResource.IoKneePoint, StringResource.DecibelSPL, ioDesc));

			TableSections.Add(io);

			TableSection telecoil = new TableSection(HiTestTypes.TelecoilFreqResp);
			telecoil.SequenceChecked = Config.Instance.StdTmMeasSettings.TelecoilParameters.RunTelecoilAsDefault;

			string telecoilDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.TelecoilFreqResp).ToString();
			// The two telecoil response rows pass SignalLevel as their format item type. The MASL
			// row below passes None.
			telecoil.TableRowDataCollection.Add(TableRowData.GetTableRowDataForTelecoil(HitDataTypes.Hfa, DescriptionFormatItemType.SignalLevel, StringResource.TelecoilHfa, StringResource.DecibelSPL, telecoilDesc));
			telecoil.TableRowDataCollection.Add(TableRowData.GetTableRowDataForTelecoil(HitDataTypes.Etls, DescriptionFormatItemType.SignalLevel, StringResource.TelecoilEtls, StringResource.Decibel, telecoilDesc));

			TableSections.Add(telecoil);

			// The MASL default comes from a static member of TelecoilMaslParameters, not from a
			// value in the configuration instance.
			TableSection masl = new TableSection(HiTestTypes.TelecoilMasl);
			string maslDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.TelecoilMasl).ToString();

			masl.SequenceChecked = Config.Instance.StdTmMeasSettings.TelecoilMaslParameters.RunTelecoilForMaslAsDefault;
			// This row shares its factory with the telecoil rows but passes
			// DescriptionFormatItemType.None as its format item type.
			masl.TableRowDataCollection.Add(TableRowData.GetTableRowDataForTelecoil(HitDataTypes.Masl, DescriptionFormatItemType.None, StringResource.TelecoilMasl, StringResource.DecibelSPL, maslDesc));

			TableSections.Add(masl);

			TableSection frontBackRatio = new TableSection(HiTestTypes.FrontBackRatio);
			frontBackRatio.SequenceChecked = Config.Instance.StdTmMeasSettings.FrontBackRatioParameters.RunFrontBackRatioAsDefault;

			string frontBackRatioDesc = GetDefaultValueFromConfiguration(DescriptionFormatItemType.Duration, HiTestTypes.FrontBackRatio).ToString();

			frontBackRatio.TableRowDataCollection.Add(TableRowData.GetTableRowDataForFrontBackRatio(StringResource.FrontBackRatioAverage, StringResource.Decibel, frontBackRatioDesc));

			TableSections.Add(frontBackRatio);

			//Setting all the TableSections to share whether they play or not.
			//Maybe it is on second thoughts fit better to have an independent
			//TableSection. I did this for simplicity sake.
			foreach (TableSection singleRow in TableSections)
			{
				// A section whose test type is not supported keeps its rows but hides both its
				// play button and its sequence checkbox.
				singleRow.PlayButtonVisible = TestHandler.IsStdTestSupported(singleRow.HiTestType);
				singleRow.SequenceCheckVisible = TestHandler.IsStdTestSupported(singleRow.HiTestType);
				// This runs after all rows have been added, so every row of the section is already
				// in its collection when the section starts listening to them.
				singleRow.ListenToTableRowData();
			}
		}

		/// <summary>
		/// This wraps the dependency property. Every loop in this class iterates it, so it must be
		/// assigned by Initialize before any event handler runs.
		/// </summary>
		private TableSectionCollection TableSections
		{
			get { return (TableSectionCollection)GetValue(TableSectionsProperty); }
			set { SetValue(TableSectionsProperty, value); }
		}

		/// <summary>
		/// This is private and only written here. It is presumably read by XAML bindings to enable
		/// the sequence controls.
		/// </summary>
		private bool SequenceEnabled
		{
			get { return (bool)GetValue(SequenceEnabledProperty); }
			set { SetValue(SequenceEnabledProperty, value); }
		}

		/// <summary>
		/// The event that is generated when the play button has been pushed.
		/// The method will take action from when the state of the TableSection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PlayButton_Click(object sender, RoutedEventArgs e)
		{
			// The clicked element carries its section in Tag. An element without a TableSection in
			// Tag throws before any test starts.
			TableSection tableSection = GetTableSectionFromTag(sender);

			if (tableSection.TableRowDataCollection.Count == 0)
			{
				throw new ArgumentException("No TableRowData!");
			}

			// The play button toggles by state. A ready section starts its own test type, a
			// testing section aborts, and a not-ready section throws. Any other state value does
			// nothing.
			switch (tableSection.TableRowState)
			{
				case TableRowState.ReadyToTest:
					{
						// Passes 800 as the frequency argument. The other callers also use 800,
						// and StartTest's own default is -1.
						StartTest(tableSection.HiTestType, 800);
						break;
					}
				// This aborts every running test, not just this section's test type.
				case TableRowState.Testing:
					{
						TestHandler.Instance.AbortAllTests();
						break;
					}
				// A click in this state throws rather than being ignored. The caller must keep the
				// button disabled while the section is not ready.
				case TableRowState.NotReadyToTest:
					{
						throw new InvalidEnumArgumentException("Not ready to start test");
					}
			}
		}

		/// <summary>
		/// Starts the selected tests for current ear.
		/// </summary>
		/// <param name="sender"> The button the eventhandler is attached to.</param>
		/// <param name="e"> Provides the Click event data.</param>
		private void playAll_Click(object sender, RoutedEventArgs e)
		{
			StartSelectedTests();
		}

		/// <summary>
		/// Starts one combined run for every section whose sequence checkbox is ticked, using the
		/// current ear. This method is public, so code outside this control can start the same run
		/// as the play-all button.
		/// </summary>
		public void StartSelectedTests()
		{
			// Test types are OR-ed into one flags value. For example, ticked OSPL and THD sections
			// produce OutputSoundPressureLevel | Thd. If nothing is ticked, the value stays
			// NoTest.
			HiTestTypes runTest = HiTestTypes.NoTest;
			foreach (TableSection tableSection in TableSections)
			{
				// A section that is not ready only writes an error to the trace. The loop goes on
				// and the run still starts.
				if (tableSection.TableRowState != TableRowState.ReadyToTest)
				{
					OdsTrace.Instance.WriteError("Not ready to start test");
				}

				if (tableSection.SequenceChecked)
				{
					runTest |= tableSection.HiTestType;
				}
			}

			// StartTest is called even when runTest is still NoTest, which also records a tracking
			// event for that value.
			StartTest(runTest, 800);
		}

		/// <summary>
		/// Records the start for tracking, then hands TestHandler the test types, the current ear,
		/// the configured standard and every parameter set from StdTmMeasSettings. The -1 default
		/// applies only when a caller omits the frequency.
		/// </summary>
		private void StartTest(HiTestTypes hiTestType, int frequency = -1)
		{
			// Tracking happens before the tests start, so it is recorded even if StartTests fails.
			TrackTestStart(hiTestType);
			TestHandler.Instance.StartTests(
				hiTestType,
				GetEarState.Invoke(),
				Converter.ToHitStandard(Config.Instance.StdTmMeasSettings.HitStandard),
				frequency,
				Config.Instance.StdTmMeasSettings.OsplFreqRespParameters,
				Config.Instance.StdTmMeasSettings.FogFreqRespParameters,
				Config.Instance.StdTmMeasSettings.RtsFreqRespParameters,
				Config.Instance.StdTmMeasSettings.ThdParameters,
				Config.Instance.StdTmMeasSettings.TelecoilParameters,
				Config.Instance.StdTmMeasSettings.EinParameters,
				Config.Instance.StdTmMeasSettings.BatteryDrainParameters,
				Config.Instance.StdTmMeasSettings.AttackParameters,
				Config.Instance.StdTmMeasSettings.InputOutputParameters,
				Config.Instance.StdTmMeasSettings.FrontBackRatioParameters);
		}

		/// <summary>
		/// This resolves the TableSection behind a clicked control. It throws ArgumentException for
		/// a non-FrameworkElement sender and NullReferenceException when Tag holds anything other
		/// than a TableSection.
		/// </summary>
		private static TableSection GetTableSectionFromTag(object sender)
		{
			FrameworkElement button = sender as FrameworkElement;
			if (!(sender is FrameworkElement))
			{
				throw new ArgumentException("The sender is not of type FrameworkElement!");
			}

			// The as cast returns null both for an empty Tag and for a Tag of another type, and
			// the check below treats both the same way.
			TableSection t = button.Tag as TableSection;
			if (t == null)
			{
				throw new NullReferenceException("FrameworkElement Tag does not contain TableSection!");
			}

			return t;
		}

		/// <summary>
		/// Event is generated when the data has changed.
		/// </summary>
		public void HitDataChanged(HiTestTypes runningTest)
		{
			// The header is rebuilt only when the value passed is numerically zero. Other values
			// refresh rows without touching the header.
			if (runningTest == 0)
			{
				UpdateHitStandard();
			}

			// Enum.HasFlag with a zero argument returns true. A zero runningTest therefore selects
			// every section, just as NoTest does in the second condition.
			foreach (TableSection tableSection in TableSections)
			{
				// A section matches when its flags contain all bits of runningTest. For example,
				// passing Thd refreshes only the THD section, while NoTest refreshes them all.
				if (tableSection.HiTestType.HasFlag(runningTest) || runningTest == HiTestTypes.NoTest)
				{
					foreach (TableRowData tableRow in tableSection.TableRowDataCollection)
					{
						// Each row is refreshed by the method for its data source. Each refresh
						// invokes GetEarState again, so the ear is read at the moment each row is
						// updated.
						switch (tableRow.DataSource)
						{
							case DataSource.FrequencyMeasurements:
							case DataSource.FrequencyMeasurementsGain:
								{
									UpdateFrequencyMeasurement(tableRow, tableSection.HiTestType, GetEarState.Invoke(), tableRow.Frequency);
									break;
								}
							case DataSource.SingleValueMeasurements:
								{
									UpdateSingleValueMeasurement(tableRow, tableSection.HiTestType, tableRow.SingleValueType, GetEarState.Invoke());
									break;
								}
							case DataSource.HarmonicDistortionMeasurements:
								{
									UpdateHarmonicDistortionMeasurement(tableRow, GetEarState.Invoke(), tableRow.Frequency);
									break;
								}
							// Rows with an Unknown source are left as they are.
							case DataSource.Unknown:
								{
									break;
								}
							// Any other DataSource value throws, which stops the refresh of the
							// rows that come after it.
							default:
								{
									throw new Exception("Bad DataSource");
								}
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates the provided tableRowData object with the corresponding
		/// single value measurement data according to the specified arguments
		/// </summary>
		/// <param name="tableRowData">The object to update</param>
		/// <param name="hiTestType">The main data type</param>
		/// <param name="hitDataType">The sub data type</param>
		/// <param name="earState">The earstate for which to retrieve measurement data for</param>
		private static void UpdateSingleValueMeasurement(TableRowData tableRowData, HiTestTypes hiTestType, HitDataTypes hitDataType, EarStates earState)
		{
			// The section's test type becomes a data type flag that a stored measurement must
			// carry in addition to the row's own sub type.
			HitDataTypes mainDataType = Converter.ToHitDataTypes(hiTestType);
			// A measurement matches only if it belongs to the requested ear and its HitDataType
			// contains both the main flag and the row's flag. For example, an OSPL row with Max
			// needs both the OSPL flag and Max set.
			IEnumerable<SingleValueMeasurement> singleValues = DataHandler.Instance.QuerySingleValues(
				delegate(SingleValueMeasurement singleValueMeasurement)
					{
						return singleValueMeasurement.Side == earState && singleValueMeasurement.HitDataType.HasFlag(mainDataType) && singleValueMeasurement.HitDataType.HasFlag(hitDataType);
					}).ToList();

			if ( singleValues != null )
			{
				int count = singleValues.Count();
			}

			// If several stored values match, the first one the query returns is shown.
			SingleValueMeasurement singleVal = singleValues.FirstOrDefault();

			// When no value matches, the row gets -32767, the same value the frequency and THD
			// updates write when data is missing.
			tableRowData.Value = singleVal != null ? singleVal.Value : -32767d;

			// Rows with format item type None keep whatever description they already had.
			if (tableRowData.DescriptionFormatItem0Type != DescriptionFormatItemType.None)
			{
				string formatString = GetDescription(singleVal, hiTestType, tableRowData.DescriptionFormatItem0Type);
				tableRowData.DescriptionFormatItem0 = formatString;
			}
		}

		/// <summary>
		/// Picks the description number for a single-value row. With no measurement it uses the
		/// configured default for the test type, so the row still shows the settings a new run
		/// would use.
		/// </summary>
		private static string GetDescription(SingleValueMeasurement singleVal, HiTestTypes hiTestType, DescriptionFormatItemType descriptionType)
		{
			// With a null measurement this falls back to GetDefaultValueFromConfiguration. That
			// method throws for type combinations it does not list.
			if(singleVal == null)
			{
				return GetDefaultValueFromConfiguration(descriptionType, hiTestType).ToString();
			}

			// The measured signal level, frequency or duration is chosen by the row's format item
			// type and converted to text with the current culture.
			return GetDescriptionFormatItem(descriptionType, singleVal.SignalLevel, singleVal.Frequency, singleVal.Duration).ToString();
		}

		/// <summary>
		/// Loads one frequency point for one ear and test type into a row. It shows the output
		/// level or the gain, depending on the row's data source.
		/// </summary>
		private static void UpdateFrequencyMeasurement(TableRowData tableRowData, HiTestTypes hiTestType, EarStates earState, double frequency)
		{
			// The curve filter requires the ear and the exact data type of the test. The point
			// filter compares frequencies with exact double equality, so a 1600 row matches only a
			// point stored as exactly 1600.
			FrequencyMeasurement f = DataHandler.Instance.QueryFrequencyMeasurements(
				delegate(FrequencyMeasurement curve)
					{
						return curve.Side == earState &&
							curve.HitDataType == Converter.ToHitDataTypes(hiTestType);
					},
				delegate(FrequencyPoint point)
					{
						return point.Freq == frequency;
					}).FirstOrDefault();

			if ( f != null )
			{
				int count = f.Curve.Count;
			}

			// The same measured point supplies Output for FrequencyMeasurements rows and Gain for
			// FrequencyMeasurementsGain rows. A missing curve gives -32767.
			if (tableRowData.DataSource == DataSource.FrequencyMeasurements)
			{
				// Only the first point of the returned curve is read.
				tableRowData.Value = f != null ? f.Curve[0].Output : -32767d;
			}
			else if (tableRowData.DataSource == DataSource.FrequencyMeasurementsGain)
			{
				tableRowData.Value = f != null ? f.Curve[0].Gain : -32767d;
			}
			else
			{
				throw new ArgumentException("Unexpected DataSource. Expected FrequencyMeasurements or FrequencyMeasurementsGain but was " + tableRowData.DataSource);
			}

			// When no curve is found, the description falls back to the configured default for
			// this test type.
			if (tableRowData.DescriptionFormatItem0Type != DescriptionFormatItemType.None)
			{
				if (f == null)
				{
					tableRowData.DescriptionFormatItem0 = GetDefaultValueFromConfiguration(tableRowData.DescriptionFormatItem0Type, hiTestType).ToString();
				}
				else if (tableRowData.DescriptionFormatItem0Type != DescriptionFormatItemType.None)
				{
					// The description takes the curve's signal level or the frequency of its first
					// point. Duration is passed as 0, so a Duration-type row would show 0 here.
					tableRowData.DescriptionFormatItem0 = GetDescriptionFormatItem(tableRowData.DescriptionFormatItem0Type, f.SignalLevel, f.Curve[0].Freq, 0).ToString();
				}
			}
		}

		/// <summary>
		/// Fills a THD row. Measurements are filtered only by ear and frequency, and a missing
		/// description falls back to the configured default for Thd.
		/// </summary>
		private static void UpdateHarmonicDistortionMeasurement(TableRowData tableRowData, EarStates earState, double frequency)
		{
			// No test type filter is applied here, unlike in the other two update methods.
			HarmonicDistortionMeasurement hdm =
				DataHandler.Instance.QueryHarmonicDistortionMeasurement(
				delegate(HarmonicDistortionMeasurement curve)
					{
						return curve.Side == earState;
					},
				delegate(DistortionPoint point)
					{
						return point.Freq == frequency;
					}).FirstOrDefault(); //lint !e501

			if ( hdm != null )
			{
				int count = hdm.Curve.Count;
			}

			// GetThdValueForGui turns a missing measurement into -32767 and a negative distortion
			// into NaN.
			tableRowData.Value = GetThdValueForGui(hdm);

			// With no measurement, the default is looked up for the Thd test type. That lookup
			// throws for a SignalLevel or Frequency description, because no THD default is listed
			// there.
			if (tableRowData.DescriptionFormatItem0Type != DescriptionFormatItemType.None)
			{
				if (hdm == null)
				{
					tableRowData.DescriptionFormatItem0 = GetDefaultValueFromConfiguration(tableRowData.DescriptionFormatItem0Type, HiTestTypes.Thd).ToString();
				}
				else if (tableRowData.DescriptionFormatItem0Type != DescriptionFormatItemType.None)
				{
					tableRowData.DescriptionFormatItem0 = GetDescriptionFormatItem(tableRowData.DescriptionFormatItem0Type, hdm.SignalLevel, hdm.Curve[0].Freq, 0).ToString();
				}
			}
		}

		/// <summary>
		/// Gets the distortion point value for GUI according to the given THD.
		/// </summary>
		/// <param name="hdm">HarmonicDistortionMeasurement for which to get the curve value.</param>
		/// <returns>Curve value. -32767 if there is no measurement,
		/// the measured value if it is allowed to show the measured value (i.e
		/// the displayValue >= 0)
		/// or else double.NaN</returns>
		private static double GetThdValueForGui(HarmonicDistortionMeasurement hdm)
		{
			// A missing measurement uses the same -32767 value as the other update methods.
			if(hdm == null)
			{
                return -32767d;
			}

			// Only the first distortion point of the curve is shown.
			double displayValue = hdm.Curve[0].DistortionPct;

			// A negative percentage is shown as NaN instead of its number. For example, -0.5
			// becomes NaN, while 0 and 2.3 pass through unchanged.
			bool isNegative = displayValue < 0;
			if(isNegative)
			{
				return double.NaN;
			}

		    return displayValue;
		}

		/// <summary>
		/// Chooses one of three measured numbers by format item type. For example, Frequency with
		/// (90, 1600, 0) returns 1600. None or any other type throws.
		/// </summary>
		private static double GetDescriptionFormatItem(DescriptionFormatItemType descriptionFormatItemType, double signalLevel, double frequency, double duration)
		{
			switch (descriptionFormatItemType)
			{
				case DescriptionFormatItemType.Frequency:
					{
						return frequency;
					}
				case DescriptionFormatItemType.SignalLevel:
					{
						return signalLevel;
					}
				case DescriptionFormatItemType.Duration:
					{
						return duration;
					}
				default:
					{
						throw new ArgumentException("DescriptionFormatItemType=" + descriptionFormatItemType + " is invalid.");
					}
			}
		}

		/// <summary>
		/// Rebuilds the header text from the current ear's standard and coupler. It is used by the
		/// settings handler and builds the same text as UpdateHitStandard.
		/// </summary>
		private void UpdateHitStandardChange()
		{
			EarStates currentEar = GetEarState.Invoke();
			HitStandard hitStandard = GetHitStandard(currentEar);
			Coupler couplerType = GetCouplerTypeFromGeneralMeas(currentEar);

			// For example, the result is "<ResultTable text> (<standard>),\n<CouplerType text>:
			// <coupler name>\n", which is three lines ending in an empty one.
			GrpBoxHeaderInfo = StringResource.ResultTable + " (" + hitStandard.ToNiceString() + "),\n" +
								StringResource.CouplerType + ": " + Config.Instance.GeneralMeasurementSettings.GetDisplayName(couplerType) + "\n";
		}

		/// <summary>
		/// Prefers the standard stored with the measured data for the ear. Only when that is
		/// Unknown does it use the configured standard.
		/// </summary>
		private static HitStandard GetHitStandard(EarStates side)
		{
			HitStandard hitStandard = DataHandler.Instance.QueryHitStandard(side);

			// Unknown means no data is stored for this side, so the header shows the standard a
			// new test would use.
			if (hitStandard == HitStandard.Unknown)
			{
				hitStandard = Config.Instance.StdTmMeasSettings.HitStandard.ToHitStandard();
			}

			return hitStandard;
		}

		/// <summary>
		/// Prefers the coupler stored with the ear's data and falls back to the general measurement
		/// settings when the stored value is None.
		/// </summary>
		private static Coupler GetCouplerTypeFromGeneralMeas(EarStates side)
		{
			Coupler couplerType = DataHandler.Instance.QueryCoupler(side);

			// None from DataHandler triggers the fallback to the configured coupler type.
			if (couplerType == Coupler.None)
			{
				couplerType = Config.Instance.GeneralMeasurementSettings.CouplerType;
			}

			return couplerType;
		}

		/// <summary>
		/// Called from Initialize and from HitDataChanged when the value passed is zero. It needs
		/// GetEarState to be set.
		/// </summary>
		private void UpdateHitStandard()
		{
			EarStates currentEar = GetEarState.Invoke();
			HitStandard hitStandard = GetHitStandard(currentEar);
			Coupler couplerType = GetCouplerTypeFromGeneralMeas(currentEar);

			GrpBoxHeaderInfo = StringResource.ResultTable + " (" + hitStandard.ToNiceString() + "),\n" +
								StringResource.CouplerType + ": " + Config.Instance.GeneralMeasurementSettings.GetDisplayName(couplerType) + "\n";
		}

		/// <summary>
		/// Public wrapper around the header dependency property. The update methods above write to
		/// it.
		/// </summary>
		public string GrpBoxHeaderInfo
		{
			get { return (string)GetValue(GrpBoxHeaderInfoProperty); }
			set { SetValue(GrpBoxHeaderInfoProperty, value); }
		}

		/// <summary>
		/// The battery argument is not read. Only the test availability is forwarded to
		/// CanTestChanged.
		/// </summary>
		public void UpdateBattery(Battery battery, TestHandler.CanTestResult canTest)
		{
			CanTestChanged(canTest);
		}

		/*****************************************************************************/
		//Methods from ResultTable.xaml
		/*****************************************************************************/

		/// <summary>
		/// Eventhandler for the Measurement settings tab OPtionsChanged
		/// </summary>
		/// <param name="sender">The giver of the event</param>
		/// <param name="e">Options IDs</param>
		private void MeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
		{
			// IDs outside the accepted range throw before any filtering, so an unexpected ID is
			// never ignored silently.
			ThrowExceptionIfIdIsUnknown(e.Id);

			// ROMeasurement changes are ignored, so the table does not react to them.
			if (e.Id == MeasurementSettingsId.ROMeasurement)
			{
				//This test is not run as par of normal HIT sequence. Therefor ignore it here as well.
				return;
			}

			// These three IDs pass the range check but change nothing in the table.
			if (e.Id == MeasurementSettingsId.Unknown1
				|| e.Id == MeasurementSettingsId.Unknown2
				|| e.Id == MeasurementSettingsId.Unknown3)
			{
				return;
			}

			// All refreshes every section below. Every other ID refreshes only its own section.
			// Header changes and sequence checks follow the same rule.
			bool setDefaultValues = e.Id == MeasurementSettingsId.All;

			if (setDefaultValues || e.Id == MeasurementSettingsId.OsplFreqRespSection)
			{
				SetSequenceCheck(HiTestTypes.OutputSoundPressureLevel, Config.Instance.StdTmMeasSettings.OsplFreqRespParameters.RunAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.OutputSoundPressureLevel, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.OutputSoundPressureLevel));
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.FogFreqRespSection)
			{
				SetSequenceCheck(HiTestTypes.Fog, Config.Instance.StdTmMeasSettings.FogFreqRespParameters.RunAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.Fog, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.Fog));
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.RtsFreqRespSection)
			{
				SetSequenceCheck(HiTestTypes.Rts, Config.Instance.StdTmMeasSettings.RtsFreqRespParameters.RunAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.Rts, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.Rts));
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.FrontBackRatioSection)
			{
				// This uses the FrontBackRatio flag; the lookup returns the first section whose flags
				// contain it.
				SetSequenceCheck(HiTestTypes.FrontBackRatio, Config.Instance.StdTmMeasSettings.FrontBackRatioParameters.RunFrontBackRatioAsDefault);
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.ThdSection)
			{
				SetSequenceCheck(HiTestTypes.Thd, Config.Instance.StdTmMeasSettings.ThdParameters.RunThdAsDefault);
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.EinSection)
			{
				SetSequenceCheck(HiTestTypes.InputNoiseLevel, Config.Instance.StdTmMeasSettings.EinParameters.RunEinAsDefault);
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.BatteryDrainSection)
			{
				SetSequenceCheck(HiTestTypes.BatteryDrain, Config.Instance.StdTmMeasSettings.BatteryDrainParameters.RunBatteryDrainAsDefault);
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.AttackReleaseSection)
			{
				SetSequenceCheck(HiTestTypes.AttackRelease, Config.Instance.StdTmMeasSettings.AttackParameters.RunAttackReleaseAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.AttackRelease, GetDefaultValueFromConfiguration(DescriptionFormatItemType.Frequency, HiTestTypes.AttackRelease));
			}

			if (setDefaultValues || e.Id == MeasurementSettingsId.InputOutputSection)
			{
				SetSequenceCheck(HiTestTypes.InputOutput, Config.Instance.StdTmMeasSettings.InputOutputParameters.RunInputOutputAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.InputOutput, GetDefaultValueFromConfiguration(DescriptionFormatItemType.Frequency, HiTestTypes.InputOutput));
			}


			// A telecoil settings change updates both the telecoil response section and the
			// telecoil MASL section.
			if (setDefaultValues || e.Id == MeasurementSettingsId.TelecoilSection)
			{
				SetSequenceCheck(HiTestTypes.TelecoilFreqResp, Config.Instance.StdTmMeasSettings.TelecoilParameters.RunTelecoilAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.TelecoilFreqResp, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.TelecoilFreqResp));

				SetSequenceCheck(HiTestTypes.TelecoilMasl, Config.Instance.StdTmMeasSettings.TelecoilMaslParameters.RunTelecoilForMaslAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.TelecoilMasl, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.TelecoilMasl));
			}

			// With All, the OSPL section is set a second time with the same configured values as
			// above.
			if (setDefaultValues)
			{
				SetSequenceCheck(HiTestTypes.OutputSoundPressureLevel, Config.Instance.StdTmMeasSettings.OsplFreqRespParameters.RunAsDefault);
				UpdateDescriptionFormatItem0(HiTestTypes.OutputSoundPressureLevel, GetDefaultValueFromConfiguration(DescriptionFormatItemType.SignalLevel, HiTestTypes.OutputSoundPressureLevel));
			}


			// The directionality adaptation setting is the Duration default, which becomes the
			// description number of the front/back ratio section.
			if (setDefaultValues || e.Id == MeasurementSettingsId.DirectionalityAdaptation)
			{
				double newValue = GetDefaultValueFromConfiguration(DescriptionFormatItemType.Duration, HiTestTypes.FrontBackRatio);
				UpdateDescriptionFormatItem0(HiTestTypes.FrontBackRatio, newValue);
			}

			// A change of standard or coupler only rebuilds the header, and the table rows are
			// left as they are.
			if (setDefaultValues || e.Id == MeasurementSettingsId.HitStandard)
			{
				UpdateHitStandardChange();
			}


			if (setDefaultValues || e.Id == MeasurementSettingsId.CouplerType)
			{
				UpdateHitStandardChange();
			}

		}

		/// <summary>
		/// Accepts IDs from All up to Unknown3 inclusive. This relies on those two members being
		/// the lowest and highest accepted values of the enum.
		/// </summary>
		private void ThrowExceptionIfIdIsUnknown(MeasurementSettingsId id)
		{
			// Values outside that range, such as a value cast from an integer, throw
			// ArgumentOutOfRangeException.
			if (id < MeasurementSettingsId.All || id > MeasurementSettingsId.Unknown3)
			{
				throw new ArgumentOutOfRangeException("ResultTable.ThrowExceptionIfIdIsUnknown says: Unknown ID = " + id);
			}
		}

		/// <summary>
		/// Sets the checkbox state of the first section whose flags contain hiTestType. It throws
		/// NullReferenceException if no section matches.
		/// </summary>
		private void SetSequenceCheck(HiTestTypes hiTestType, bool value)
		{
			TableSection tableRow = GetTableRowFromTestType(hiTestType);
			// The assignment happens only when the value actually changes.
			if (tableRow.SequenceChecked != value)
			{
				tableRow.SequenceChecked = value;
			}
		}

		/// <summary>
		/// Writes a new default description to the rows of one section. Rows showing measured data
		/// keep their measured description.
		/// </summary>
		private void UpdateDescriptionFormatItem0(HiTestTypes hiTestType, double value)
		{
			foreach (TableRowData singleRow in GetTableRowFromTestType(hiTestType).TableRowDataCollection)
			{
				// A row is updated only if it is empty and DataHandler has no data for the current
				// ear and test type.
				if (Should_We_UpdateDescriptionFormatItem0(singleRow, hiTestType))
				{
					singleRow.DescriptionFormatItem0 = value.ToString();
				}
			}
		}

		/// <summary>
		/// Returns false in the case where both the TableRowData is not empty
		/// and the DataHandler indicates that there is not data.
		/// Void data stored in DataHandler is the cause the DataHandler domain
		/// </summary>
		private bool Should_We_UpdateDescriptionFormatItem0(TableRowData tableRowData, HiTestTypes hiTestType)
		{
			// The ear is read again at the return below, and the result of the first IsEmpty call
			// is not used.
			EarStates currentEar = GetEarState.Invoke();

			DataHandler.Instance.IsEmpty(currentEar, hiTestType);

			// A row that already shows a value keeps its description, whatever DataHandler
			// reports.
			if (!tableRowData.IsEmpty)
			{
				return false;
			}

			// For an empty row, the answer depends on whether DataHandler holds data for this ear
			// and test type.
			return DataHandler.Instance.IsEmpty(GetEarState.Invoke(), hiTestType);
		}

		/// <summary>
		/// Maps a description type and test type to the configured value a run would use. Signal
		/// levels exist for OSPL, FOG, RTS and both telecoil types. Frequencies exist for
		/// input/output and attack/release. Any other pair throws ArgumentException.
		/// </summary>
		private static double GetDefaultValueFromConfiguration(DescriptionFormatItemType descriptionFormatItemType, HiTestTypes hiTestType)
		{
			// The switch needs single flag values. A combined flags value matches no case and
			// throws.
			switch (descriptionFormatItemType)
			{
				case DescriptionFormatItemType.SignalLevel:
					{
						switch (hiTestType)
						{
							case HiTestTypes.OutputSoundPressureLevel:
								{
									return Config.Instance.StdTmMeasSettings.OsplFreqRespParameters.SignalLevel;
								}
							case HiTestTypes.Fog:
								{
									return Config.Instance.StdTmMeasSettings.FogFreqRespParameters.SignalLevel;
								}
							case HiTestTypes.Rts:
								{
									return Config.Instance.StdTmMeasSettings.RtsFreqRespParameters.SignalLevel;
								}
							case HiTestTypes.TelecoilFreqResp:
								{
									return Config.Instance.StdTmMeasSettings.TelecoilParameters.MagneticInputLevel;
								}
							case HiTestTypes.TelecoilMasl:
								{
									return TelecoilMaslParameters.MagnetInputLevelForMasl;
								}
							default:
								{
									throw new ArgumentException("No default signal level for test type: " + hiTestType);
								}
						}
					}
				case DescriptionFormatItemType.Frequency:
					{
						switch (hiTestType)
						{
							case HiTestTypes.InputOutput:
								{
									return Config.Instance.StdTmMeasSettings.InputOutputParameters.Frequency.StandardIoFrequencyToHz();
								}
							case HiTestTypes.AttackRelease:
								{
									return Config.Instance.StdTmMeasSettings.AttackParameters.Frequency.StandardIoFrequencyToHz();
								}
							default:
								{
									throw new ArgumentException("No default signal level for test type: " + hiTestType);
								}
						}
					}
				// Duration ignores the test type and always returns the front/back ratio
				// directionality adaptation value.
				case DescriptionFormatItemType.Duration:
					{
						return Config.Instance.StdTmMeasSettings.FrontBackRatioParameters.DirectionalityAdaptation;
					}
				default:
					{
						throw new ArgumentException("No default value. hiTestType=" + hiTestType + " descriptionFormatItemType=" + descriptionFormatItemType);
					}
			}
		}

		/// <summary>
		/// Returns the first section whose flags contain all bits of hiTestType. Sections are
		/// searched in the order InitializeTableRows added them.
		/// </summary>
		private TableSection GetTableRowFromTestType(HiTestTypes hiTestType)
		{
			foreach (TableSection singleRow in TableSections)
			{
				// HasFlag with a zero hiTestType is true for every section, so a zero value would
				// return the first section, OSPL.
				if (singleRow.HiTestType.HasFlag(hiTestType))
				{
					return singleRow;
				}
			}

			// No match throws NullReferenceException. Every caller passes test types that
			// InitializeTableRows creates, so each lookup finds a section.
			throw new NullReferenceException("No TableRow with specified hiTestType");
		}

		/// <summary>
		/// Switching ears reloads every row for the new ear by refreshing with NoTest.
		/// </summary>
		public void EarStateChanged()
		{
			HitDataChanged(HiTestTypes.NoTest);
		}

		/// <summary>
		/// Public entry point, also used by UpdateBattery. It sets the control-level flag and then
		/// lets each section update its own state.
		/// </summary>
		public void CanTestChanged(TestHandler.CanTestResult canTest)
		{
			// Any result other than Ok disables the sequence controls.
			SequenceEnabled = canTest == TestHandler.CanTestResult.Ok;

			foreach (TableSection tableSection in TableSections)
			{
				tableSection.CanTestChanged(canTest);
			}
		}

		/// <summary>
		/// Deletes the measurement data related to the current table row.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">Provides the Click event data.</param>
		private void DeleteMeasurement(object sender, RoutedEventArgs e)
		{
			// Deletes the data of the clicked section's test type for the current ear only. The
			// other ear's results stay stored.
			TableSection tableSection = GetTableSectionFromTag(sender);
			EarStates currentEar = GetEarState.Invoke();

			// The rows are not cleared here. They change only when HitDataChanged or
			// EarStateChanged reloads them.
			DataHandler.Instance.Remove(tableSection.HiTestType, currentEar);
		}

		/// <summary>
		/// Reports the started test as a feature use. StartTest calls this before the tests begin.
		/// </summary>
		private void TrackTestStart(HiTestTypes hiTest)
		{
			string trackingString = GetTrackingString(hiTest);
			TrackingAnalyst.Instance.TrackFeature(trackingString);
		}

		/// <summary>
		/// Builds a feature name from "HIT." and a short label for one test type. For example, Thd
		/// gives "HIT.THD" and BatteryDrain gives "HIT.BatteryConsumption".
		/// </summary>
		private static string GetTrackingString(HiTestTypes hiTest)
		{
			// The "HIT." prefix is always present, even for values that match no case.
			var trackingString = new StringBuilder("HIT.");
			switch (hiTest)
			{
				case HiTestTypes.OutputSoundPressureLevel:
					trackingString.Append("OSPL");
					break;
				case HiTestTypes.Rts:
					trackingString.Append("RTS");
					break;
				case HiTestTypes.Fog:
					trackingString.Append("FOG");
					break;
				case HiTestTypes.TelecoilFreqResp:
					trackingString.Append("Telecoil");
					break;
				case HiTestTypes.TelecoilMasl:
					trackingString.Append("TelecoilMASL");
					break;
				case HiTestTypes.Thd:
					trackingString.Append("THD");
					break;
				case HiTestTypes.InputOutput:
					trackingString.Append("InputOutput");
					break;
				case HiTestTypes.BatteryDrain:
					trackingString.Append("BatteryConsumption");
					break;
				case HiTestTypes.InputNoiseLevel:
					trackingString.Append("EIN");
					break;
				case HiTestTypes.AttackRelease:
					trackingString.Append("AttackRelease");
					break;
				case HiTestTypes.FrontBackRatio:
					trackingString.Append("Directionality");
					break;
				// Combined values from StartSelectedTests, and NoTest, match no case and append
				// the enum value's own text.
				default:
					trackingString.Append(hiTest);
					break;
			}

			return trackingString.ToString();
		}
	}
}
