/*
 * Holds the outcome of an equalization as read-only values: status, transducer, an equalization
 * array and an optional message.
 */
namespace BriteMex.Drivers.AuricalHit
{
    public class EqualizationResult
    {
        public EqualizationResult(EqualizationStatus status, HitBoxTransducer transducer, double[] eqR161, string message = null)
        {
            this.Status = status;
            this.Transducer = transducer;
            // The array is copied, so later changes to the caller's array do not alter the result.
            // Null stays null.
            this.EqualizationR161 = eqR161 != null ? eqR161.Clone() as double[] : null;
            this.Message = message;
        }
        public HitBoxTransducer Transducer { get; private set; }
        public EqualizationStatus Status { get; private set; }
        public double[] EqualizationR161 { get; private set; }
        public string Message { get; private set; }
    }
}
