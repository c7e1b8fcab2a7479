/*
 * Holds the state of one running measurement: its setup, the processor setups derived from it, and
 * the result data filled in as device responses arrive. Each constructor fixes the measurement
 * type. DP types build the DpOaeSetup list first, because InitializeDpCurve sizes the point list
 * and spectrum array from it, and later UpdateDpCurve calls address points by the same index. TE
 * and SOAE measurements share one TeSeOaeData record, which their update methods pass to
 * ResponseAnalyzer.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public class OngoingMeasurement
	{
		public List<DpOaeSetup> DpOaeProcessorSetups { get; private set; }
		public TeOaeClickSetup TeOaeProcessorSetup { get; private set; }
		public SOAESetup SOAEProcessorSetup { get; private set; } 
		public FrequencySpectrum[] DpPointSpectra { get; private set; }
		public DpCurve DpCurve { get; private set; }
		public TeSeOaeData TeSeData { get; private set; }
		public DpMeasurementSetup DpMeasurementSetup { get; private set; }
		public DpGramMeasurementSetup DpGramMeasurementSetup { get; private set; }
		public TeMeasurementSetup TeMeasurementSetup { get ; private set; }
		public SeMeasurementSetup SeMeasurementSetup { get; private set; }
		
		public OaeDataType DataType { get; private set; }

		public int RetryNumber { get; set; }

		#region Constructors

		public OngoingMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, DpCurve dpCurve = null)
		{
			// The setup goes into both the general and the DP-gram property. The DP-IO constructor
			// sets only the general one, leaving DpGramMeasurementSetup null.
			DpMeasurementSetup = dpGramMeasurementSetup;
			DpGramMeasurementSetup = dpGramMeasurementSetup;
			DpOaeProcessorSetups = MeasurementSetupInterpreter.GetDpOaeSetups(dpGramMeasurementSetup);
			// Must run after DpMeasurementSetup is set, since a new curve records it as its setup.
			InitializeDpCurve(OaeDataType.DpGram, dpCurve);
		}

		public OngoingMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, DpCurve dpCurve = null)
		{
			DpMeasurementSetup = dpIoMeasurementSetup;
			DpOaeProcessorSetups = MeasurementSetupInterpreter.GetDpOaeSetups(dpIoMeasurementSetup);
			InitializeDpCurve(OaeDataType.DpIO, dpCurve);
		}

		public OngoingMeasurement(SeMeasurementSetup seMeasurementSetup)
		{
			SeMeasurementSetup = seMeasurementSetup;
			SOAEProcessorSetup = MeasurementSetupInterpreter.GetSOAESetup(seMeasurementSetup);
			InitializeSeData();
		}

		public OngoingMeasurement(TeMeasurementSetup teMeasurementSetup)
		{
			TeMeasurementSetup = teMeasurementSetup;
			TeOaeProcessorSetup = MeasurementSetupInterpreter.GetTeOaeSetup(teMeasurementSetup);
			InitializeTeData();
		}

		#endregion

		#region Initializers

		private void InitializeDpCurve(OaeDataType ongoingType, DpCurve dpCurve)
		{
			DataType = ongoingType;
			DpPointSpectra = new FrequencySpectrum[DpOaeProcessorSetups.Count];

			// A new curve gets one point per processor setup. Each point has six sub-point slots,
			// of which GetDpPointResult reads the first two.
			if (dpCurve == null)
			{
				DpCurve = new DpCurve()
				{
					MeasurementSetup = DpMeasurementSetup,
					DpPoints = new List<DpPoint>(),
					Timestamp = DateTime.Now,
					DpResult = MeasurementResult.NotTested
				};

				for (int i = 0; i < DpOaeProcessorSetups.Count; i++)
				{
					var dp = new DpPoint() { DpSubPoints = new DpSubPoint[6] };
					DpCurve.DpPoints.Add(dp);
					DpPointSpectra[i] = new FrequencySpectrum();
				}
			}
			else
			{
				// A supplied curve is kept with its points as they are. It needs at least as many
				// points as there are processor setups, since updates index it by setup position.
				// Spectra always start fresh.
				DpCurve = dpCurve;
				for (int i = 0; i < DpOaeProcessorSetups.Count; i++)
				{
					DpPointSpectra[i] = new FrequencySpectrum();
				}
			}
		}

		/// <summary>
		/// The TE and SE records differ only in DataType and the setup they reference; buffers and
		/// spectra start null.
		/// </summary>
		private void InitializeTeData()
		{
			DataType = OaeDataType.Te;
			TeSeData = new TeSeOaeData()
			{
				AcceptedSweeps = 0,
				BufferA = null,
				BufferB = null,
				Comment = "",
				MeasurementSetup = TeMeasurementSetup,
				SignalSpectrum = null,
				NoiseSpectrum = null
			};
		}

		private void InitializeSeData()
		{
			DataType = OaeDataType.Se;
			TeSeData = new TeSeOaeData()
			{
				AcceptedSweeps = 0,
				BufferA = null,
				BufferB = null,
				Comment = "",
				MeasurementSetup = SeMeasurementSetup,
				SignalSpectrum = null,
				NoiseSpectrum = null
			};
		}

		#endregion

		/// <summary>
		/// index is the position in DpOaeProcessorSetups. The point is graded only after
		/// ResponseAnalyzer.UpdateDpPoint has run, so the result reflects the values that call
		/// leaves on the point. Its spectrum is copied into DpPointSpectra in between.
		/// </summary>
		public void UpdateDpCurve(DpOaeResponse dpResponse, int index)
		{
			var dpPoint = DpCurve.DpPoints[index];

			ResponseAnalyzer.UpdateDpPoint(dpResponse, dpPoint);

			DpPointSpectra[index] = dpPoint.FrequencySpectrum;

			dpPoint.DpPointResult = MeasurementEvaluation.GetDpPointResult(dpPoint, DpMeasurementSetup);
		}

		public void UpdateTeData(TeOaeClickResponse teResponse)
		{
			ResponseAnalyzer.UpdateTeData(TeSeData, teResponse);
		}

		internal void UpdateSeData(SOAEResponse response)
		{
			ResponseAnalyzer.UpdateSeData(TeSeData, response);
		}
	}
}
