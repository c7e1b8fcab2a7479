/*
 * Exposes view options and measurement settings as untyped read-only objects.
 */
namespace BriteMex.Plugin
{
	public interface ISupportTypeCache
	{
		object ViewOptions { get; }
		object MeasurementSettings { get; }
	}
}
