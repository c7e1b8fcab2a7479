/*
 * Holds one test result as a curve id paired with its response; within the shown code, both values
 * are set only by the constructor.
 */
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.CommonOaePresentation.Interface
{
    public class MeatalTest
    {
        public MeatalTest(int curveId, MeatalResponse meatalResponse)
        {
            CurveId = curveId;
            MeatalResponse = meatalResponse;
        }

        public int CurveId { get; private set; }
        public MeatalResponse MeatalResponse { get; private set; }
    }
}
