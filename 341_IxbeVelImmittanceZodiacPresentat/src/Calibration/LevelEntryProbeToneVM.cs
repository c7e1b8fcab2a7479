/*
 * Level entry for one probe tone, labelled with its frequency; for example, 1000 gives "1000 Hz".
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    internal class LevelEntryProbeToneVM : LevelEntryVM
    {
        public LevelEntryProbeToneVM(int probetone)
        {
            ProbeTone = probetone;
            Signal = ProbeTone.ToString() + " Hz";
        }
        
        public int ProbeTone { get; set; }
    }
}
