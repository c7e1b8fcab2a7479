/*
 * Starts a THD measurement at one frequency and sound level and reports each REPLYTHD result as a
 * DistortionPoint through the callback.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class StartThdMeasurementCommand : HitCommand
    {
        #region Constructors

        public StartThdMeasurementCommand(double soundLevel, int frequency, System.Action<DistortionPoint> newDistortionPoint)
        {
            this.soundLevel = (int)(soundLevel * 10);
            this.frequency = frequency;
            this.newDistortionPoint = newDistortionPoint;
        }

        #endregion

        #region Public Methods


        public override string GetCommandString()
        {
            // Frequency goes before level in the text, the reverse of the constructor order, so
            // level 70.5 at 1000 gives THD 1000 705.
            return $"{"THD"} {frequency} {soundLevel}";
        }


        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            if (paramReply[0] == "REPLYTHD" && paramReply.Length == 4)
            {
                // Frequency and level come from the command's own fields, not the reply, and three
                // arguments are fixed at 0. Only the first reply token is read, so REPLYTHD 12 x y
                // and REPLYTHD 12 both yield 1.2.
                newDistortionPoint.Invoke(new DistortionPoint(frequency, soundLevel / 10d, 0,0,0, int.Parse(paramReply[1]) / 10d));
            }
            else if (paramReply[0] == "REPLYTHD" && paramReply.Length == 2)
            {
                newDistortionPoint.Invoke(new DistortionPoint(frequency, soundLevel / 10d, 0, 0, 0, int.Parse(paramReply[1]) / 10d));
            }
            else
            {
                base.Interpret(reply);
            }
        }

        #endregion

        #region Fields

        private readonly int soundLevel;
        private readonly int frequency;
        private readonly System.Action<DistortionPoint> newDistortionPoint;

        #endregion
    }
}
