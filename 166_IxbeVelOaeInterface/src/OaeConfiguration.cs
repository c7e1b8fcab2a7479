/*
 * Extension returning the configuration value when isWysiwyg is true and that value is non-null,
 * else the template value.
 */
namespace IxbeVel.Oae.Interface
{
	public static class OaeConfiguration
	{
		public static T GetPreferredValue<T>(this T configurationValue, T templateValue, bool isWysiwyg)
		{
			return isWysiwyg && configurationValue != null ? configurationValue : templateValue;
		}
	}
}
