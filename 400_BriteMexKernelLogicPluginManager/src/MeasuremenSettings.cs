/*
 * Lazily created singleton holding the kernel's measurement settings.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
	#region Using
using BriteMex.Utility;
	#endregion

	/// <summary>
	/// Contains the kernel's measurement settings
	/// </summary>
    public class MeasuremenSettings : GlobalizedObject
    {
		#region Singleton
		private static MeasuremenSettings _measuremenSettings;

		public static MeasuremenSettings Instance
		{
			get 
			{ 
				return _measuremenSettings ?? (_measuremenSettings = new MeasuremenSettings()); 
			}
			set 
			{ 
				// Replacement happens only when no instance exists or the value is null: once an
				// instance is set, a later non-null assignment is ignored until null is assigned
				// first.
				if (_measuremenSettings == null || value == null)
				{
					_measuremenSettings = value; 
				}
			}
		}
		#endregion
    }
}
