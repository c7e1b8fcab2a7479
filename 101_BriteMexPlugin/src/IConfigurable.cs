namespace BriteMex.Plugin
{
	/// <summary>
	/// An element whose view options and measurement settings the kernel loads and saves with the
	/// user settings (a plug-in, a test modality, the kernel options).
	/// </summary>
	public interface IConfigurable : IViewOptions, IMeasurementSettings
	{
	}
}
