/*
 * Wraps a single value of any type T behind a getter-only property.
 */
namespace BriteMex.Plugin.Aud
{
    public interface IReadOnlyValue<T>
    {
        T Value { get; }
    }
}
