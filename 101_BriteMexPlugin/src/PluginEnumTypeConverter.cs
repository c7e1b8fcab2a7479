namespace BriteMex.Plugin
{
    using NorsaVel.BinarySerializer;

    /// <summary>
    /// Enum type converter using the localized enum texts of this library.
    /// </summary>
    public class PluginEnumTypeConverter : EnumTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginEnumTypeConverter"/> class.
        /// </summary>
        public PluginEnumTypeConverter()
            : base(typeof(Enumx))
        {
        }
    }

    /// <summary>
    /// Enum type converter that only offers the left and right ear.
    /// </summary>
    public sealed class EarLeftRightTypeConverter : PluginEnumTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EarLeftRightTypeConverter"/> class.
        /// </summary>
        public EarLeftRightTypeConverter()
        {
            // Display texts come from the Enumx resources through the base class. Hiding these
            // three values leaves Left and Right as the offered ear choices.
            Hide(EarStates.None);
            Hide(EarStates.Undefined);
            Hide(EarStates.Both);
        }
    }
}
