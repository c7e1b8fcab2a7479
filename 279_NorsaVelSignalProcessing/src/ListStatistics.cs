/*
 * Carries five summary values of a list (RSS, RMS, signed average, and smallest and largest
 * absolute value), as filled in by MakeStatistics.
 */
namespace NorsaVel.SignalProcessing
{
    public class ListStatistics<T>
    {
        public T RSS
        {
            get;
            set;
        }
        public T RMS
        {
            get;
            set;
        }
        public T Avg
        {
            get;
            set;
        }
        public T MinAbs
        {
            get;
            set;
        }
        public T MaxAbs
        {
            get;
            set;
        }
    }
}
