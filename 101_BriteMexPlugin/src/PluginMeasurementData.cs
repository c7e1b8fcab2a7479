using System;

namespace BriteMex.Plugin
{
	/// <summary>
	/// The measurement data (public part) of an action; Clone gives the plug-in a copy of its data.
	/// </summary>
	public interface IPluginMeasurementData : ICloneable
	{
	}

	/// <summary>
	/// Carries a plug-in's measurement data that does not implement IPluginMeasurementData itself.
	/// </summary>
	[Serializable]
	public class PluginMeasurementData : IPluginMeasurementData
	{
		/// <summary>The value of a measured quantity not yet set (the REM Noah converters (075) test a record's SII for it).</summary>
		public const double NullValue = -32767;

		private readonly ICloneable cloneable;

		public PluginMeasurementData(ICloneable cloneable)
		{
			this.cloneable = cloneable;
		}

		/// <summary>The plug-in's data.</summary>
		public ICloneable Cloneable
		{
			get { return cloneable; }
		}

		/// <summary>
		/// measurementData itself when it is IPluginMeasurementData (or null), else wrapped.
		/// </summary>
		public static IPluginMeasurementData CreateFrom(ICloneable measurementData)
		{
			if (measurementData == null || measurementData is IPluginMeasurementData)
				return (IPluginMeasurementData)measurementData;
			return new PluginMeasurementData(measurementData);
		}

		/// <summary>A copy of the plug-in's data.</summary>
		public object Clone()
		{
			return cloneable == null ? null : cloneable.Clone();
		}
	}
}
