/*
 * Plain data holder for one selectable choice: its stored value, the text shown for it and a
 * description.
 */
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class Option : IOption
    {
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public string Description { get; set; }

        public Option()
        {
        }
    }
}
