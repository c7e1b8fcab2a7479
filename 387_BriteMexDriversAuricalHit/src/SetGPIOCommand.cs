/*
 * Formats a GPIO command from a pin and a value given as plain integers; pin 3 and value 1 give
 * GPIO 3 1.
 */
namespace BriteMex.Drivers.AuricalHit
{
    internal class SetGPIOCommand : HitCommand
    {
        private readonly int pin;
        private readonly int value;

        public SetGPIOCommand(int pin, int value)
        {
            this.pin = pin;
            this.value = value;
        }

        public override string GetCommandString()
        {
            return $"GPIO {pin} {value}";
        }
    }
}
