/*
 * Computes compression-ratio values from four stored curves (Store40, Store65, Store27, Store60)
 * and draws them as text labels on the graph. The ratio at each frequency is (Store65 − Store40) /
 * (Store60 − Store27), rounded to one decimal. CalculateAndSetCompressionRatioLetters fills the
 * shared tmpsymbols and compressionRatioCurve fields. It places labels from a position dictionary
 * that GetPositionsForCRValues builds by taking the min and max of low and high R161 arrays around
 * each R21 frequency. Write_21Res_Percentile_ToLog prints the same inputs and ratios through the
 * verbose trace. OnTarget returns the base curve minus a data curve chosen by view mode.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using D = BriteMex.Plugin.Rem.Data.StateStore;
using SD = BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using SC = BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using CT = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using BriteMex.Plugin.Rem.UI;
using BriteMex.Modules.FftCurve.Interface;
using static BriteMex.Plugin.Rem.UI.Components.Graphs.Graph;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Modules.FftCurve.Interface.CurveType;


namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
	#region Graph

	public partial class Graph : MeasureFormControl, IPrintable, IDisposable
	{
		#region CompressionRatio

		internal partial class CompressionRatio : Curve
		{
			#region Methods

			/// <summary>
			/// Rebuilds tmpsymbols and compressionRatioCurve from scratch on each call, so an empty
			/// input leaves both empty. The ratio mode from the view settings decides which curves
			/// are used and how labels are spaced. dataCurves must hold Store40, and the RIXToR21
			/// branch also reads Store65, Store27 and Store60. A missing key throws
			/// KeyNotFoundException from the dictionary indexer.
			/// </summary>
			private void CalculateAndSetCompressionRatioLetters(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> dataCurves,
				Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> positionCurves)
			{
				int index = 0;
				tmpsymbols = new SC.SpeechLetters();
				compressionRatioCurve = new Modules.FftCurve.Interface.Curve(CT.Resolution.R_21);
				// If any of the curves has no points, nothing is computed and no symbols are
				// produced.
				if (!IsAnyPercentileCurveEmpty(dataCurves))
				{
					CompressionRatioResolution cR = GetCRResolution(this.ViewSettings);

					Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> cRCurves =
						CreateCRDictionary(dataCurves[StorageCurveType.Store40].Resolution);

					// In RIXToR21 mode the four curves are replaced by their
					// Convert21To7ResolutionReference conversions, and ratios are computed from
					// these converted points.
					if (cR.Equals(CompressionRatioResolution.RIXToR21))
					{
						cRCurves[StorageCurveType.Store40] = CurveHelpers.Convert21To7ResolutionReference(dataCurves[StorageCurveType.Store40].cB.FftPoints);
						cRCurves[StorageCurveType.Store65] = CurveHelpers.Convert21To7ResolutionReference(dataCurves[StorageCurveType.Store65].cB.FftPoints);
						cRCurves[StorageCurveType.Store27] = CurveHelpers.Convert21To7ResolutionReference(dataCurves[StorageCurveType.Store27].cB.FftPoints);
						cRCurves[StorageCurveType.Store60] = CurveHelpers.Convert21To7ResolutionReference(dataCurves[StorageCurveType.Store60].cB.FftPoints);

						compressionRatioCurve = new Modules.FftCurve.Interface.Curve(CT.Resolution.R_21);
					}


					// Walks every R21 frequency in enum order; cB is indexed directly by the enum
					// value.
					foreach (CT.R21 freq in Enum.GetValues(typeof(CT.R21)))
					{
						// -32767 is the undefined marker used throughout this class, in
						// IsUndefValue, CalculateCompressionRatioValue and CreateAnArray.
						float compRatio = -32767;
						if (!IsUndefValue(dataCurves, freq))
						{
							// TBar labels every defined frequency from the raw curves, and
							// RIXToR21 labels only some. Any other mode computes nothing, so no
							// symbols are added.
							if (cR != CompressionRatioResolution.TBar)
							{
								if (cR == CompressionRatioResolution.RIXToR21)
								{
									compRatio = CalculateCompressionRatioValue(cRCurves, freq);
									compressionRatioCurve.cB[freq] = (int)compRatio;

									// (index + 2) % 3 == 0 holds for index 1, 4, 7, …, so only
									// every third frequency, starting from the second, gets a
									// label.
									if (IsDivisble(index + 2, 3))
									{
										// With the Level scale the label y is Store27's position
										// minus 17; otherwise it is Store60's position plus 15.
										this.tmpsymbols.Add(new SC.SymbolPoint(CT.Rx2Frequency(freq),
											(ViewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Level) ?
												positionCurves[StorageCurveType.Store27].cB[freq] - 17 :
												positionCurves[StorageCurveType.Store60].cB[freq] + 15,
											(compRatio.ToString())));
									}
								}
							}
							else
							{
								compRatio = CalculateCompressionRatioValue(dataCurves, freq);
								compressionRatioCurve.cB[freq] = (int)compRatio;

								// The two candidate y positions swap with the scale. In Level,
								// gBelow = Store60 + 15 and gAbove = Store27 − 17; in other scales
								// it is the reverse.
								int gBelow = (ViewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Level) ? positionCurves[StorageCurveType.Store60].cB[freq] + 15 :
									positionCurves[StorageCurveType.Store27].cB[freq] - 17,
								gAbove = (ViewSettings.ViewModeScale == Shared.Vsm.Types.GraphType.Level) ?
									positionCurves[StorageCurveType.Store27].cB[freq] - 17 :
									positionCurves[StorageCurveType.Store60].cB[freq] + 15;

								// Even index uses gBelow and odd index uses gAbove, so consecutive
								// labels alternate between the two positions, e.g. index 0 →
								// gBelow, 1 → gAbove.
								tmpsymbols.Add(new SC.SymbolPoint(CT.Rx2Frequency(freq), (IsDivisble(index, 2) ?
									gBelow :
									gAbove),
									(compRatio.ToString())));

							}
						}
						// Incremented for skipped (undefined) frequencies too, so spacing follows
						// the enum position rather than the count of labels drawn.
						index++;

					} // foreach freq;
				}
			} // CalculateAndSetCompressionRatioLetters


			/// <summary>
			/// Creates exactly the four keys CalculateCompressionRatioValue reads; that method only
			/// computes when the dictionary has four entries.
			/// </summary>
			private Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> CreateCRDictionary(CT.Resolution resolution)
			{
				Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> crdict = new Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve>();
				crdict.Add(StorageCurveType.Store40, new Modules.FftCurve.Interface.Curve(resolution));
				crdict.Add(StorageCurveType.Store65, new Modules.FftCurve.Interface.Curve(resolution));
				crdict.Add(StorageCurveType.Store27, new Modules.FftCurve.Interface.Curve(resolution));
				crdict.Add(StorageCurveType.Store60, new Modules.FftCurve.Interface.Curve(resolution));
				return crdict;

			}
			/// <summary>
			/// Returns true as soon as any curve holds -32767 at freq, so one undefined input makes
			/// the whole frequency undefined.
			/// </summary>
			private static bool IsUndefValue(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> dataCurves, Enum freq)
			{
				foreach (Modules.FftCurve.Interface.Curve curve in dataCurves.Values.ToList())
				{
					if ((curve.cB[freq] == -32767)) return true;
				}
				return false;
			}

			/// <summary>
			/// Returns true on the first curve with no points; an empty dictionary yields false.
			/// </summary>
			private static bool IsAnyPercentileCurveEmpty(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> dataCurves)
			{
				foreach (Modules.FftCurve.Interface.Curve curve in dataCurves.Values)
				{
					if (curve.cB.IsEmpty) return true;
				}
				return false;
			}
			/// <summary>
			/// Returns the resolution shared by all curves, boxed as object so that null can signal
			/// that the curves disagree.
			/// </summary>
			private static object GetCurvesResolution(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> dataCurves)
			{
				CT.Resolution res = dataCurves.Values.ToList().FirstOrDefault().Resolution;
				foreach (Modules.FftCurve.Interface.Curve curve in dataCurves.Values.ToList())
				{
					if (!(curve.Resolution.Equals(res))) return null;
				}
				return res;
			}
			/// <summary>
			/// REAR reads the ratio mode from a RearView and FreestyleREfreestyleUserREUG from a
			/// FreeStyleView. Every other test type uses RIXToR21. The casts throw
			/// InvalidCastException if the settings object is another type.
			/// </summary>
			private CompressionRatioResolution GetCRResolution(object _viewSettings)
			{
				CompressionRatioResolution _cr = (testType.Equals(TestType.REAR)) ? ((RearView)_viewSettings).CompressionRatioResolution :
					(testType.Equals(TestType.FreestyleREfreestyleUserREUG))
					? ((FreeStyleView)_viewSettings).CompressionRatioResolution : CompressionRatioResolution.RIXToR21;
				return _cr;
			}
			/// <summary>
			/// Subtracts in integers, then divides as float and rounds to one decimal. Example:
			/// Store65 = 70, Store40 = 50, Store60 = 60, Store27 = 50 gives 20 / 10 = 2.0. Only the
			/// count of four is checked, not the keys. Any other count returns -32767, and a zero
			/// denominator gives Infinity or NaN under float division.
			/// </summary>
			private static float CalculateCompressionRatioValue(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> curves,
				Enum freq)
			{
				float res = -32767;
				if ((curves.Count.Equals(4)))
				{
					res = (float)Math.Round((float)(curves[StorageCurveType.Store65].cB[freq] - curves[StorageCurveType.Store40].cB[freq]) / (curves[StorageCurveType.Store60].cB[freq] - curves[StorageCurveType.Store27].cB[freq]), 1);
				}
				return res;
			}
			/// <summary>
			/// Writes one row per curve and a final ratio row, with one tab-separated column per
			/// frequency of the curves' common resolution. Empty curves or mixed resolutions only
			/// log a message.
			/// </summary>
			public void Write_21Res_Percentile_ToLog(Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> oneOctaveCurves)
			{
				if (!IsAnyPercentileCurveEmpty(oneOctaveCurves))
				{
					object curveResolution = GetCurvesResolution(oneOctaveCurves);

					IEnumerable valuesEnum = (curveResolution != null) ? GetFrequencyValues(curveResolution) : null;
					if (curveResolution != null)
					{
						Dictionary<StorageCurveType, StringBuilder> dictSb = new Dictionary<StorageCurveType, StringBuilder>();

						foreach (KeyValuePair<StorageCurveType, Modules.FftCurve.Interface.Curve> pair in oneOctaveCurves)
						{
							dictSb.Add(pair.Key, new StringBuilder(string.Format("{0,15}", pair.Key.ToString() + "{0} :\t")));
						}

						StringBuilder finalStringBuilder = new StringBuilder(string.Format("{0,15}", "Compression Ratio: {0} :\t"));
						float crValue = -32767;
						// crValue is reset for every column, so an undefined frequency prints
						// -32767 in the ratio row.
						foreach (Enum freq in valuesEnum)
						{
							crValue = -32767;
							if (!IsUndefValue(oneOctaveCurves, freq))
							{
								crValue = CalculateCompressionRatioValue(oneOctaveCurves, freq);
							}
							foreach (KeyValuePair<StorageCurveType, Modules.FftCurve.Interface.Curve> pair in oneOctaveCurves)
							{
								// Each cell is right-aligned in a width of 5 after a tab, keeping
								// the rows aligned column by column.
								dictSb[pair.Key].Append(string.Format("\t{0,5}", (oneOctaveCurves[pair.Key].cB[freq].ToString())));
							}
							finalStringBuilder.Append(string.Format("\t{0,5}", (crValue.ToString())));
						}
						foreach (KeyValuePair<StorageCurveType, Modules.FftCurve.Interface.Curve> pair in oneOctaveCurves)
						{
							// Curve rows are written first, in dictionary order, followed by the
							// ratio row.
							OdsTrace.Instance.WriteVerbose(dictSb[pair.Key].ToString());
						}
						OdsTrace.Instance.WriteVerbose(finalStringBuilder.ToString());
					}
					else OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.CompressionRatio.Write_21Res_Percentile_ToLog - unexpected arguments");
				}
				else OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.CompressionRatio.Write_21Res_Percentile_ToLog - unexpected arguments - the curves are empty");
			}
			/// <summary>
			/// Maps R_161 and R_21 to their frequency enums; any other resolution logs and returns
			/// null.
			/// </summary>
			private static IEnumerable GetFrequencyValues(object _crvRes)
			{
				IEnumerable res = null;
				switch ((CT.Resolution)_crvRes)
				{
					case CT.Resolution.R_161:
						res = Enum.GetValues(typeof(CT.R161));
						break;
					case CT.Resolution.R_21:
						res = Enum.GetValues(typeof(CT.R21));
						break;
					default: OdsTrace.Instance.WriteVerbose("BriteMex.Plugin.Rem.UI.Components.Graphs.Graph.CompressionRatio.GetFrequencyValues - unexpected arguments - the resolution is unknown");
						break;
				}
				return res;
			}

			/// <summary>
			/// Builds label positions at R21 resolution from two R161 arrays. Each R21 frequency
			/// that also exists in R161 and lies above the first R21 value gets a window of R161
			/// points around its R161 index. Store27 takes the window minimum of the low array and
			/// Store60 the window maximum of the high array. The first R21 entry keeps the new
			/// curve's initial value.
			/// </summary>
			public Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> GetPositionsForCRValues(int[] src_cB_Low, int[] src_cB_High)
			{
				Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve> retVals = new Dictionary<StorageCurveType, Modules.FftCurve.Interface.Curve>();
				retVals[StorageCurveType.Store27] = new Modules.FftCurve.Interface.Curve(CT.Resolution.R_21);
				retVals[StorageCurveType.Store60] = new Modules.FftCurve.Interface.Curve(CT.Resolution.R_21);
				foreach (KeyValuePair<CT.R21, int> kvp in CT.r21Values)
				{
					if ((CT.r161Values.ContainsValue(kvp.Value)) && ((kvp.Value > (CT.r21Values.Values.ElementAt(0)))))
					{
						// Assumes the order of r161Values matches the element order of the source
						// arrays, since the found position is used as an array index.
						int keyIndex = CT.r161Values.Values.ToList().FindIndex(a => a.Equals(kvp.Value));
						int yAbove = -32767;
						int[] k1 = CreateAnArray(src_cB_High, keyIndex, 8);
						// Max and Min throw InvalidOperationException if the window ends up empty,
						// that is, if every value in it was -32767.
						yAbove = k1.Max();
						int yBelow = -32767;
						int[] k0 = CreateAnArray(src_cB_Low, keyIndex, 8);
						yBelow = k0.Min();
						// The result is written by position in r21Values, so that order must match
						// cB.FftPoints.
						int _key = CT.r21Values.Values.ToList().FindIndex(a => a.Equals(kvp.Value));
						retVals[StorageCurveType.Store27].cB.FftPoints[_key] = yBelow;
						retVals[StorageCurveType.Store60].cB.FftPoints[_key] = yAbove;
					}
				}

				return retVals;
			}
			/// <summary>
			/// Copies src_cB[keyMidIndex − 4 .. keyMidIndex + 3] and skips indices of 161 or more.
			/// For example, keyMidIndex 159 copies 155..160, six values. It then drops every
			/// -32767, both unfilled slots and undefined source points. keyMidIndex below 4 would
			/// read a negative index and throw IndexOutOfRangeException.
			/// </summary>
			private static int[] CreateAnArray(int[] src_cB, int keyMidIndex, int count)
			{
				int[] retVal = Enumerable.Repeat(-32767, count).ToArray();
				int index = 0;
				for (int i = (keyMidIndex - 4); i < (keyMidIndex + 4); i++)
				{
					if (i < 161)
					{
						retVal[index] = src_cB[i];
						index++;
					}
				}

				List<int> retVaList = new List<int>(retVal);
				retVaList.RemoveAll(a => a.Equals(-32767));
				return retVaList.ToArray();

			}
			/// <summary>
			/// Zero remainder test; C# % keeps the dividend's sign, which does not affect the == 0
			/// check.
			/// </summary>
			public bool IsDivisble(int x, int n)
			{
				return ((x % n) == 0);
			}
			#region Shape methods

			/// <summary>
			/// Assumes the recorded shape is a RangeShape; any other shape type throws
			/// InvalidCastException.
			/// </summary>
			protected override void UpdateCustomItemStatus(Item item, ref Shape recShape)
			{
				((RangeShape)recShape).Brush = item.RangeBrush;
			}

			/// <summary>
			/// The recorded layer is the item's layer plus recordedLayerOffset. The pen is cloned,
			/// so the shape does not share the item's AveragePen instance.
			/// </summary>
			private Shape GetRecordedShape(int id, Item item)
			{
				uint layer = item.LayerId + recordedLayerOffset;
				System.Drawing.Pen pen = (System.Drawing.Pen)item.AveragePen.Clone();
				TextShape rec =
					new TextShape(CurveShapeType.CompressionRatio, parent._layers, item.ID, layer, pen, ViewSettings,
						broadbandCorrection, Smoothing.None, volatileCurve: false)
					{
						BasePenWidth = item.AveragePen.Width,
						Alignment = System.Drawing.StringAlignment.Center,
						LineAlignment = System.Drawing.StringAlignment.Center,
						Font = font,
						Pen = pen,
						TextShapeVolatile = false,
						TextShapeTag = new ShapeTag(CurveShapeType.NonCurve)
					};
				return rec;

			}

			#endregion // Shape methods
			#endregion // Methods

			public override void Dispose()
			{
				base.Dispose();
			}

			#region Initialization
			/// <summary>
			/// Stores the current curve id every time but rebuilds the pen and live shape only when
			/// that curve's color differs from the cached one. A repeat call with the same color
			/// keeps the existing shape.
			/// </summary>
			private void InitializeLive(ItemSet itemSet)
			{
				lastCurveId = itemSet.CurrentCurveId;
				System.Drawing.Color c = remViewSettings.CurveColors.GetColor(testType, itemSet.CurrentCurveId);
				if (!(c.Equals(color)))
				{
					color = c;

					pen = new System.Drawing.Pen(c, 3);

					uint layer = (uint)GetActiveLayer((uint)liveLayerOffset);

					liveTextShape = new TextShape(CurveShapeType.CompressionRatio, parent._layers, 0, layer, this.pen, ViewSettings, broadbandCorrection, Smoothing.None, volatileCurve: true);

					SetShapeStyle();

				}
			}
			/// <summary>
			/// Always rebuilds using ReurColor, with no color comparison.
			/// </summary>
			private void InitializeLive()
			{
				System.Drawing.Color c = (System.Drawing.Color)this.remViewSettings.CurveColors.ReurColor;
				this.pen = new System.Drawing.Pen(c, 3);

				uint layer = (uint)GetActiveLayer((uint)liveLayerOffset);

				liveTextShape = new TextShape(CurveShapeType.CompressionRatio, parent._layers, 0, layer, this.pen, ViewSettings, broadbandCorrection, Smoothing.None, volatileCurve: true);

				SetShapeStyle();




			}
			/// <summary>
			/// Removes the previously active shape before inserting the new one, so only the latest
			/// live text shape stays inserted. liveTextShape must already be assigned.
			/// </summary>
			private void SetShapeStyle()
			{
				if (_activeShape != null)
				{
					_activeShape.Remove();
				}
				this.liveTextShape.Alignment = System.Drawing.StringAlignment.Center;
				this.liveTextShape.LineAlignment = System.Drawing.StringAlignment.Center;
				this.liveTextShape.Font = this.font;
				this.liveTextShape.Pen = this.pen;
				this.liveTextShape.TextShapeVolatile = false;
				this.liveTextShape.TextShapeTag = new ShapeTag(CurveShapeType.NonCurve);
				_activeShape = liveTextShape;
				_activeShape.Insert();
			}
			#endregion // Initialization

		}

		#endregion // CompressionRatio

		#region Target

		/// <summary>
		/// Produces the base Average curve minus a measurement curve chosen by the view mode.
		/// </summary>
		internal class OnTarget : Average
		{
			public OnTarget(Graph parent, CurveShapeType shapeType, TestType testType, RemView remviewSettings, Data.Configuration.ICommonView viewSettings, int broadbandCorrection, string debugString = "No debug string") :
				base(parent, shapeType, testType, remviewSettings, viewSettings, broadbandCorrection, debugString)
			{

			}

			/// <summary>
			/// Returns null for a null entry or an unsupported view mode. Listening, output and
			/// input levels read Store75, Store78 and Store81. Gain goes through
			/// AidedThreshold.GetCurve with Store81 in AidedThreshold fitting mode and Store78
			/// otherwise.
			/// </summary>
			protected override Modules.FftCurve.Interface.Curve GetCurve(RecordEntry recordEntry, Modules.FftCurve.Interface.Curve usedREUG, Types.ViewMode viewMode)
			{
				if (recordEntry == null) { return null; }

				Modules.FftCurve.Interface.Curve datacurve;
				switch (viewMode)
				{
					case Types.ViewMode.ListeningLevel: datacurve = recordEntry.Measurement[StorageCurveType.Store75]; break;
					case Types.ViewMode.OutputLevel: datacurve = recordEntry.Measurement[StorageCurveType.Store78]; break;
					case Types.ViewMode.InputLevel: datacurve = recordEntry.Measurement[StorageCurveType.Store81]; break;
					case Types.ViewMode.Gain:
						if (parent.fittingDetails.FittingMode == Types.FittingMode.AidedThreshold)
						{
							datacurve = BriteMex.Plugin.Rem.Logic.DspLibrary.AidedThreshold.GetCurve(parent.audiogramData,
								base.viewSettings.ViewModeScale,
								recordEntry,
								parent.fittingDetails,
								usedREUG,
								StorageCurveType.Store81,
								parent.Ear,
								patCurve);
						}
						else
						{
							datacurve = BriteMex.Plugin.Rem.Logic.DspLibrary.AidedThreshold.GetCurve(parent.audiogramData,
								base.viewSettings.ViewModeScale,
								recordEntry,
								parent.fittingDetails,
								usedREUG,
								StorageCurveType.Store78,
								parent.Ear,
								patCurve);
						}
						// After each Gain call patCurve is replaced, so the next Gain call
						// receives a new R21 curve built with 0.
						patCurve = new Modules.FftCurve.Interface.Curve(CurveType.CurveTypes.Resolution.R_21, 0);
						break;
					default: return null;
				}

				Modules.FftCurve.Interface.Curve baseCurve = base.GetCurve(recordEntry, usedREUG, viewMode);
				// res takes the base curve's resolution, or R_21 without one, and is returned even
				// when no delta can be computed.
				Modules.FftCurve.Interface.Curve res = new Modules.FftCurve.Interface.Curve((baseCurve != null) ? baseCurve.Resolution : CT.Resolution.R_21);
				try
				{

					if ((datacurve != null) && (baseCurve != null))
					{
						Modules.FftCurve.Interface.Curve tmpCurveDataCurve = new Modules.FftCurve.Interface.Curve(baseCurve.Resolution);

						// R_161 data is reduced into a curve at the base resolution; any other
						// resolution is used as it is.
						if (datacurve.Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R_161)
						{
							Plugin.Rem.Utility.CurveHelpers.CastR161CurveToR21Curve(datacurve.cB.FftPoints, tmpCurveDataCurve.cB.FftPoints);
						}
						else
						{
							tmpCurveDataCurve = datacurve;
						}

						// Writes the difference between baseCurve and the data curve into res.
						Plugin.Rem.Utility.SubtractCurves.CalculateDelta(baseCurve, tmpCurveDataCurve, res);

					}
				}
				catch (ArgumentOutOfRangeException)
				{
					//No curve data available.
				}
				// When an ArgumentOutOfRangeException occurs, res is returned in whatever state it
				// had reached.
				return res;

			}
		}

		#endregion // Target

		#region Reference

		internal partial class Reference : Curve
		{
			private const int PEN_WIDTH = 3;

			Graph.StepCurveShape liveStepsShape;
			Graph.SmoothCurveShape liveSmoothCurveShape;
			CurveStyle shapeStyle;

			RemView remViewSettings;
			System.Drawing.Pen pen;
			System.Drawing.Color color;
			TestType testType;

			uint liveLayerOffset = 0x000009C4,
				recordedLayerOffset = 0x000008FC;

			int lastCurveId = Int32.MinValue;

			/// <summary>
			/// Stores the settings and test type before InitializeLive runs.
			/// </summary>
			public Reference(Graph parent, CurveShapeType shapeType, TestType testType, RemView remViewSettings, Data.Configuration.ICommonView viewSettings, int broadbandCorrection) :
				base(parent, shapeType, viewSettings, broadbandCorrection)
			{
				this.remViewSettings = remViewSettings;
				this.testType = testType;
				InitializeLive();
			}
		}

		#endregion // Reference
	}

	#endregion // Graph
}
