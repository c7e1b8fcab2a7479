/*
 * Mutable base for ITest that holds test identity and device fields. Subclasses fill it from
 * another ITest through the copy constructor, or from a TestBaseData through the protected Apply.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public class TestBase : ITest
    {
        public TestBase()
        {
            // ProbeType starts as Unknown; every other property keeps its type default.
            ProbeType = ProbeType.Unknown;
        }

        /// <summary>
        /// Copies TestId, DeviceName, ProbeType, DataLevel and SerialNo from the source; a null
        /// source throws.
        /// </summary>
        public TestBase(ITest test)
        {
            TestId = test.TestId;
            DeviceName = test.DeviceName;
            ProbeType = test.ProbeType;
            DataLevel = test.DataLevel;
            SerialNo = test.SerialNo;
        }

        public int TestId { get; set; }

        public string DeviceName { get; set; }

        public ProbeType ProbeType { get; set; }

        public int DataLevel { get; set; }

        public Ear Ear { get; set; }

        public string SerialNo { get; set; }

        /// <summary>
        /// Sets every field except TestId, so the caller keeps its own TestId. A null basedata
        /// throws.
        /// </summary>
        protected void Apply(TestBaseData basedata)
        {
            Ear = basedata.Ear;
            DeviceName = basedata.DeviceName;
            DataLevel = basedata.DataLevel;
            ProbeType = basedata.ProbeType;
            SerialNo = basedata.SerialNo;
        }
    }
}
