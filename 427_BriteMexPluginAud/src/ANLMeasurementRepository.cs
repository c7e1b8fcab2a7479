using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    // the ANL results of a session (423 AudioMeasurement keeps them, the XML session stores them)

    /// <summary>One acceptable noise level measurement: the most comfortable levels and the background noise level.</summary>
    public class ANLDataModel : IANLDataModel
    {
        public ANLDataModel()
        {
            // unmeasured levels stay NaN, so they differ from a measured 0
            MCLReal = BNL = MCLLow = MCLHigh = double.NaN;
            Aided = ANLAidedMode.UnAided;
            Transducer = ANLTransducer.AC;
            Ear = ANLSide.UNDEF;
            Comment = string.Empty;
        }

        public double MCLHigh { get; set; }
        public double MCLLow { get; set; }
        public double MCLReal { get; set; }
        public double BNL { get; set; }

        /// <summary>The most comfortable level less the background noise level; NaN while either is unmeasured.</summary>
        public double ANL
        {
            get { return double.IsNaN(MCLReal) || double.IsNaN(BNL) ? double.NaN : MCLReal - BNL; }
        }

        public ANLAidedMode Aided { get; set; }
        public ANLTransducer Transducer { get; set; }
        public ANLSide Ear { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>The ANL measurements of one session, in the order they were made.</summary>
    public class ANLMeasurementRepository : IANLMeasurementRepository
    {
        public ANLMeasurementRepository()
        {
            Measurements = new List<ANLDataModel>();
        }

        public List<ANLDataModel> Measurements { get; private set; }

        IEnumerable<IANLDataModel> IANLMeasurementRepository.Measurements
        {
            get { return Measurements; }
        }
    }
}
