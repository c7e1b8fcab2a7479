/*
 * Holds the enums, parameter struct and frequency table that describe a request to the native
 * target-rule library, as integer values that must match the native side. Several enums carry
 * upper-case aliases with the same value, which is why EarValues removes duplicates when it lists
 * the ears.
 */
namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public class DslTypes {
        public enum ClientType {
            Pediatric = 0,
            Adult = 1,
            ADULT = Adult
        }

        public enum DslHearingAidType {
            BTE = 0,
            ITC,
            ITE,
            BODY,
            CIC_DEEP,
            CIC_SHALLOW,
            /// <summary>
            /// The explicit 7 leaves 6 without a name; NO_AID has no counterpart in
            /// GetDslHearingAidType.
            /// </summary>
            RITE = 7,
            NO_AID = 8
        }

        public enum CompressionType {
            Linear = 0,
            NonLinear = 1
        }

        public enum Aurality {
            Monaural = 0,
            Binaural = 1,
            BINAURAL = Binaural
        }

        public enum DslVentingType {
            None = 0,
            mm1,
            mm2,
            mm3_5,
            Open = 5,
            OPEN = Open
        }

        public enum DslTransducer {
            InsertTip = 0,
            InsertMold,
            AbrTip,
            AbrMold,
            Tdh,
            Ls0,
            Ls45,
            Ls90
        }

        public enum DslReugOrientation {
            SF0 = 0,
            SF45,
            SF90
        }

        public enum DslRecdType {
            Ha1Tip = 0,
            Ha2Tip,
            Ha1Mold,
            Ha2Mold
        }

        public enum DslProgramType {
            Quiet = 0,
            Noise = 1,
            UNAIDED = 2
        }

        public enum VerificationSignal {
            Speech = 0,
            PureTone = 1,
            SpeechNoise = 2,
            PINK_NOISE = 3
        }

        public enum DslVerificationFormat {
            Rear = 0,
            Reag = 1,
            Reig = 2,
            CouplerGain = 3,
            CouplerSpl = 4,
            SPL = 5,
            /// <summary>
            /// Sl jumps to 16, so the values 6 to 15 have no name.
            /// </summary>
            Sl = 16
        }

        public enum AcousticTransform {
            Recd = 0,
            Redd,
            Reug,
            DirectRecd,
            RECD = Recd,
            REUG = Reug
        }

        public enum AcousticTransformProcedure {
            Default = 0,
            Ha1Tip,
            Ha2Tip,
            Ha1Mold,
            Ha2Mold,
            Sf0,
            Sf45,
            Sf90
        }


        /// <summary>
        /// Passed to ComputeTarget once per ear for both the REUG and the RECD arrays.
        /// </summary>
        public enum InputResolution {
            Audiometric9Point = 0,
            Thirdoctave21Point,
            INPUT_ANSI_FULL_RESOLUTION = Thirdoctave21Point
        }

        public enum Ear {
            Left = 0,
            Right = 1,
            LEFT = Left,
            RIGHT = Right
        }

        /// <summary>
        /// 21 frequencies in ascending order, matching the count in Thirdoctave21Point.
        /// </summary>
        public static int[] dsl21Frequencies =
            new[]
            {
                200, 250, 315, 400, 500, 630, 750, 800,
                1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000
            };

        private static ReadOnlyList<Ear> earValues;
        /// <summary>
        /// Built lazily on first read. Distinct over GetValues drops the aliases LEFT and RIGHT,
        /// leaving Left then Right, so Count is 2.
        /// </summary>
        public static ReadOnlyList<Ear> EarValues {
            get {
                if (earValues == null) {
                    earValues = new ReadOnlyList<Ear>();

                    // Distinct, because LEFT and RIGHT are other names of Left and Right.
                    foreach (Ear ear in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Cast<Ear>(System.Enum.GetValues(typeof(Ear))))) {
                        earValues.Add(ear);
                    }
                }
                return earValues;
            }
        }

        /// <summary>
        /// Passed by value to ComputeTarget, so field order and types make up the native layout;
        /// the bool is marshalled as a 4-byte value by default.
        /// </summary>
        public struct InputParams {
            public int age_mo;
            public ClientType client;
            public DslTransducer transducer;
            public AcousticTransform acousticTransform;
            public AcousticTransformProcedure recdAcousticTransformProcedure;
            public AcousticTransformProcedure reugAcousticTransformProcedure;
            public DslHearingAidType mold;
            public CompressionType circuit;
            public DslProgramType environment;
            public Aurality aurality;
            public DslVerificationFormat verificationFormat;
            public VerificationSignal verificationSignal;
            public DslVentingType venting;
            public int compressionChannels;
            public bool reportRecdForAssessment;
        }
    }
}
