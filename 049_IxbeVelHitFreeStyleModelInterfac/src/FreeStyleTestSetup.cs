/*
 * Describes how a free-style test is configured: test type, coupler, transducer, stimulus file and
 * title, duration and a preferred curve colour. Each value is set once in the constructor, and the
 * private setters marked DataMember let data contract serialization restore them.
 */
using System.Runtime.Serialization;
using System.Windows.Media;

using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleTestSetup
    {
        /// <summary>
        /// Several FreeStyleTestType names share values, such as Broadband with FftAverage and None
        /// with Unknown, so those names compare equal here.
        /// </summary>
        [DataMember]
        public FreeStyleTestType TestType { get; private set; }

        [DataMember]
        public CouplerType CouplerType { get; private set; }

        [DataMember]
        public HitBoxTransducer HitBoxTransducer { get; private set; }

        [DataMember]
        public string StimulusFileName { get; private set; }

        [DataMember]
        public string StimulusTitle { get; private set; }

        [DataMember]
        public double Duration { get; private set; }

        /// <summary>
        /// This uses the WPF Color struct from System.Windows.Media, so the type depends on WPF.
        /// </summary>
        [DataMember]
        public Color PreferredCurveColor { get; private set; }

        /// <summary>
        /// There is no validation, so null strings and any duration are stored as given.
        /// </summary>
        public FreeStyleTestSetup(FreeStyleTestType testType, CouplerType couplerType,
            HitBoxTransducer hitBoxTransducer, string stimulusFileName, string stimulusTitle,
            double duration, Color preferredCurveColor)
        {
            TestType = testType;
            CouplerType = couplerType;
            HitBoxTransducer = hitBoxTransducer;
            StimulusFileName = stimulusFileName;
            StimulusTitle = stimulusTitle;
            Duration = duration;
            PreferredCurveColor = preferredCurveColor;
        }
    }
}
