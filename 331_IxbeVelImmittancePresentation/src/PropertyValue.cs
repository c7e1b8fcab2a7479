namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// One row of the About Device list: a property name and its value (null for a heading row).
    /// </summary>
    public class PropertyValue
    {
        public PropertyValue(string property, string value)
        {
            Property = property;
            Value = value;
        }

        public string Property { get; private set; }

        public string Value { get; private set; }
    }
}
