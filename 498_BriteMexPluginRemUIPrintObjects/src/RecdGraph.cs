/*
 * Prints a response graph and a RECD graph for each included ear, both built from the same
 * measurement record. DrawGraph clones ViewOptions so the RECD graphs get their own ICommonView
 * object. It then turns the cloned left and right measurements from Data into Records and builds
 * one ItemSet and two Graphs per ear. After that it adds overlays and curves, sets the vertical
 * ranges, draws a DualGraphWrapper and disposes the graphs. Every dictionary add and lookup uses
 * the same ear test (SelectedEar is that ear, or AutoScale is Both), so a key always exists
 * wherever it is read. The IViewOptionEx setter must supply remView before drawing, because
 * ItemSets take their colors from it.
 */
namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
	using Visibility = BriteMex.Plugin.Rem.Data.Configuration.Visibility;
	using System;
	using System.Collections.Generic;
	using IxbeVel.MeasurementMetaData.Interface;
	using BriteMex.BaseGraph;
	using BriteMex.Data.Rem_200;
	using BriteMex.Plugin;
	using BriteMex.Plugin.Rem.Data.Configuration;
	using BriteMex.Plugin.Rem.Data.StateStore;
	using BriteMex.Plugin.Rem.DataTypes;
	using BriteMex.Plugin.Rem.UI.Components;
	using BriteMex.Plugin.Rem.UI.Components.Graphs;

	using DateTime = System.DateTime;
	using Drawing = System.Drawing;
	using Windows = System.Windows.Forms;

	using MinMax = Plugin.Rem.UI.Components.MinMaxClass;
	using Record = Plugin.Rem.Data.Storage.Record;
	using BriteMex.Plugin.Rem.Utility;
	using static BriteMex.Plugin.Rem.Types;

	internal class RecdGraph : REMBaseGraph, IViewOptionEx
	{
		/// <summary>
		/// Reset to its default in SetValue and passed to ItemSet.Update in UpdateCurves as the
		/// test type to show.
		/// </summary>
		private TestType testType;
		public TestType TestType
		{
			get { return this.testType; }
			set { this.testType = value; }
		}

		/// <summary>
		/// When Both, each ear-gated step includes both ears whatever SelectedEar holds.
		/// </summary>
		private EarStates autoScale;
		public EarStates AutoScale
		{
			get { return this.autoScale; }
			set { this.autoScale = value; }
		}

		protected internal override object CreateDefault()
		{
			return new RecdView();
		}

		public override string OptionsType
		{
			get { return "BriteMex.Plugin.Rem.Recd"; }
		}

		/// <summary>
		/// Each attribute row holds a name in column 0 and a value in column 1, and unknown names
		/// are ignored. testType is reset first, so a missing TestType row leaves the default.
		/// AutoScale is not reset, and an empty value maps to Both: {"AutoScale", ""} gives
		/// EarStates.Both.
		/// </summary>
		protected override void SetValue(string[,] attributes)
		{
			base.SetValue(attributes);
			string value = string.Empty;
			this.testType = default(TestType);
			for (int i = 0; i < attributes.GetLength(0); i++)
			{
				value = attributes[i, 1];
				switch (attributes[i, 0])
				{
					case "TestType":
						this.TestType = Utility.GetEnum<TestType>(value);
						break;
					case "AutoScale":
						if (value != "")
						{
							this.AutoScale = Utility.GetEnum<EarStates>(value);
						}
						else
						{
							this.AutoScale = EarStates.Both;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Refilled with a fresh clone of ViewOptions on every draw, and passed only to the RECD
		/// graphs.
		/// </summary>
		private object ViewOptions2 = null;
		/// <summary>
		/// Set only through the IViewOptionEx setter.
		/// </summary>
		private IAllUsersKernelConfiguration kernelOptions = null;
		private RemView remView;

		/// <summary>
		/// One instance shared by every Graph this class builds.
		/// </summary>
		private Shared.Vsm.Data.Configuration.SeverityBands severityBands = new Shared.Vsm.Data.Configuration.SeverityBands(10000);

		/// <summary>
		/// Lets the same Graph class serve both roles; SetupGraph maps it to GraphCurveType.
		/// </summary>
		public enum TargetTypes
		{
			Response,
			RECD
		}

		protected override void DrawGraph(Windows::PaintEventArgs e)
		{
			var theConfiguration = new Configuration();
			// The clone must exist before the graphs are built, because the RECD graphs and their
			// SetupGraph calls read it.
			this.ViewOptions2 = ((ICloneable)this.ViewOptions).Clone();

			// First create the measurement data
			var remInfo = new Dictionary<EarStates, Record>() { { EarStates.Right, null }, { EarStates.Left, null } };
			// Depending on selection, create data (aided or unaided) for left, right, or both ears.
			var groupItemSets = new Dictionary<EarStates, ItemSet>();

			// Get curve item sets, one per ear.
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				// One ItemSet per ear, shared by that ear's response and RECD graphs and by the
				// overlay and curve updates.
				groupItemSets.Add(EarStates.Left, new ItemSet(this.remView.CurveColors));
			}
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				groupItemSets.Add(EarStates.Right, new ItemSet(this.remView.CurveColors));
			}

			// Use the standard graph view ranges.
			((ICommonView)this.ViewOptions).ViewMode = ViewMode.UseStandardView;
			((ICommonView)this.ViewOptions2).ViewMode = ViewMode.UseStandardView;
			// Only left and right measurement actions are used. A later action for the same ear
			// replaces an earlier one, so the last one in Data wins.
			foreach (var action in this.Data)
			{
				switch (action.ActionData.ActionId.DataType)
				{
					case NorsaVel.NoahDataTypeCodes.DataType.MeasurementLeft:
						if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
						{
							// The Record is built from a copy of MeasurementData rather than from
							// the action's own object.
							object clonedData = ((ICloneable)action.MeasurementData).Clone();
							remInfo[EarStates.Left] = Record.FromPluginMeasurementData(clonedData as BriteMex.Plugin.IPluginMeasurementData);
						}
						break;
					case NorsaVel.NoahDataTypeCodes.DataType.MeasurementRight:
						if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
						{
							object clonedData = ((ICloneable)action.MeasurementData).Clone();
							remInfo[EarStates.Right] = Record.FromPluginMeasurementData(clonedData as BriteMex.Plugin.IPluginMeasurementData);
						}
						break;
				}
			}

			// Group Graphs is used to stack the graph curves, one curve on top of the other.
			// Using a Dictionary, key is EarState.
			var responseGraphs = new Dictionary<EarStates, Graph>();
			var recdGraphs = new Dictionary<EarStates, Graph>();

			// Picks the most recent unaided-gain entry across both ears, even if one record is
			// null. Its settings feed every graph, and its timestamp feeds UpdateCurves.
			var mostRecentRecordEntry = CurveHelpers.GetMostRecentRecordEntry(remInfo[EarStates.Left],
				remInfo[EarStates.Right], TestType.RealEarUnaidedGain);
			FittingDetailsSettings fittingDetailsSettings = null;
			fittingDetailsSettings = FittingDetailsSettings.GetFittingDetailsSettings(mostRecentRecordEntry);

			// Now create Graphs.
			// The TargetType enumeration lets us use the same Graph classes to show response and RECD.
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				// All four graphs use RealEarAidedGain. Response and RECD graphs differ only in
				// the view-options object and the TargetTypes passed to SetupGraph.
				responseGraphs.Add(EarStates.Left, new Graph(TestModality.AirConduction, TestType.RealEarAidedGain,
					DataTypes.Ear.Left, this.remView, theConfiguration.RemMeasurementSettings, (ICommonView)this.ViewOptions, theConfiguration.ReadOnly, null,
					this.severityBands, fittingDetailsSettings, false, "No debug string"));

				// set graph properties.
				this.SetupGraph(responseGraphs[EarStates.Left], DataTypes.Ear.Left, (ICommonView)this.ViewOptions, groupItemSets[EarStates.Left], remInfo[EarStates.Left], TargetTypes.Response);

				recdGraphs.Add(EarStates.Left, new Graph(TestModality.AirConduction, TestType.RealEarAidedGain,
					 DataTypes.Ear.Left, this.remView, theConfiguration.RemMeasurementSettings, (ICommonView)this.ViewOptions2, theConfiguration.ReadOnly, null,
					 this.severityBands, fittingDetailsSettings, false, "No debug string"));

				// set graph properties.
				this.SetupGraph(recdGraphs[EarStates.Left], DataTypes.Ear.Left, (ICommonView)this.ViewOptions2, groupItemSets[EarStates.Left], remInfo[EarStates.Left], TargetTypes.RECD);
			}
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				responseGraphs.Add(EarStates.Right, new Graph(TestModality.AirConduction, TestType.RealEarAidedGain,
					DataTypes.Ear.Right, this.remView, theConfiguration.RemMeasurementSettings, (ICommonView)this.ViewOptions, theConfiguration.ReadOnly, null,
					this.severityBands, fittingDetailsSettings, false, "No debug string"));

				// set graph properties.
				this.SetupGraph(responseGraphs[EarStates.Right], DataTypes.Ear.Right, (ICommonView)this.ViewOptions, groupItemSets[EarStates.Right], remInfo[EarStates.Right], TargetTypes.Response);

				recdGraphs.Add(EarStates.Right, new Graph(TestModality.AirConduction, TestType.RealEarAidedGain,
					 DataTypes.Ear.Right, this.remView, theConfiguration.RemMeasurementSettings, (ICommonView)this.ViewOptions2, theConfiguration.ReadOnly, null,
					 this.severityBands, fittingDetailsSettings, false, "No debug string"));

				// set graph properties.
				this.SetupGraph(recdGraphs[EarStates.Right], DataTypes.Ear.Right, (ICommonView)this.ViewOptions2, groupItemSets[EarStates.Right], remInfo[EarStates.Right], TargetTypes.RECD);
			}

			// Create measured data overlay.
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				// These blocks use the same ear condition the graphs were created with, so the
				// lookups find their keys.
				SwitchResponseOverlays(Ear.Left, remInfo[EarStates.Left], groupItemSets[EarStates.Left], responseGraphs[EarStates.Left]);
			}
			// Only the response graphs receive the measured-unaided overlay; the RECD graphs get
			// none.
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				SwitchResponseOverlays(Ear.Right, remInfo[EarStates.Right], groupItemSets[EarStates.Right], responseGraphs[EarStates.Right]);
			}

			// Setup and update Graphs for left, right, or both ears.
			DateTime mostRecentRecordEntryTimeStamp = (mostRecentRecordEntry != null) ? mostRecentRecordEntry.Timestamp : DateTime.MinValue;
			// Both graphs of an ear get curves from the same ItemSet. The timestamp is
			// DateTime.MinValue when no recent entry was found.
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				this.UpdateCurves(remInfo[EarStates.Left], groupItemSets[EarStates.Left], responseGraphs[EarStates.Left], DataTypes.Ear.Left, mostRecentRecordEntryTimeStamp);
				this.UpdateCurves(remInfo[EarStates.Left], groupItemSets[EarStates.Left], recdGraphs[EarStates.Left], DataTypes.Ear.Left, mostRecentRecordEntryTimeStamp);
            }
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				this.UpdateCurves(remInfo[EarStates.Right], groupItemSets[EarStates.Right], responseGraphs[EarStates.Right], DataTypes.Ear.Right, mostRecentRecordEntryTimeStamp);
				this.UpdateCurves(remInfo[EarStates.Right], groupItemSets[EarStates.Right], recdGraphs[EarStates.Right], DataTypes.Ear.Right, mostRecentRecordEntryTimeStamp);
            }

			// Update view range for the both ears graphs.  Since they're stacked, we only need one view range.
			var minMaxRECD = new ViewRangeSpecification(-300, 300);
			// The response graphs share one range computed from their data, while the RECD graphs
			// use the fixed -300..300 range. Both replace the -200..1400 range that SetupGraph
			// set.
			var minMaxGraph = UpdateGraphRange(responseGraphs);

			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				responseGraphs[EarStates.Left].UpdateRange(((MinMax)minMaxGraph).Min, ((MinMax)minMaxGraph).Max);
				recdGraphs[EarStates.Left].UpdateRange(((MinMax)minMaxRECD).Min, ((MinMax)minMaxRECD).Max);
			}
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				responseGraphs[EarStates.Right].UpdateRange(((MinMax)minMaxGraph).Min, ((MinMax)minMaxGraph).Max);
				recdGraphs[EarStates.Right].UpdateRange(((MinMax)minMaxRECD).Min, ((MinMax)minMaxRECD).Max);
			}

			// Instantiate the correct DualGraphWrapper and draw the result.
			Plugin.IPrintable graph = null;
			bool svgMode = false;
			// A wrapper is made only when SelectedEar is exactly Left or Right. For any other
			// value, graph stays null and Draw is skipped.
			if (this.SelectedEar == EarStates.Right)
			{
				graph = new DualGraphWrapper(responseGraphs[EarStates.Right], recdGraphs[EarStates.Right], svgMode, 30);
			}
			if (this.SelectedEar == EarStates.Left)
			{
				graph = new DualGraphWrapper(responseGraphs[EarStates.Left], recdGraphs[EarStates.Left], svgMode, 30);
			}

			if (graph != null)
			{
				graph.Draw(e);
			}

			// Cleanup
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				// Disposal uses the same ear test as creation, so every graph created in this call
				// is disposed.
				responseGraphs[EarStates.Left].Dispose();
				recdGraphs[EarStates.Left].Dispose();
			}

			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				responseGraphs[EarStates.Right].Dispose();
				recdGraphs[EarStates.Right].Dispose();
			}

			responseGraphs = null;
			recdGraphs = null;
		}

		/// <summary>
		/// Does nothing when the record is null. Otherwise it loads the ItemSet using the ear's
		/// visibility, then sets each item's checked state. Every item is first marked checked,
		/// then SetSelectedCurves applies the ear's visibility table, so the table decides the
		/// final state. Finally the graph's recorded curves are refreshed.
		/// </summary>
		private void UpdateCurves(Record ourRemData, ItemSet itemSet, Graph graph, DataTypes.Ear ear, DateTime mostRecentRecordEntryTimeStamp)
		{
			if (ourRemData != null)
			{
				itemSet.Update(ourRemData, this.testType, TestModality.AirConduction,
					((ICommonView)this.ViewOptions).CurveVisibility[ear],
					((ICommonView)this.ViewOptions).CurveVisibility[ear], mostRecentRecordEntryTimeStamp);
				foreach (var item in itemSet.Items)
				{
					item.Value.IsChecked = true;
				}

				this.SetSelectedCurves(itemSet, ((ICommonView)this.ViewOptions).CurveVisibility, ear);
				graph.UpdateRecordedCurves(ear, itemSet, ourRemData, ((ICommonView)this.ViewOptions).ViewMode);
			}
		}

		/// <summary>
		/// Gathers stored aided test data or may switch to unaided data if not available.  Hard drive files can be either
		/// way, but stored memory contains at most one of each.
		/// </summary>
		/// <param name="ear">Identifies desired ear.</param>
		/// <param name="ourRemData">Aided data on which to overlay simulated results (if requested in Prescribed Options).</param>
		/// <param name="itemSet">Item set associated with this curve/ear combination.</param>
		/// <param name="graph">Trgeted graph object.</param>
		private void SwitchResponseOverlays(DataTypes.Ear ear, Record ourRemData, ItemSet itemSet, Graph graph)
		{
			// Assign unaided stored data to graph item
			if (ourRemData != null)
			{
				// Switches the MeasuredUnaided overlay on for this ear, using the aided record
				// passed in.
				graph.SwitchOverlay(ear, Overlays.MeasuredUnaided, true, itemSet, ourRemData, null);
			}
		}

		/// <summary>
		/// Update scaling graph range based on the actual values to be displayed.
		/// </summary>
		/// <param name="graphs">Response graphs, keyed by ear.</param>
		private ViewRangeSpecification UpdateGraphRange(Dictionary<EarStates, Graph> graphs)
		{
			// Gathers the included response graphs with the usual ear test, so the returned range
			// covers the data of every graph that will be stacked.
			var graphToUpdate = new List<Graph>();
			if (this.SelectedEar == EarStates.Left || this.AutoScale == EarStates.Both)
			{
				graphToUpdate.Add(graphs[EarStates.Left]);
			}
			if (this.SelectedEar == EarStates.Right || this.AutoScale == EarStates.Both)
			{
				graphToUpdate.Add(graphs[EarStates.Right]);
			}
			return ViewRanges.GetViewRange(graphToUpdate, false, false);
		}

		private void SetSelectedCurves(ItemSet itemSet, Visibility visibility, DataTypes.Ear ear)
		{
			foreach (var item in itemSet.Items)
			{
				// The ear's visibility table must hold an entry for every key in the ItemSet.
				item.Value.IsChecked = visibility[ear][item.Key];
			}
		}

		/// <summary>
		/// Gives the graph an ear-specific frame pen and side label, then sets its curve type and
		/// loads the first curves. The graph then gets a white background and a starting range of
		/// -200..1400, which DrawGraph later overwrites. Curves are loaded with the ViewMode of
		/// ViewOptions.
		/// </summary>
		private void SetupGraph(Graph graph, DataTypes.Ear ear, ICommonView viewSettings, ItemSet itemSet, Record record, TargetTypes targetType)
		{
			graph.SetFramePen(CommonUI.Instance.FramePen[ear]);
			switch (ear)
			{
				case DataTypes.Ear.Left:
					graph.SideLabel = StringResource.strLeft;
					break;
				case DataTypes.Ear.Right:
					graph.SideLabel = StringResource.strRight;
					break;
			}

			// set graph curve types
			if (targetType == TargetTypes.RECD)
			{
				graph.GraphCurveType = GraphCurveType.RECD;
			}
			else
			{
				graph.GraphCurveType = GraphCurveType.Response;
			}

			graph.UpdateRecordedCurves(ear, itemSet, record, ((ICommonView)this.ViewOptions).ViewMode);

			// Overwrite the default background colors with white.
			graph.BackColor = Drawing.Color.White;
			// A new brush is created on each call.
			graph.BackgroundBrush = new Drawing.SolidBrush(Drawing.Color.White);

			graph.UpdateRange(-200, 1400);
		}

		/// <summary>
		/// The cast throws if ViewOptions is not a RecdView; CreateDefault supplies a RecdView.
		/// </summary>
		private RecdView RecdViewOptions => (RecdView)this.ViewOptions;

		private string[] optionTypes = new string[] { "Config.ZalriVio", "BriteMex.Plugin.Rem.RemPlugin" };

		public string[] OptionTypes => optionTypes;

		/// <summary>
		/// The getter returns only the kernel configuration. The setter needs at least two
		/// elements: element 0 must be an IAllUsersKernelConfiguration, or ArgumentException is
		/// thrown. Element 1 is a RemView, or null, which yields a new RemView.
		/// </summary>
		object[] IViewOptionEx.ViewOptions
		{
			get { return new object[] { this.kernelOptions }; }
			set
			{
				if (!(value[0] is IAllUsersKernelConfiguration))
				{
					throw new System.ArgumentException();
				}
				this.kernelOptions = (IAllUsersKernelConfiguration)value[0];
				if (value[1] == null)
					this.remView = new RemView();
				else
					this.remView = (RemView)value[1];
			}
		}
	}
}
