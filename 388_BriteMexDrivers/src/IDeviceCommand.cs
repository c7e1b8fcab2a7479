namespace BriteMex.Drivers
{
    /// <summary>
    /// Marks a command that a device driver executes (IAudDevice.Execute). A command carries its
    /// own parameters and, after execution, its results; drivers offer the commands they support
    /// as services keyed by the command's interface type.
    /// </summary>
    public interface IDeviceCommand
    {
    }
}
