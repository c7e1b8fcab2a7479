/*
 * Picks the configuration value when isWysiwyg is set and that value is non-null; otherwise it
 * picks the template value.
 */
namespace IxbeVel.Audiometry.Interface
{
    public class AudConfiguration
    {
        public static T GetPreferredValue<T>(T configurationValue, T templateValue, bool isWysiwyg)
        {
            // A value-type T is boxed here and never counts as null, so with isWysiwyg true the
            // configuration value always wins.
            if ((isWysiwyg) && (!ReferenceEquals(configurationValue, null)))
            {
                return configurationValue;
            }
            return templateValue;
        }
    }
}
