using System;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	/// <summary>
	/// Summary description for Audiogram.
	/// </summary>
	public class AudiogramMeasurement : GlobalizedObject, ICloneable
	{
		/// <summary>
		/// Event occurs when the settings for this class is changed.
		/// </summary>
		public event System.EventHandler Changed;

		#region Methods
		/// <summary>
		/// Initializes the object's properties with another AudiogramMeasurement object.
		/// </summary>
		/// <param name="initialObject"></param>
		public void Initialize(AudiogramMeasurement initialObject)
		{
		}

		/// <summary>
		/// Implements the ICloneable interface.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The class holds no settings, so a clone is a new default instance with no Changed
			// subscribers.
			AudiogramMeasurement cloneObject = new AudiogramMeasurement();
			cloneObject.Initialize(this);
			return cloneObject;
		}
		#endregion
	}
}
