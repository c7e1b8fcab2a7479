/*
 * Exposes the kernel's options as an IConfigurable. ViewOptions reads and writes the ViewOptions
 * singleton, while MeasurementSettings always reads as null and ignores writes.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
	#region Using
using BriteMex.Plugin;
	#endregion

	/// <summary>
	/// Provides the kernel's view options and measurement settings.
	/// </summary>
	public class KernelOptions : IConfigurable, IViewOptions, IMeasurementSettings
	{
		public const string OptionsName = "ZalriVio";

		public static string Caption
		{
			get
			{
				return StringResource.OptionsCaption;
			}
		}

		public static string CaptionGeneral
		{
			get
			{
				return StringResource.OptionsCaptionGeneral;
			}
		}

		public object ViewOptions
		{
			get
			{
				return PluginManager.ViewOptions.Instance;
			}
			set
			{
				// A value that is not a ViewOptions throws InvalidCastException; null passes the
				// cast and clears the singleton, so the next read creates a fresh one.
				PluginManager.ViewOptions.Instance = (ViewOptions)value;
			}
		}

		public object MeasurementSettings
		{
			get
			{
				return null;
			}
			set
			{
				//ignore:
			}
		}
	}
}
