/*
 * Lets any implementer receive a value of type T through SetValue.
 */
#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface IPopulateValue<T>
    {
        void SetValue(T value);
    }
}
