using System;
namespace BriteMex.Plugin
{
	#region delegates

	/// <summary>
	/// Represents the method that updates a measurementdata.
	/// </summary>
	public delegate void UpdateMeasurementDataDelegate(ICloneable measurementDataDestination, ICloneable measurementDataSource);

	/// <summary>
	/// Represents the method that updates a measurementdata.<BR></BR>
	/// Code will be executed for each channel in each dataset,
	/// so ALL loaded datasets of a certain modality will be updated!
	/// </summary>
	public delegate void UpdateMultipleMeasurementDataDelegate(ICloneable[] measurementDataDestination, ICloneable[] measurementDataSource);
	#endregion delegates
}
