/*
 * Holds one settings model id, fixed at construction, and classifies it by comparing it with the
 * UniqueId of each known measurement settings model. GetReflexType maps the id to a ReflexType by
 * running the Is… queries in a fixed order and returning the first match, or null when none
 * applies.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;

namespace IxbeVel.Immittance.TestModel
{
	/// <summary>
	/// Helper class für unterschiedliche Measurementsettings
	/// Class for different measurementsettings
	/// </summary>
	internal sealed class MeasurementSettingsModelIdHandler
	{
		/// <summary>
		/// Never changes after construction, so every query on one instance gives the same answer.
		/// </summary>
		private readonly SettingsModelId _activeId;

		#region Konstruktor
		internal MeasurementSettingsModelIdHandler(SettingsModelId activeId)
		{
			_activeId = activeId;
		}
		#endregion
		
		#region Operations
		internal SettingsModelId GetId()
		{
			return _activeId;
		}
		#endregion

        /// <summary>
        /// Order matters because the first matching query wins. Ids that only IsETFP or
        /// IsManualTymp recognise fall through to null.
        /// </summary>
        internal ReflexType? GetReflexType()
        {
            if (IsTympScreening())
            {
                return ReflexType.TympScreening;
            }
            if (IsReflexThreshold())
            {
                return ReflexType.ReflexThreshold;
            }
            if (IsReflexDecay())
            {
                return ReflexType.ReflexDecay;
            }
            if (IsMonitoring())
            {
                return ReflexType.ReflexMonitoring;
            }
            if (IsReflexLatency())
            {
                return ReflexType.ReflexLatency;
            }
            return null;
        }
        #region Query

		/// <summary>
		/// True for two ids, since the tymp model and the reflex screening model both count as tymp
		/// screening.
		/// </summary>
		internal bool IsTympScreening()
		{
			return _activeId == TympMeasurementSettingsModelId.UniqueId ||
				   _activeId == ReflexScreeningMeasurementSettingsModelId.UniqueId;
		}

		internal bool IsReflexThreshold()
		{
			return _activeId == ReflexThresholdMeasurementSettingsModelId.UniqueId;
		}

		internal bool IsReflexDecay()
		{
			return _activeId == ReflexDecayMeasurementSettingsModelId.UniqueId;
		}

        internal bool IsETFP()
        {
            return _activeId == ETFPMeasurementSettingsModelId.UniqueId;
        }

		internal bool IsMonitoring()
		{
			return _activeId == ReflexDecayMeasurementSettingsModelId.UniqueId;
		}

		internal bool IsReflexLatency()
		{
			return _activeId == ReflexLatencyMeasurementSettingsModelId.UniqueId;
		}

        internal bool IsManualTymp()
        {
            return _activeId == ManualTympMeasurementSettingsModelId.UniqueId;
        }
        #endregion
	}	
}
