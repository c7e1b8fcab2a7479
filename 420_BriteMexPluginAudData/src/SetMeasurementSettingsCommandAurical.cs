namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The measurement settings command of the Sparc/Dragonfly audiometer, working on the Sparc
    /// shared members.
    /// </summary>
    internal class SetMeasurementSettingsCommandAurical : SetMeasurementSettingsCommand
    {
    }
}
