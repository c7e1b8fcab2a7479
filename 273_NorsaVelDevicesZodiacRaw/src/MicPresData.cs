namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// One MICPRESD record: 20 packages of 48 microphone samples (-1..1) and one pressure (daPa) each.
    /// </summary>
    public class MicPresData
    {
        public MicPresData(int number, int pressureCalRef, float[] mic, float[] pressure)
        {
            Number = number;
            PressureCalRef = pressureCalRef;
            Mic = mic;
            Pressure = pressure;
        }

        public int Number { get; private set; }
        public int PressureCalRef { get; private set; }
        public float[] Mic { get; private set; }
        public float[] Pressure { get; private set; }
    }
}
