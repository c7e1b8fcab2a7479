/*
 * Turns an audiometry session record into a MinorTests object that holds Weber, multi-frequency
 * Weber, Rinne, Stenger and tone decay results. RenveRel plugs into a storage base class and
 * overrides Parse, which receives a TAudioSession and hands it to a new MinorTestsParser. The
 * parser does all of the conversion in its constructor and fills five fields. ParseMinorTests only
 * packs those fields into the result, so repeated calls return the same data. Each private Get
 * method maps a stored enum value onto the model's enum and falls back to a default for values it
 * does not match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.Aud200_11XML;
using BriteMex.Data.Audiogram.Aud200_12XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using IxbeVel.Audiometry.RenveRel.Interface;
using Rinne = IxbeVel.Audiometry.MinorTestsModel.Interface.Rinne;
using ToneDecay = IxbeVel.Audiometry.MinorTestsModel.Interface.ToneDecay;

namespace IxbeVel.Audiometry.RenveRel
{

    /// <summary>
    /// Registered in the DI container as the IMinorTestsDataStorage implementation; the base class
    /// receives the messenger, deserializer, supplier and logger and decides when Parse runs.
    /// </summary>
    [RegisterType(typeof(IMinorTestsDataStorage))]
    public class RenveRel : AudiometryDataStorageBase<MinorTestsId, MinorTests>, IMinorTestsDataStorage
    {
        public RenveRel(ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger, ILogger logger)
            : base(messenger, actionDeserializer, dataSupplier, logger)
        {
        }

        /// <summary>
        /// A new parser is built for each session, so no parsed state carries over from one session
        /// to the next.
        /// </summary>
        protected override MinorTests Parse(TAudioSession audSession)
        {
            var minorTestsParser = new MinorTestsParser(audSession);
            return minorTestsParser.ParseMinorTests();
        }        
    }

    public class MinorTestsParser
    {
        /// <summary>
        /// Frequency whose Weber point becomes the single Weber result; it is compared with each
        /// point's frequency by exact double equality.
        /// </summary>
        private const double WEBER_FREQUENCY = 500;

        /// <summary>
        /// _weber and _multiWeber stay null when the session has no Weber audiogram or curve, and
        /// they are then passed to MinorTests as null; the other three fields are set whenever the
        /// constructor completes.
        /// </summary>
        private Weber _weber;
        private MultiWeber _multiWeber;
        private Stenger _stenger;
        private Rinne _rinne;
        private ToneDecay _toneDecay;

        /// <summary>
        /// Rinne, StengerTone, StengerSpeech and ToneDecay are dereferenced without checks, so they
        /// must be non-null; only the Weber audiogram may be absent. The steps are independent of
        /// each other.
        /// </summary>
        public MinorTestsParser(TAudioSession audSession)
        {
            ParseRinneTest(audSession.Rinne);
            ParseStengerTest(audSession.StengerTone, audSession.StengerSpeech);
            ParseWeberAndMultiWeber(audSession.WeberAudiogram);
            ParseToneDecay(audSession.ToneDecay);
        }

        public MinorTests ParseMinorTests()
        {
            return new MinorTests(_weber,_multiWeber,_rinne,_stenger,_toneDecay);
        }

        private void ParseWeberAndMultiWeber(TWeberAudiogram weberAudiogram)
        {
            if (weberAudiogram == null || weberAudiogram.Curve == null)
                return;

            var weberPoints = new List<WeberPoint>();
            foreach (TWeberPoint weberPoint in weberAudiogram.Curve)
            {
                // A stored frequency of -32767 becomes NaN; because NaN never equals 500, such
                // points still reach MultiWeber but can never become the single Weber result.
                var freq = weberPoint.Freq != -32767 ? weberPoint.Freq : double.NaN;
                var result = GetWeberResult(weberPoint.Result);
                weberPoints.Add(new WeberPoint(freq,result));
            }

            // SingleOrDefault throws if two points sit at exactly 500. If there is no such point,
            // the fallback gives Weber(500, Undefined). Example: points at 250, 500 and 1000 give
            // a Weber built from the 500 point, and a MultiWeber that holds all three points.
            var singleWeber = weberPoints.SingleOrDefault(x => x.Frequency.Equals(WEBER_FREQUENCY));
            _weber = singleWeber != null ? new Weber(singleWeber.Frequency, singleWeber.Result) : new Weber(WEBER_FREQUENCY, WeberType.Undefined);
            _multiWeber = new MultiWeber(weberPoints);

        }

        private void ParseStengerTest(StengerResultWithAmbientNoise stengerTone, StengerResultWithAmbientNoise stengerSpeech)
        {
            // Only each test's Value is read; nothing else in the two inputs is used.
            _stenger = new Stenger(GetStengerResult(stengerTone.Value), GetStengerResult(stengerSpeech.Value));
        }

        private void ParseRinneTest(BriteMex.Data.Audiogram.Aud200_2.Rinne rinne)
        {
            _rinne = new Rinne(GetRinneResult(rinne.Left), GetRinneResult(rinne.Right));
        }

        private void ParseToneDecay(BriteMex.Data.Audiogram.Aud200_2.ToneDecay toneDecay)
        {
            // Each ear gets a dictionary keyed by 0.5, 1 and 2 kHz; Add would throw on a repeated
            // key, and the three distinct keys avoid that.
            var leftResults = new Dictionary<ToneDecayTestFreqency, ToneDecayTestResult>();
            leftResults.Add(ToneDecayTestFreqency._0_5_KHZ, GetToneDecayResult(toneDecay.Left05KHZ));
            leftResults.Add(ToneDecayTestFreqency._1_KHZ, GetToneDecayResult(toneDecay.Left1KHZ));
            leftResults.Add(ToneDecayTestFreqency._2_KHZ, GetToneDecayResult(toneDecay.Left2KHZ));

            var rightResults = new Dictionary<ToneDecayTestFreqency, ToneDecayTestResult>();
            rightResults.Add(ToneDecayTestFreqency._0_5_KHZ, GetToneDecayResult(toneDecay.Right05KHZ));
            rightResults.Add(ToneDecayTestFreqency._1_KHZ, GetToneDecayResult(toneDecay.Right1KHZ));
            rightResults.Add(ToneDecayTestFreqency._2_KHZ, GetToneDecayResult(toneDecay.Right2KHZ));

            _toneDecay = new ToneDecay(leftResults, rightResults);
        }

        /// <summary>
        /// Any value not listed maps to Fails, the same result as FailsTest.
        /// </summary>
        private ToneDecayTestResult GetToneDecayResult(ToneDecayResult toneDecayResult)
        {
            switch (toneDecayResult)
            {
                case ToneDecayResult.FailsTest:
                    return ToneDecayTestResult.Fails;
                case ToneDecayResult.PassMaskingAlways:
                    return ToneDecayTestResult.PassMaskingAlways;
                case ToneDecayResult.PassMaskingBelow:
                    return ToneDecayTestResult.PassMaskingBelow;
                case ToneDecayResult.PassMaskingStandard:
                    return ToneDecayTestResult.PassMaskingStandard;
                case ToneDecayResult.PassUnmaskedUnilateralInferior:
                    return ToneDecayTestResult.PassUnmaskedUnilateralInferior;
                case ToneDecayResult.PassUnmaskedUnilateralSuperior:
                    return ToneDecayTestResult.PassUnmaskedUnilateralSuperior;
                case ToneDecayResult.PassUnmasked:
                    return ToneDecayTestResult.PassUnmasked;
                default:
                    return ToneDecayTestResult.Fails;
            }
        }

        /// <summary>
        /// Only NegativeWithoutReverberation and PositiveWithReverberation give a definite result;
        /// PositiveWithoutReverberation and any other value give Undefined.
        /// </summary>
        private Result GetRinneResult(RinneResult rinneResult)
        {
            switch (rinneResult)
            {
                case RinneResult.NegativeWithoutReverberation:
                    return Result.Negative;
                case RinneResult.PositiveWithReverberation:
                    return Result.Positive;
                case RinneResult.PositiveWithoutReverberation:
                default:
                    return Result.Undefined;
            }
        }

        /// <summary>
        /// Stenger shares the Result enum with Rinne; any value other than PositiveResult or
        /// NegativeResult gives Undefined.
        /// </summary>
        private Result GetStengerResult(StengerResult stengerResult)
        {
            switch (stengerResult)
            {
                case StengerResult.PositiveResult:
                    return Result.Positive;
                case StengerResult.NegativeResult:
                    return Result.Negative;
                case StengerResult.Undefined:
                default:
                    return Result.Undefined;
            }
        }

        /// <summary>
        /// Each listed value maps to the model value of the same name; any other value gives
        /// Undefined.
        /// </summary>
        private WeberType GetWeberResult(WeberResult weberResult)
        {
            switch (weberResult)
            {
                case WeberResult.Inconsistent:
                    return WeberType.Inconsistent;
                case WeberResult.InconsistentBad:
                    return WeberType.InconsistentBad;
                case WeberResult.InconsistentGood:
                    return WeberType.InconsistentGood;
                case WeberResult.Symmetrical:
                    return WeberType.Symmetrical;
                case WeberResult.Undefined:
                default:
                    return WeberType.Undefined;
            }
        }
    }

}
