namespace BriteMex.Kernel.Logic.ActionHandler
{
    using BriteMex.Plugin;

    /// <summary>
    /// Measurement data of the unit tests (ActionHandlerUnitTest): an int array; Clone gives a copy
    /// of the array.
    /// </summary>
    internal sealed class IntArrayWrapper : IPluginMeasurementData
    {
        internal IntArrayWrapper(int[] ints)
        {
            Ints = ints;
        }

        internal int[] Ints { get; private set; }

        public object Clone()
        {
            return Ints.Clone();
        }
    }
}
