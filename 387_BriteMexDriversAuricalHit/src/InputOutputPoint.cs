/*
 * Holds the input and output levels of one input/output sweep step; the handler queues it as an
 * InputOutputPoint item.
 */
namespace BriteMex.Drivers.AuricalHit
{
	public class InputOutputPoint
	{
		public InputOutputPoint (double input, double output)
		{
            this.Input = input;
            this.Output = output;
		}

        public double Input { get; private set; }
        public double Output { get; private set; }

        public override string ToString()
        {
            return string.Format("I= {0}, O= {1}, ", Input, Output);
        }
    }
}
