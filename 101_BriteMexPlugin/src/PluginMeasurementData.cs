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
