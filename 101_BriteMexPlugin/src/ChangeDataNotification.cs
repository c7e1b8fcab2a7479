/*
 * Builds a change notification from the new measurement data, the callback that applies it and an
 * optional display text.
 */
using System;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin
{
	/// <summary>
	/// The constructor of ChangeDataNotification (KernelAccess.cs): one data type.
	/// </summary>
	internal partial class ChangeDataNotification
	{
		public ChangeDataNotification(DataType dataType, ICloneable newMeasurementData,
			UpdateMeasurementDataDelegate updateMeasurementDataDelegate, string toStringValue = null)
		{
			// Stores the one type as a one-element array, the form the dataTypes field holds.
			this.dataTypes = new[] { dataType };
			this.newMeasurementData = newMeasurementData;
			this.updateMeasurementDataDelegate = updateMeasurementDataDelegate;
			this.toStringValue = toStringValue;
		}
	}
}
