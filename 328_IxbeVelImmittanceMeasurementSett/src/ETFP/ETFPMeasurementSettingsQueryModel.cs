/*
 * Keeps the current ETFP measurement settings as four properties, updated from the reset and
 * updated events that the event stream delivers. Both typed handlers share SetSettings, which
 * writes only the ids present in the event. A partial update therefore leaves the other properties
 * at their previous values. Generic events are refused, and Reset leaves the stored values
 * unchanged.
 */
namespace IxbeVel.Immittance.MeasurementSettings.ETFP
{
	using System;
	using System.Collections.Generic;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
	using IxbeVel.Immittance.Interface;
	using IxbeVel.Immittance.MeasurementSettings.Interface;
	using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;

	public class ETFPMeasurementSettingsQueryModel : IETFPMeasurementSettings, ISettings, IQueryModel<IEvent<SettingsModelId>>,
		IQueryModel<ETFPMeasurementSettingsUpdatedEvent>, IQueryModel<ETFPMeasurementSettingsResetEvent>
	{
		public int SweepSpeed { get; private set; }
		public IxbeVel.Immittance.Interface.SweepDirection SweepDirection { get; private set; }
		public double NegativePressure { get; private set; }
		public double PositivePressure { get; private set; }

		#region IQueryModel implementation

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public void Process(IEvent<SettingsModelId> ev)
		{
			throw new System.NotSupportedException();
		}

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public void Reset()
		{
		}

		#endregion

		#region IQueryModel<ETFPMeasurementSettingsUpdatedEvent>

		public void Process(ETFPMeasurementSettingsUpdatedEvent ev)
		{
			//Action to take on a ETFPMeasurementSettingsUpdatedEvent: Store the new ETFPMeasurementSettings		
			SetSettings(ev.NewSettings);
		}
		#endregion

		#region IQueryModel<ETFPMeasurementSettingsResetEvent>

		public void Process(ETFPMeasurementSettingsResetEvent ev)
		{
			//Action to take on a ETFPMeasurementSettingsResetEvent: Store the new Measurement Settings	
		    SetSettings(ev.DefaultValues);
		}

        #endregion

		/// <summary>
		/// Values are unboxed, so each must be boxed as exactly the target type. For example, an
		/// int stored under NegativePressure would throw InvalidCastException on the double cast.
		/// </summary>
		private void SetSettings(Dictionary<ETFPMeasurementSettingId, object> newSettings)
		{
			// Store the new settings in the appropriate properties
			foreach (var item in newSettings)
			{
				switch (item.Key)
				{
					case ETFPMeasurementSettingId.SweepSpeed:
						SweepSpeed = (int)item.Value;
						break;

					case ETFPMeasurementSettingId.SweepDirection:
					    SweepDirection = (IxbeVel.Immittance.Interface.SweepDirection)item.Value;
						break;

					case ETFPMeasurementSettingId.NegativePressure:
					    NegativePressure = (double)item.Value;
						break;

					case ETFPMeasurementSettingId.PositivePressure:
					    PositivePressure = (double)item.Value;
						break;

					// Unknown, Invalid or any unhandled id throws here, and properties already
					// written by earlier entries in the same loop stay changed.
					default:
						throw new ArgumentOutOfRangeException("Unexpected Measuremement Setting Id: " + item.Key);
				}
			}
	   }
	}
}
