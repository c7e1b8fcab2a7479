/*
 * Contract for a choice with a description, display text and value.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    public interface IOption
    {
        string Description { get; set; }

        string DisplayValue { get; set; }

        string Value { get; set; }
    }
}
