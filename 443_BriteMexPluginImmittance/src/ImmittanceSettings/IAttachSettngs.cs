namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// Attaches the managed settings to the native framework (ImmittancePlugin hands the settings facade
    /// over as an IUnknown).
    /// </summary>
    public interface IAttachSettngs
    {
        /// <summary>
        /// Attaches the local settings.
        /// </summary>
        void AttachLocalSettings();

        /// <summary>
        /// Attaches the measurement settings.
        /// </summary>
        void AttachMeasurementSettings();
    }
}

// Tymp and Threshold import these namespaces; nothing in them is used by this assembly.
namespace BriteMex.Plugin.Immittance.IAttachSettings
{
}

namespace BriteMex.Plugin.Immittance.AxControls
{
}
