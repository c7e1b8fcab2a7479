using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.OtoFlex
{
	/// <summary>This class contains validated OtoFlex settings</summary>
	[ExcludeFromCodeCoverage]
	internal sealed class HardcodedTympDeviceSettings : ITympDeviceSettings
	{
		public int CurveNumber
		{
			get { return 1; }
		}

		public Ear Ear
		{
			get { return Ear.RightEar; }
		}

		public int ProbeToneFrequency
		{
			get { return 226; }
		}

		public int PumpSpeedScreener
		{
			get { return 400; }
		}

		public int PumpSpeedDiagnostic
		{
			get { return 400; }
		}

		public SweepDirection SweepDirectionScreener
		{
			get { return SweepDirection.PositivePressureFirst; }
		}

		public SweepDirection SweepDirectionDiagnostic
		{
			get { return SweepDirection.PositivePressureFirst; }
		}

		/// <summary>
		/// The pressure range is -600 to 400 for both screener and diagnostic use.
		/// </summary>
		public int MinimumPressureScreener
		{
			// SimulationDataManager expects pressure  -600
			get { return -600; }
		}

		public int MinimumPressureDiagnostic
		{
			get { return -600; }
		}

		public int MaximumPressureScreener
		{
			// SimulationDataManager expects pressure   400
			get { return 400; }
		}

		public int MaximumPressureDiagnostic
		{
			get { return 400; }
		}

		/// <summary>
		/// Null means no manual pressure or turning point is set.
		/// </summary>
		public double? ManualTympPressure
		{
			get { return null; }
		}

		public double? ManualTympTurningPoint
		{
			get { return null; }
		}

		public TympMeasurementStopCriteria TympMeasurementStopCriteriaScreener
		{
			get
			{
				return
					TympMeasurementStopCriteria.ComplianceDropBelowThreshold;
			}
		}

		public TympMeasurementStopCriteria TympMeasurementStopCriteriaDiagnostic
		{
			get
			{
				return
					TympMeasurementStopCriteria.ComplianceDropBelowThreshold;
			}
		}

		public bool TympTypeCalculationEnabledScreener
		{
			get { return true; }
		}

		public bool TympTypeCalculationEnabledDiagnostic
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the norm data for tympanometry, e.g. the correct pressures
		/// to test etc.
		/// </summary>
		public TympNormData Norm
		{
			// Reading Norm or MeasurementType throws, so callers must not read them on this
			// implementation.
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Gets the MeasurementType, Manual or Automatic
		/// </summary>
		/// <exception cref="NotImplementedException">
		/// Should not be called for this implementation, change
		/// the measurement settings for the sensor unit or use another implementation
		/// of ITympDeviceSettings
		/// </exception>
		public MeasurementType MeasurementType
		{
			get { throw new NotImplementedException(); }
		}

		public ITympDeviceSettings TypedClone()
		{
			// The class has no state, so a clone is simply a new instance.
			return new HardcodedTympDeviceSettings();
		}

		public int GetCurveNumber()
		{
			// This throws. Use CurveNumber, which is always 1.
			throw new NotImplementedException();
		}

		public bool ManualTympResetPressure
		{
			get { return true; }
		}
	}
}
