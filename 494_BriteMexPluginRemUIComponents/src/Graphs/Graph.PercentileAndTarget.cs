/*
 * Draws range bands and dashed target curves from a measurement record onto the parent graph's
 * layers. Each class keeps a live shape for the current measurement, taken from entry 0 under
 * TestType.Unknown, and rebuilds one recorded shape per enabled item on every UpdateRecord.
 * Percentile fills the area between a lower curve (RangeEar1) and an upper curve (RangeEar2).
 * Target draws one dashed curve chosen by view mode, and TargetSymbol reuses that choice but draws
 * numbered symbol images instead. Live shapes are rebuilt only when the curve colour changes, and
 * in HL scale curves are passed through Hl2Spl.SPL2HL before drawing.
 */
using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using BriteMex.BaseGraph;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Logic;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Utility;
using SuiteRemoteData = BriteMex.Data.Rem_200;
using SuiteRemoteHitData = BriteMex.Data.RemHit.RemHit200;
using DSP = BriteMex.Modules.FftCurve.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
#region  Foundation for specific graphs
	public partial class Graph
	{
		internal partial class Percentile : Graph.Curve
		{
			/// <summary>
			/// Set to the item set's current curve id by every InitializeLive(ItemSet) call;
			/// int.MinValue until the first live update.
			/// </summary>
			int lastCurveId = int.MinValue;
			/// <summary>
			/// Live band layer is GetActiveLayer(500), kept apart from the recorded shapes, whose
			/// layers come from each item's LayerId plus recordedLayerOffset.
			/// </summary>
			uint liveLayerOffset = 500;

			public Percentile(Graph parent, CurveShapeType shapeType, TestType testType, RemView remViewSettings, ICommonView viewSettings,
				int broadbandCorrection)
				: base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
			{
				this.testType = testType;
				this.remViewSettings = remViewSettings;

				// Builds both live shapes in ReurColor at construction, so _activeShape is set
				// before the first UpdateCurrent.
				InitializeLive();
			}

			public override void UpdateCurrent(ItemSet itemSet, Record record, Types.ViewMode viewMode)
			{
				// Outside the try block, so a failure while rebuilding the brush or shapes
				// propagates to the caller. Only a colour change rebuilds anything.
				InitializeLive(itemSet);
				try
				{
					// Swaps between the step and smooth live shapes when the configured style
					// differs from the one last applied.
					if (remViewSettings.CurveStyle != shapeStyle)
					{
						SetShapeStyle(remViewSettings.CurveStyle);
					}
					DSP.Curve lowCurve = null;
					DSP.Curve highCurve = null;
					// In HL scale each edge is converted separately. SPL2HL receives the measured
					// curve, a curve from the matching Get...ConvertCurve helper, and the parent's
					// ear.
					if( ViewSettings.ViewModeScale == GraphType.HL)
					{
						lowCurve = GetHlSplConvertCurve(record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar1]);
						Hl2Spl.SPL2HL(record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar1], lowCurve, parent._ear);
						highCurve = GetHlSplConvertCurveHigh(record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar2]);
						Hl2Spl.SPL2HL(record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar2], highCurve, parent._ear);
					}
					else
					{
						lowCurve = record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar1];
						highCurve = record[TestType.Unknown][0].Measurement[StorageCurveType.RangeEar2];
					}
					// The band's value range runs from the lower edge's minimum to the upper
					// edge's maximum.
					SetLiveMinimumMaximum(lowCurve.cB.Min, highCurve.cB.Max);
					(_activeShape as RangeShape).Update(lowCurve, highCurve);
					// Inserted again after the update so the refreshed band is on its layer.
					_activeShape.Insert();
				}
				catch (Exception)
				{
				}
			}

			/// <summary>
			/// Rebuilds every recorded band from scratch. The live shape is only removed from view,
			/// not disposed, so UpdateCurrent can insert it again later.
			/// </summary>
			public override void UpdateRecord(ItemSet itemSet, Record record, Types.ViewMode viewMode)
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
				}

				// Old recorded shapes and the recorded min/max must be cleared first, or bands
				// from the previous record would remain and widen the range.
				ClearRecordedShapes();
				ResetMinimumMaximum();

				foreach (KeyValuePair<int, Item> item in itemSet.Items)
				{
					Item it = item.Value;

					if (!it.IsEnabled())
						continue;

					// Example: an item with LayerId 4 is placed at layer 4 + recordedLayerOffset,
					// below or above the live band depending on that offset.
					uint layerId = it.LayerId + recordedLayerOffset;

					RangeShape shape;
					
					// Any style other than Step gets a smooth band, matching the current view
					// setting at the time of this call.
					if (remViewSettings.CurveStyle == CurveStyle.Step)
					{
						shape = new StepRangeShape(shapeType, parent._layers, it.ID, layerId, it.RangeBrush, ViewSettings,
							broadbandCorrection, false);
					}
					else
					{
						shape = new SmoothRangeShape(shapeType, parent._layers, it.ID, layerId, it.RangeBrush, ViewSettings,
							broadbandCorrection, false);
					}

					// Each item has its own try block, so one item with bad data is skipped while
					// the rest are still drawn.
					try
					{
						shape.Checked = it.IsChecked;
						DSP.Curve line_low = null;
						DSP.Curve line_high = null;

						// When no entry matches the item's ID, the new shape is never added and is
						// simply dropped.
						RecordEntry measurement = GetRecordEntry(record[it.TestType], it.ID);
						if (measurement != null)
						{
							DSP.Curve lowCurve = measurement.Measurement[StorageCurveType.RangeEar1];
							DSP.Curve highCurve = measurement.Measurement[StorageCurveType.RangeEar2];
							if (ViewSettings.ViewModeScale == GraphType.HL)
							{
								line_low = GetHlSplConvertCurve(lowCurve);
								Hl2Spl.SPL2HL(lowCurve, line_low, parent._ear);
								line_high = GetHlSplConvertCurveHigh(highCurve);
								Hl2Spl.SPL2HL(highCurve, line_high, parent._ear);
							}
							else
							{
								line_low = lowCurve;
								line_high = highCurve;
							}

							shape.Update(line_low, line_high);
							AddRecordedShape(shape);
							// Unchecked bands are drawn but do not widen the recorded range.
							if (shape.Checked)
							{
								UpdateRecordMinimumMaximum(line_low.cB.Min, line_high.cB.Max);
							}
						}
					}
					catch (Exception)
					{
					}
				}

				// All bands are shown together once the loop has filled the list.
				ShowRecordedShapes();
			}

			/// <summary>
			/// Replaces the recorded band's brush with the item's current RangeBrush. The shape is
			/// cast to RangeShape, matching how UpdateRecord builds it.
			/// </summary>
			protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
			{
				(recShape as RangeShape).Brush = item.RangeBrush;
			}

			/// <summary>
			/// Frees the live band's brush before the base disposal. The field is nulled so a
			/// repeated call does nothing extra.
			/// </summary>
			public override void Dispose()
			{
				if (brush != null)
				{
					brush.Dispose();
					brush = null;
				}

				base.Dispose();
			}


			/// <summary>
			/// A current curve id of -1 gives black; otherwise the colour comes from the test
			/// type's palette. When the colour is unchanged, the existing brush and shapes are
			/// kept. Otherwise the old brush is disposed and a semi-transparent one is made, then
			/// new step and smooth shapes are built on the live layer.
			/// </summary>
			private void InitializeLive(ItemSet itemSet)
			{
				lastCurveId = itemSet.CurrentCurveId;
				Color newColor;

				if (itemSet.CurrentCurveId == -1 )
				{
					newColor = System.Drawing.Color.Black;
				}
				else
				{
					newColor = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
				}

				if (newColor != color)
				{
					color = newColor;
					if (brush != null)
					{
						brush.Dispose();
						brush = null;
					}

					brush = new SolidBrush(GuiColors.Semitransparent(color));
					uint layerId = GetActiveLayer(liveLayerOffset);

					rangeShapeStep = new StepRangeShape(shapeType, parent._layers, 0, layerId, brush, ViewSettings, broadbandCorrection, true);
					rangeShapeSmooth = new SmoothRangeShape(shapeType, parent._layers, 0, layerId, brush, ViewSettings, broadbandCorrection, true);

					// SetShapeStyle first removes the previous _activeShape, which still points at
					// the old instance, and then inserts one of the new shapes.
					SetShapeStyle(remViewSettings.CurveStyle);
				}
			}

			/// <summary>
			/// For use on start up only
			/// </summary>
			private void InitializeLive()
			{
				// Startup colour is ReurColor. The color field is not set here, so the first
				// InitializeLive(ItemSet) compares against whatever color already holds.
				Color newColor = (Color)remViewSettings.CurveColors.ReurColor;
				brush = new SolidBrush(GuiColors.Semitransparent(newColor));
				uint layerId = GetActiveLayer(liveLayerOffset);

				rangeShapeStep = new StepRangeShape(shapeType, parent._layers, 0, layerId, brush, ViewSettings, broadbandCorrection, true);
				rangeShapeSmooth = new SmoothRangeShape(shapeType, parent._layers, 0, layerId, brush, ViewSettings, broadbandCorrection, true);

				SetShapeStyle(remViewSettings.CurveStyle);
			}

			/// <summary>
			/// Removes the current live shape, selects the step or smooth instance and inserts it.
			/// Any other style value leaves _activeShape unchanged, though shapeStyle still records
			/// the requested style and the shape is reinserted.
			/// </summary>
			private void SetShapeStyle(CurveStyle style)
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
				}

				switch (style)
				{
					case CurveStyle.Step:
						_activeShape = rangeShapeStep;
						break;

					case CurveStyle.Smooth:
						_activeShape = rangeShapeSmooth;
						break;
				}

				shapeStyle = style;

				_activeShape.Insert();
			}
		}

		/// <summary>
		/// Used for Feddersen test
		/// </summary>
		internal class Target : Curve
		{
			/// <summary>
			/// Pen width for the startup live curve, before any measured curve supplies a width.
			/// </summary>
			private const int INITIAL_PEN_WIDTH = 3;

			int lastCurveId = int.MinValue;
			/// <summary>
			/// Live target sits at GetActiveLayer(6500). Recorded targets use item.LayerId + 6000
			/// plus an optional offset.
			/// </summary>
			uint liveLayerOffset = 6500;
			uint recordedLayerOffset = 6000;
			StepCurveShape liveStepsShape;
			SmoothCurveShape liveSmoothCurveShape;
			protected CurveStyle shapeStyle;
			protected RemView remViewSettings;
			Pen pen;
			protected Color color;
			/// <summary>
			/// Passed to AidedThreshold.GetCurve in Hl view mode. Created with RIlab resolution.
			/// </summary>
			DSP.Curve patCurve = new DSP.Curve(DSP.CurveType.CurveTypes.Resolution.RIlab, 0);
			TestType testType;
			/// <summary>
			/// Holds the live pen's width as it was when GetRecordedShape(id, item, smoothing,
			/// offset) last ran.
			/// </summary>
			float oldPenWidth;


			public Target(Graph parent, CurveShapeType shapeType,TestType testType, RemView remViewSettings, ICommonView viewSettings,  int broadbandCorrection) :
				base(parent, shapeType, viewSettings, broadbandCorrection, "No debug string")
			{
				this.remViewSettings = remViewSettings;
				this.testType = testType;
				InitializeLive();
			}

			/// <summary>
			/// Gets the live curve from entry 0 under TestType.Unknown, using the record's applied
			/// REUG curve. A null curve leaves the display untouched.
			/// </summary>
			public override void UpdateCurrent(ItemSet itemSet, Record record, Types.ViewMode viewMode)
			{
				try
				{
					DSP.Curve curve = GetCurve(record[TestType.Unknown][0], record.AppliedReugCurve);
					if (curve != null)
					{
						// The width from GetLivePenWidth only takes effect when the colour has
						// changed, because InitializeLive rebuilds the pen only then.
						InitializeLive(itemSet, GetLivePenWidth(curve));

						// InitializeLive always leaves the Smooth style selected, so this check
						// switches to Step when the settings ask for it.
						if (remViewSettings.CurveStyle != shapeStyle)
						{
							SetLiveShapeStyle(remViewSettings.CurveStyle);
						}

						SetLiveMinimumMaximum(curve.cB.Min, curve.cB.Max);
						(_activeShape as CurveShape).Update(curve);
						_activeShape.Insert();
					}
				}
				catch (Exception)
				{
				}
			}

			/// <summary>
			/// Unlike Percentile, the live shape is disposed and color is reset to Color.Empty. The
			/// next UpdateCurrent then sees a new colour and rebuilds the live pen and shapes, and
			/// SetLiveShapeStyle skips Remove because _activeShape is null.
			/// </summary>
			public override void UpdateRecord(ItemSet itemSet, Record record, Types.ViewMode viewMode)
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
					_activeShape.Dispose();
					_activeShape = null;
					color = Color.Empty;
				}

				ClearRecordedShapes();
				ResetMinimumMaximum();

				Smoothing smoothing;

				foreach (KeyValuePair<int, Item> item in itemSet.Items)
				{
					Item it = item.Value;

					if (!it.IsEnabled())
						continue;

					// Recorded curves use the REUG selected from the fitting's applied REUR, not
					// the record's AppliedReugCurve used for the live curve.
					DSP.Curve curve = GetCurve(GetRecordEntry(record[it.TestType], it.ID),parent.GetSelectedREUG(record, parent.fittingDetails.AppliedReur.AppliedReur));
					// Audiometric-only curves are drawn as plain lines (Smoothing.Never). All
					// other curves, including a null one, get Smoothing.Always.
					if (curve != null && SmoothOrLineCurveShape.IsAudiometricOnly(curve))
						smoothing = Smoothing.Never;
					else
						smoothing = Smoothing.Always;

					// The shape is built before the null check and discarded when the item has no
					// curve.
					Shape newShape = this.GetRecordedShape(item.Key, it, smoothing);

					if (curve != null)
					{
						(newShape as CurveShape).Update(curve);
						newShape.Checked = it.IsChecked;
						AddRecordedShape(newShape);

						if (newShape.Checked)
						{
							UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
						}
					}
				}
				ShowRecordedShapes();
			}

			/// <summary>
			/// For RAdult, RAvant and RIlab curves, writes -32767 into every band of the matching
			/// band enum except f1000_Hz. This leaves only the 1000 Hz value in place, and curves
			/// of any other resolution are not changed.
			/// </summary>
			protected void Create1000Hz_Curve(DSP.Curve curve)
			{
				var CurveType = DSP.CurveType.CurveTypes.R2Type(curve.Resolution);
				foreach (Enum k in Enum.GetValues(CurveType))
				{
					var res = curve.Resolution;
					switch (res)
					{
						case DSP.CurveType.CurveTypes.Resolution.RAdult:
							foreach (DSP.CurveType.CurveTypes.R11 i in Enum.GetValues(typeof(DSP.CurveType.CurveTypes.R11)))
							{
								if (i != DSP.CurveType.CurveTypes.R11.f1000_Hz)
									curve.cB[i] = -32767;
							}
							break;

						case DSP.CurveType.CurveTypes.Resolution.RAvant:
							foreach (DSP.CurveType.CurveTypes.R161 j in Enum.GetValues(typeof(DSP.CurveType.CurveTypes.R161)))
							{
								if (j != DSP.CurveType.CurveTypes.R161.f1000_Hz)
									curve.cB[j] = -32767;
							}
							break;

						case DSP.CurveType.CurveTypes.Resolution.RIlab:
							foreach (DSP.CurveType.CurveTypes.R21 l in Enum.GetValues(typeof(DSP.CurveType.CurveTypes.R21)))
							{
								if (l != DSP.CurveType.CurveTypes.R21.f1000_Hz)
									curve.cB[l] = -32767;
							}
							break;
					}
				}
			}

			/// <summary>
			/// Loads "Number_&lt;index+1&gt;.emf" from the Images folder under the install
			/// directory, so index 0 gives Number_1.emf. Image.FromFile throws if that file does
			/// not exist, and nothing here catches it.
			/// </summary>
			protected Image GetCurveImage(int curveIndex)
			{
				string baseDir = InstalledInfo.BaseDirectory;
				string imgDir = Path.Combine(baseDir, "Images");
				string file = "Number_" + (curveIndex + 1).ToString() + ".emf";
				string path = Path.Combine(imgDir, file);

				// White in the symbol becomes the Feddersen palette colour for this index.
				Metafile mf = (Metafile)Image.FromFile(path);
				Color colorToUse = this.remViewSettings.CurveColors.GetColor(TestType.Feddersen, curveIndex);
				ColorMap[] colorMap = new ColorMap[3];

				colorMap[0] = new ColorMap();
				colorMap[0].OldColor = System.Drawing.Color.White;
				colorMap[0].NewColor = colorToUse;

				// Black in the symbol becomes near-white (252,253,253) or near-black (1,1,1),
				// depending on which of the two GetBlackOrWhite returns for the palette colour. If
				// it returns neither, colorMap[1] stays null.
				Color validColor = Coloring.GetBlackOrWhite(colorToUse);

				if (validColor == System.Drawing.Color.White)
				{
					colorMap[1] = new ColorMap();
					colorMap[1].OldColor = System.Drawing.Color.Black;
					colorMap[1].NewColor = System.Drawing.Color.FromArgb(252, 253, 253);
				}
				else if (validColor == System.Drawing.Color.Black)
				{
					colorMap[1] = new ColorMap();
					colorMap[1].OldColor = System.Drawing.Color.Black;
					colorMap[1].NewColor = System.Drawing.Color.FromArgb(1, 1, 1); ;
				}

				colorMap[2] = new ColorMap();
				colorMap[2].OldColor = System.Drawing.Color.Yellow;
				colorMap[2].NewColor = System.Drawing.Color.White;			// The symbols have a yellowish background that should match the GUI background.

				return MetaFileHelper.CreateColoredMetafile(mf, colorMap);
			}

			/// <summary>
			/// Clones the item's AveragePen so the recorded shape owns its pen, and records that
			/// pen's width as the shape's base width.
			/// </summary>
			protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
			{
				Pen newPen = (Pen)item.AveragePen.Clone();
				(recShape as CurveShape).Pen = newPen;
				(recShape as CurveShape).BasePenWidth = newPen.Width;
			}

			/// <summary>
			/// Disposes the live pen before the base disposal and nulls the field so a second call
			/// skips it.
			/// </summary>
			public override void Dispose()
			{
				if (pen != null)
				{
					pen.Dispose();
					pen = null;
				}

				base.Dispose();
			}



			protected virtual void InitializeLive(ItemSet itemSet, float penWidth)
			{
				InitializeLive(itemSet, 0, penWidth);
			}

			/// <summary>
			/// Works like Percentile's colour check: -1 gives black, otherwise the palette colour,
			/// and nothing is rebuilt when the colour is unchanged. On a change a dashed pen of
			/// penWidth is made, and both live shapes go on GetActiveLayer(6500) plus offset. Under
			/// the ModifiedFAR rule the smooth shape is drawn without smoothing.
			/// </summary>
			protected void InitializeLive(ItemSet itemSet, int offset, float penWidth)
			{
				lastCurveId = itemSet.CurrentCurveId;
				Color newColor;

				if (itemSet.CurrentCurveId == -1)
				{
					newColor = System.Drawing.Color.Black;
				}
				else
				{
					newColor = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
				}

				if (newColor != color)
				{
					color = newColor;
					if (pen != null)
					{
						pen.Dispose();
						pen = null;
					}

					pen = new Pen(color, penWidth);
					pen.DashStyle = DashStyle.Dash;
					uint layerId = GetActiveLayer(liveLayerOffset) + (uint)offset;
					liveStepsShape = new StepCurveShape(shapeType, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, false);
					liveStepsShape.BasePenWidth = penWidth;
					
					if (parent.fittingDetails.TargetRule.Rule != TargetRule.ModifiedFAR)
					{
							
						liveSmoothCurveShape = new SmoothCurveShape(shapeType, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, Smoothing.Always, false);
					}
					else
					{
						liveSmoothCurveShape = new SmoothCurveShape(shapeType, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, Smoothing.Never, false);
					}
					liveSmoothCurveShape.BasePenWidth = penWidth;
					// Always ends with Smooth selected. UpdateCurrent switches afterwards if the
					// settings want Step.
					SetLiveShapeStyle(CurveStyle.Smooth);
				}
			}

			/// <summary>
			/// Only used on startup
			/// </summary>
			protected virtual void InitializeLive()
			{
				// Startup entry with no extra layer offset.
				InitializeLive(0);
			}

			/// <summary>
			/// only used on startup
			/// </summary>
			/// <param name="offset"></param>
			protected void InitializeLive(int offset)
			{
				// Startup pen is dashed, width 3, in ReurColor. Both shapes use
				// CurveShapeType.AverageCurve rather than the constructor's shapeType.
				Color newColor = (Color)remViewSettings.CurveColors.ReurColor;
				pen = new Pen(newColor, INITIAL_PEN_WIDTH);
				pen.DashStyle = DashStyle.Dash;
				uint layerId = GetActiveLayer(liveLayerOffset) + (uint)offset;

				liveStepsShape = new StepCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, false);
				if (parent.fittingDetails.TargetRule.Rule!=TargetRule.ModifiedFAR)
					liveSmoothCurveShape = new SmoothCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, Smoothing.Always,false);
				else
					liveSmoothCurveShape = new SmoothCurveShape(CurveShapeType.AverageCurve, parent._layers, 0, layerId, pen, ViewSettings, broadbandCorrection, Smoothing.Never,false);
				SetLiveShapeStyle(CurveStyle.Smooth);
			}

			protected Shape GetRecordedShape(int id, Item item, Smoothing smoothing)
			{
				return GetRecordedShape(id, item, smoothing, 0);
			}

			protected Shape GetRecordedShape(int id, Item item, Smoothing smoothing, int offset)
			{
				// Reads the live pen, so a pen must already exist. The constructor's
				// InitializeLive creates one, and UpdateRecord does not dispose it.
				oldPenWidth = pen.Width;
				return GetRecordedShape(id, item, offset, remViewSettings.CurveStyle, smoothing);
			}

			/// <summary>
			/// Each recorded pen is dashed, width 3, painted with the item's AveragePen brush. A
			/// highlighted item adds that pen's width, so an item width of 2 gives 5. BasePenWidth
			/// is the item's own width either way, and any style other than Step falls through to a
			/// smooth shape.
			/// </summary>
			protected Shape GetRecordedShape(int id, Item item, int offset, CurveStyle curveStyle, Smoothing smoothing)
			{
				Pen pen = new Pen(item.AveragePen.Brush, 3);
				pen.DashStyle = DashStyle.Dash;

				if (item.IsHighlighted)
				{
					pen.Width += item.AveragePen.Width;
				}

				uint layerId = item.LayerId + recordedLayerOffset + (uint)offset;

				switch (curveStyle)
				{
					case CurveStyle.Step:
						StepCurveShape stepsShape = new StepCurveShape(shapeType, parent._layers, item.ID, layerId, pen, ViewSettings, broadbandCorrection, false);
						stepsShape.BasePenWidth = item.AveragePen.Width;
						return stepsShape;

					case CurveStyle.Smooth:
					default:
						SmoothCurveShape smoothCurveShape = new SmoothCurveShape(shapeType, parent._layers, item.ID, layerId, pen, ViewSettings, broadbandCorrection, smoothing, false);
						smoothCurveShape.BasePenWidth = item.AveragePen.Width;
						return smoothCurveShape;
				}
			}

			/// <summary>
			/// Same swap as Percentile's SetShapeStyle, between the live step and smooth curve
			/// shapes.
			/// </summary>
			protected void SetLiveShapeStyle(CurveStyle style)
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
				}

				switch (style)
				{
					case CurveStyle.Step:
						_activeShape = liveStepsShape;
						break;

					case CurveStyle.Smooth:
						_activeShape = liveSmoothCurveShape;
						break;
				}

				shapeStyle = style;

				_activeShape.Insert();
			}


			/// <summary>
			/// Chooses the curve by view mode. Fitting gives the aided threshold, converted to HL
			/// in HL scale. Spl gives aided SPL and Ins gives aided insertion gain. Hl computes an
			/// aided threshold from the audiogram and REUG, using insertion gain in Insertions
			/// fitting mode and aided SPL otherwise. Any other mode, or a null entry, gives null.
			/// </summary>
			protected DSP.Curve GetCurve(RecordEntry recordEntry, DSP.Curve usedREUG)
			{
				if (recordEntry == null)
					return null;

				switch (ViewSettings.ViewMode)
				{
					case Types.ViewMode.Fitting:
						if (ViewSettings.ViewModeScale == GraphType.HL)
						{
							DSP.Curve newCurve = GetHlSplConvertCurve(recordEntry.Measurement[StorageCurveType.AidedThreshold]);
							Hl2Spl.SPL2HL(recordEntry.Measurement[StorageCurveType.AidedThreshold], newCurve, parent.Ear);
							return newCurve;
						}
						return recordEntry.Measurement[StorageCurveType.AidedThreshold];
					case Types.ViewMode.Spl:
						return recordEntry.Measurement[StorageCurveType.AidedSpl];

					case Types.ViewMode.Ins:
						return recordEntry.Measurement[StorageCurveType.AidedInsertionGain];

					case Types.ViewMode.Hl:
						if (parent.fittingDetails.FittingMode == Types.FittingMode.Insertions)
						{
							return AidedThreshold.GetCurve(parent.audiogramData, ViewSettings.ViewModeScale, recordEntry, parent.fittingDetails, usedREUG, StorageCurveType.AidedInsertionGain, parent.Ear, patCurve); ;
						}
						else
						{
							return AidedThreshold.GetCurve(parent.audiogramData, ViewSettings.ViewModeScale, recordEntry, parent.fittingDetails, usedREUG, StorageCurveType.AidedSpl, parent.Ear, patCurve); ;
						}
				}
				return null;
			}
		}

		/// <summary>
		/// Used for feddersen test
		/// </summary>
		internal partial class TargetSymbol : Target
		{
			/// <summary>
			/// Added to the recorded layer, so item 2's symbols sit at LayerId + 6000 + 90000, well
			/// above the dashed recorded curves.
			/// </summary>
			int layerIdOffset = 90000;

			public TargetSymbol(Graph parent, CurveShapeType shapeType, TestType testType,
				RemView remViewSettings, ICommonView viewSettings, int broadbandCorrection)
				: base(parent, shapeType, testType, remViewSettings, viewSettings, broadbandCorrection)
			{
			}

			/// <summary>
			/// Follows Target.UpdateRecord, but each enabled item with a curve is drawn as number
			/// symbols. The item's key selects both the image number and the palette colour.
			/// </summary>
			public override void UpdateRecord(ItemSet itemSet, Record record, Types.ViewMode viewMode)
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
					_activeShape.Dispose();
					_activeShape = null;
					color = Color.Empty;
				}

				ClearRecordedShapes();
				ResetMinimumMaximum();

				foreach (KeyValuePair<int, Item> item in itemSet.Items)
				{
					Item it = item.Value;

					if (!it.IsEnabled())
						continue;

					DSP.Curve curve = GetCurve(GetRecordEntry(record[it.TestType], it.ID),parent.GetSelectedREUG(record, parent.fittingDetails.AppliedReur.AppliedReur));

					if (curve != null)
					{
						Image img = GetCurveImage(item.Key);
						LinePointSymbol symbol = new LinePointSymbol(img);
						// Works on a copy, so changes made by CreateSymbolCurve do not reach the
						// stored measurement.
						DSP.Curve symbolCurve = curve.Clone();
						CreateSymbolCurve(symbolCurve, item.Key);

						// Always smooth with no smoothing, whatever the view settings say. The
						// symbol is drawn with a transparent line colour.
						Shape shape = GetRecordedShape(item.Key, it, layerIdOffset, CurveStyle.Smooth, Smoothing.Never);
						(shape as CurveShape).Update(symbolCurve, symbol, Color.Transparent);
						shape.Checked = it.IsChecked;
						AddRecordedShape(shape);

						if (shape.Checked)
						{
							// The range is taken from the unmodified curve, not from the symbol
							// copy.
							UpdateRecordMinimumMaximum(curve.cB.Min, curve.cB.Max);
						}
					}
				}
				ShowRecordedShapes();
			}
		}
	}
#endregion
}
