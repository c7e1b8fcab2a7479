/*
 * Translates between the local TIGSignalType enum and the IMC2 TSignalType enum through one fixed
 * table filled in the constructor, and builds the IMC2 signal property list from cached sounds.
 * GetSound maps an IMC2 type back to a local key and reads the base class's signals dictionary.
 * CreateSignalListImc2 walks the table, fetches each Sound and turns it into a SignalProperty,
 * using GetFrequencySpectrum for the spectrum. The fallbacks depend on defaultSoundKey being
 * present both in signals and in the table.
 */
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Rem;
using IxbeVel.MediaConfiguration;
using Himsa.IMC2.DataDefinitions;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic.IMC
{
    public class SignalCacheImc2 : SignalCache
    {
        //Map signal enum to signalname
        Dictionary<TIGSignalType, TSignalType> signalTypeMatrix = new Dictionary<TIGSignalType,TSignalType>();       

        /// <summary>
        /// Add throws on a duplicate key, so each TIGSignalType appears once. The reverse lookups
        /// take the first entry whose value matches, so each TSignalType should also appear only
        /// once.
        /// </summary>
        public SignalCacheImc2(MediaConfigurationCache mediaConfigurationCache) : base(mediaConfigurationCache)
        {          
            signalTypeMatrix.Add(    TIGSignalType.BliczkaZ,           TSignalType.ASSIA_EMCZ);
            signalTypeMatrix.Add(    TIGSignalType.WhiteNoiseZ ,       TSignalType.WhiteNoiseZ);
            signalTypeMatrix.Add(    TIGSignalType.RD60Zurich,         TSignalType.ICRA1Z);
            signalTypeMatrix.Add(    TIGSignalType.EllenLotsZ ,        TSignalType.ISTSZ);
            signalTypeMatrix.Add(    TIGSignalType.CHIL_Basil_SpeechShapedCarGarage,      TSignalType.DEMOZ);
            signalTypeMatrix.Add(    TIGSignalType.Noise_SPL,          TSignalType.CITIwaitingZurich);
            signalTypeMatrix.Add(    TIGSignalType.LTASS21,            TSignalType.MItSTZurich);
            signalTypeMatrix.Add(    TIGSignalType.NACZ60,             TSignalType.MuzakZurich);
            signalTypeMatrix.Add(    TIGSignalType.NACZ70,             TSignalType.HearShapeZurich);
            signalTypeMatrix.Add(    TIGSignalType.CZT_Speech65,       TSignalType.CITIsfieldZurich);
            signalTypeMatrix.Add(    TIGSignalType.CZT_Speech75,       TSignalType.CITIitalian);
            signalTypeMatrix.Add(    TIGSignalType.UCL_FF,             TSignalType.AudiologyNowFFZ);
            signalTypeMatrix.Add(    TIGSignalType.ICRA_Festival_FF ,  TSignalType.ICRA7Z);
        }


        /// <summary>
        /// For backward compatibility to old equipment.
        /// Plugs the signal enums from ImC1 in the next software version for NAL
        /// </summary>
        internal TIGSignalType GetSignalTypeFromImc2Enum(TSignalType signalType)
        {
            if (signalType == TSignalType.NotDefinedZ)
            {
                return defaultSoundKey;
            }
            else
            {
                // If no entry has this value, FirstOrDefault returns a default pair, so the result
                // is the enum's zero value rather than defaultSoundKey.
                return signalTypeMatrix.FirstOrDefault(kvp => kvp.Value == signalType).Key;
            }
        }

        public Sound GetSound(TSignalType signalType)
        {
            TIGSignalType signal = GetSignalTypeFromImc2Enum(signalType);
            if(signals.ContainsKey(signal))
            {
                return signals[signal];
            }
            else
            {

                return signals[defaultSoundKey];
            }
        }

        /// <summary>
        /// For backward compatibility to old equipment.
        /// Plugs the signal enums from ImC1 in the next software version for NAL
        /// </summary>
        internal TSignalType GetSignalTypeFromImc1Enum(TIGSignalType signalType)
        {
            // Casting the value to int? makes a missing key come back as null instead of the
            // enum's zero value, which is a valid TSignalType. This lets an unmapped key be told
            // apart from a real mapping.
            var signalTypeKey = signalTypeMatrix.Where(e => e.Key == signalType).Select(p => (int?)p.Value).FirstOrDefault();
            if (signalTypeKey != null)
            {
                return (TSignalType)signalTypeKey;
            }
            else
            {
                // Throws KeyNotFoundException if defaultSoundKey is not one of the table's keys.
                return signalTypeMatrix[defaultSoundKey];
            }
        }

        //List of signals, needed for IMC.
        internal Himsa.IMC2.DataDefinitions.SignalProperties CreateSignalListImc2()
        {
            //Create a list of the signals.
            List<SignalProperty> signalList = new List<SignalProperty>();
            Himsa.IMC2.DataDefinitions.SignalProperties properties = new Himsa.IMC2.DataDefinitions.SignalProperties();

            // One SignalProperty is produced per table entry, in the dictionary's enumeration
            // order.
            foreach (KeyValuePair<TIGSignalType, TSignalType> signal in signalTypeMatrix)
            {
                SignalProperty signalProp = new SignalProperty();
                Sound sound = GetSound(signal.Key);

                signalProp.SignalType = signal.Value;
                signalProp.SignalName = sound.Title;
                signalProp.RMSValue = sound.LevelRMS;
                signalProp.LevelSplMin = 50;
                // Clamps the top level to 90 dB SPL. A sound whose LevelMaxPlaydB is 95 reports
                // 90, while one at 85 reports 85.
                signalProp.LevelSplMax = sound.LevelMaxPlaydB < 90 ? sound.LevelMaxPlaydB : 90; //Himsa: Max is always 90. If signal can't handle, we should reject-
                signalProp.FrequencySpectrum = GetFrequencySpectrum(sound);
                signalProp.FrequencyMin = 125;
                signalProp.FrequencyMax = 10000;
                signalList.Add(signalProp);
            }

            //Assign signalList to the signalProperties wich are given to Imc2-
            properties.Properties = signalList;

            return properties;
        }

        List<MeasurementPoint> GetFrequencySpectrum(Sound sound)
        {
            // Each curve index is also cast to an R21 value and used to look up its frequency in
            // r21Values. CurveLTASS21 must therefore not have more points than r21Values has
            // entries.
            List<MeasurementPoint> frequencySpectrum = new List<MeasurementPoint>(sound.CurveLTASS21.Length);
            for (int i = 0; i < sound.CurveLTASS21.Length; i++ )
            {
                MeasurementPoint point = new MeasurementPoint();
                point.Frequency = CurveType.CurveTypes.r21Values[(CurveType.CurveTypes.R21) i];
                point.Input = 0.0M;
                // Each stored curve value is divided by 10 before it is converted to decimal, so a
                // stored 650 becomes 65.
                point.Output = (decimal)(sound.CurveLTASS21[i] / 10);
                point.Status = TPointStatus.NotDefinedY;
                // Both percentile curves are read at the same index, so each must be at least as
                // long as CurveLTASS21, or the indexer throws.
                point.Percentile1 = (decimal)(sound.CurvePercentile21_70[i] / 10);
                point.Percentile2 = (decimal)(sound.CurvePercentile21_01[i] / 10);
                frequencySpectrum.Add(point);
            }
            return frequencySpectrum;
        }
    }
}
