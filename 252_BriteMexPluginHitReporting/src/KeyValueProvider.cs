/*
 * Turns report placeholder keys into display strings for one ear. GetValue reads the "Key" and
 * "EarStates" entries from a two-column key table and routes on the key's prefix. "DATA_" keys
 * read device, session and configuration data from the DataHandler and Config singletons. "HIT_"
 * keys either build an XML table of free-style measurements or are parsed into HitReportTypes
 * flags, which pick a frequency-point, distortion, legend-colour, configuration or single-value
 * lookup. Flag combinations are mapped to HitDataTypes by splitting them into single bits and
 * OR-ing the mapped bits, and any lookup that finds no data answers with "-".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers.AuricalHit;
// (no BriteMex.Plugin.Common namespace in the suite: its using is dropped)
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.HitFreeStyle;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Reporting
{
    /// <summary>
    /// Each member is a distinct bit, so one token can name several members at once; for example
    /// FullOnSPLFreqResp | SignalLevel is 1 + 524288 = 524289.
    /// </summary>
    [Flags]
    enum HitReportTypes
    {
        None = 0,
        // Frequency dependent measurements.
        FullOnSPLFreqResp = 1 << 0,
        RtsFreqResp = 1 << 1,
        FullOnGainFreqResp = 1 << 2,
        TelecoilFreqResp = 1 << 3,
        TotalHarmonicDistortion = 1 << 4,

        InputOutput = 1 << 5,
        BatteryCurrent = 1 << 6,

        // Single value measurements.
        EquivInputNoise = 1 << 7,
        AttackTime = 1 << 8,
        ReleaseTime = 1 << 9,
        AttackReleaseFrequency = 1 << 10,
        SpaAverage = 1 << 11,
        MaxCurveValue = 1 << 12,
        MinFrequency = 1 << 13,
        MaxFrequency = 1 << 14,
        KneePoint = 1 << 15,
        FrontFreqResp = 1 << 16,
        BackFreqResp = 1 << 17,
        FrontBackRatioFreqResp = 1 << 18,
        SignalLevel = 1 << 19,

        // Other measurements.
        SpaOfOspl90ForRts = 1 << 20,
        SpaAverageGain = 1 << 21,
        MaxCurveValueGain = 1 << 22,
        TelecoilEtls = 1 << 23,
        TelecoilMasl = 1 << 24,

        // Supported data reports.
        LegendColor = 1 << 25,
        DirectionalityAdaptation = 1 << 26,
        TotalAverage = 1 << 27
    }

    /// <summary>
    /// Stateless apart from the Data property, so every GetValue call reads the singletons afresh.
    /// </summary>
    class KeyValueProvider : IKeyValueProvider
    {

        /// <summary>
        /// Placeholder text returned whenever a key is not recognised or no matching measurement is
        /// stored.
        /// </summary>
        const string NoValue = "-";

        /// <summary>
        /// The ear is resolved before the key is inspected. Keys are matched with Contains, so when
        /// a key contains more than one of the tested texts, the earlier test in this chain wins.
        /// </summary>
        public string GetValue(string[,] valueKeys)
        {
            var ear = getEarStates(valueKeys);
            var lookUp = BriteMex.Utility.StringUtil.Lookup("Key", valueKeys);
            // A "DATA_" key that matches none of the tests below falls past the "HIT_" check and
            // ends as NoValue.
            if (lookUp.StartsWith("DATA_"))
            {
                if (lookUp.Contains("DATA_HiSerialNo"))
                {
                    return DataHandler.Instance.QueryHiData(ear).SerialNo;
                }
                if (lookUp.Contains("DATA_HiTypeName"))
                {
                    return DataHandler.Instance.QueryHiData(ear).TypeName;
                }
                if (lookUp.Contains("DATA_HitBoxSerialNo"))
                {
                    return DataHandler.Instance.QueryHitBoxSerialNumber(ear).ToNiceString();
                }
                if (lookUp.Contains("DATA_HitBoxCouplerSerialNo"))
                {
                    return DataHandler.Instance.QueryHitBoxCouplerMicSerialNumber(ear).ToNiceString();
                }
                if (lookUp.Contains("DATA_Battery"))
                {
                    return DataHandler.Instance.QueryBattery(ear).ToNiceString();
                }
                if (lookUp.Contains("DATA_Coupler"))
                {
                    var lookUpCoupler = string.Empty;
                    // Free-style tests report an empty coupler string instead of querying the
                    // coupler type.
                    if (StringUtil.Lookup("TestType", valueKeys).Contains("HITFreeStyle"))
                    {
                        lookUpCoupler = string.Empty;
                    }
                    else
                    {
                        lookUpCoupler = DataHandler.Instance.QueryCouplerType(ear).ToNiceString();    
                    }
                    
                    
                    return lookUpCoupler;
                }
                if (lookUp.Contains("DATA_HitStandard"))
                {
                    var value = DataHandler.Instance.QueryHitStandard(ear);
                    if (value == HitStandard.NONE)
                    {
                        // This is a TMTest, where no HIT Standard is associated with the curves. 
                        // Instead use the HIT Standard from the current Configuration. 
                        value = Converter.ToHitStandard(Config.Instance.StdTmMeasSettings.HitStandard);
                    }

                    return value.ToNiceString();
                }
                if (lookUp.Contains("DATA_InputOutput_Frequency"))
                {
                    // Only the first stored input/output measurement for this ear is used; with
                    // none stored, the configured standard frequency is converted to Hz instead.
                    var inputOutputs = DataHandler.Instance.QueryInputOutputMeasurements(
                        io => io.Side == ear).ToList();

                    return (inputOutputs.Count == 0
                        ? Converter.StandardIoFrequencyToHz(Config.Instance.StdTmMeasSettings.InputOutputParameters.Frequency)
                        : inputOutputs[0].SignalFreq).ToString();
                }
                if (lookUp.Contains("DATA_ActionDate"))
                {
                    // ToShortDateString formats with the current culture, so the text depends on
                    // the machine's regional settings.
                    return DataHandler.Instance.QueryHitDate(ear).ToShortDateString();
                }
            }
            if (lookUp.StartsWith("HIT_"))
            {
                // Handled before GetHitValue because "FreeStyleTableVM" is not a HitReportTypes
                // member, and Enum.Parse there would throw for it.
                if (lookUp.Contains("HIT_FreeStyleTableVM"))
                {
                    return GenerateFreeStyleTableVM(ear);
                }
                return GetHitValue(valueKeys, lookUp, ear);
            }
            return NoValue;
        }
        /// <summary>
        /// Builds the free-style result table for one ear and returns it as an XML string produced
        /// by CreateXML.
        /// </summary>
        private string GenerateFreeStyleTableVM(EarStates ear)
        {
            var freeStyleList = DataHandler.Instance.FreeStyleList(ear);
            
            // Discard dummy measurement
            if (freeStyleList.Count > 0)
            {
                // The list returned by FreeStyleList is shortened in place, dropping its last
                // element before the table is built.
                freeStyleList.RemoveAt(freeStyleList.Count - 1);
            }
       
            var fhrt = new FreeStyleHitResTableXMLModel();

            AddFreeStyleMeasurements(ref fhrt, freeStyleList);
            var xValue = CreateXML(fhrt);
            
            return xValue;
        }
        /// <summary>
        /// Index values follow enumeration order starting at 0, so the first setup gets Index 0,
        /// the second 1, and so on.
        /// </summary>
        public void AddFreeStyleMeasurements(ref FreeStyleHitResTableXMLModel xmlModel, IEnumerable<FreeStyleMeasStart> testSetups)
        {
            var indexCount = 0;
            foreach (FreeStyleMeasStart fmse in testSetups)
            {
                var fsme = new FreeStyleMeasurementXML();
                UpdateEntry(indexCount, fmse, ref fsme);

                xmlModel.FreeStyleMeasurementsXml.Add(fsme);
                indexCount++;
            }
        }
        static void UpdateEntry(int indexCount, FreeStyleMeasStart start, ref FreeStyleMeasurementXML entry)
        {
            var setting = start.Setup;
            entry.Index = indexCount;
            entry.UniqueId     = setting.GetUniqueId();
            entry.Description  = setting.ParameterObject().ToShortString();  
            entry.DescriptionLong = setting.ParameterObject().ToLongString(); 
            // The cast throws InvalidCastException if CurveBrush returns any brush other than a
            // SolidColorBrush.
            var color = ((System.Windows.Media.SolidColorBrush)setting.CurveBrush()).Color;


            // WPF Color.ToString gives "#AARRGGBB"; Substring(3) drops the "#" and the alpha pair,
            // so "#FF336699" becomes "#336699".
            var colorString = "#" + color.ToString().Substring(3);
            entry.CurveColor   = colorString;
      
            entry.CurveVisible = start.Setup.CurveVisible;


            entry.CurveHasData = start.HasData;


            entry.Comment = start.Setup.Comment;


            entry.DerivedValue = start.DerivedValue;
            entry.ShowAsGain = start.Setup.ViewAsGain;


            entry.CouplerType = start.Setup.CouplerType.ToString();
      
        }



        static string GetHitValue(string[,] valueKeys, string tokenString, EarStates ear)
        {
            // The token loses its "HIT_" prefix and each underscore becomes ", ", which Enum.Parse
            // reads as a flag list. For example "HIT_RtsFreqResp_SignalLevel" becomes
            // "RtsFreqResp, SignalLevel", which is 2 | 524288. An unknown name makes Enum.Parse
            // throw.
            var hrt = (HitReportTypes)Enum.Parse(typeof(HitReportTypes), hitTypeToken2FormatString(tokenString));
            // First find out wheter this is a frequency dependant measurement.
            if (hrt.HasFlag(HitReportTypes.FullOnGainFreqResp)
                || hrt.HasFlag(HitReportTypes.FullOnSPLFreqResp)
                || hrt.HasFlag(HitReportTypes.TelecoilFreqResp)
                || hrt.HasFlag(HitReportTypes.RtsFreqResp)
                || hrt.HasFlag(HitReportTypes.FrontBackRatioFreqResp))
            {
                // With no Frequency entry the same flags go to GetSingleValue, which is where
                // combinations such as RtsFreqResp with SignalLevel read stored or configured
                // signal levels.
                var freqToken = StringUtil.Lookup("Frequency", valueKeys);
                if (!string.IsNullOrEmpty(freqToken))
                {
                    return GetFrequencyMeasurement(hrt, Convert.ToInt32(freqToken), ear);
                }
                return GetSingleValue(hrt, ear);
            }
            if (hrt.HasFlag(HitReportTypes.TotalHarmonicDistortion))
            {
                // Convert.ToInt32 turns a null string into 0, which GetThdMeasurement answers with
                // NoValue. An empty or non-numeric string throws FormatException instead.
                var freqToken = Convert.ToInt32(StringUtil.Lookup("Frequency", valueKeys));

                return GetThdMeasurement(freqToken, ear);
            }
            if (hrt.HasFlag(HitReportTypes.LegendColor))
            {
                // The DataType token goes through the same "HIT_" parsing, so it must carry that
                // prefix or hitTypeToken2FormatString throws.
                var dataTypeToken = StringUtil.Lookup("DataType", valueKeys);
                var colourString = Converter.HitDataTypesToColour(
                    (HitDataTypes)Enum.Parse(typeof(HitDataTypes), hitTypeToken2FormatString(dataTypeToken))).ToString();
                // This strips the alpha pair as in UpdateEntry. The guard leaves strings that are
                // shorter or do not start with "#" unchanged.
                if (colourString.Length > 3 && colourString.StartsWith("#"))
                {
                    colourString = "#" + colourString.Substring(3);
                }
                return colourString;
            }
            // Read from configuration rather than from a measurement, so the ear is not used here.
            if (hrt.HasFlag(HitReportTypes.DirectionalityAdaptation))
            {
                var settings = Config.Instance.StdTmMeasSettings.FrontBackRatioParameters;
                return settings.DirectionalityAdaptation.ToString();
            }
            return GetSingleValue(hrt, ear);
        }

        /// <summary>
        /// Returns the output value at one exact frequency for the measurement type and ear, or
        /// NoValue when frequency is 0 or nothing matches.
        /// </summary>
        static string GetFrequencyMeasurement(HitReportTypes hrt, int frequency, EarStates ear)
        {
            // This can happen when dragging a frequeny dendent measurement to the H I T title, and no measurement is choosen in the MainWindow
            if (frequency == 0)
            {
                return NoValue;
            }
            // For combined flags this is the OR of the mapped data types, so only measurements
            // stored under exactly that combined type match.
            var hdt = HitReportTypes2HitDataTypes(hrt);
            var freqMeasurements =
                DataHandler.Instance.QueryFrequencyMeasurements(
                    freqMeas => freqMeas.HitDataType == hdt && freqMeas.Side == ear,
                    freqPoint => freqPoint.Freq == frequency).ToList();

            if (!freqMeasurements.Any())
            {
                return NoValue;
            }
            // The first matching measurement's first curve point is taken as the value at the
            // requested frequency.
            var value = freqMeasurements.ElementAt(0).Curve[0].Output;
            if (hrt.HasFlag(HitReportTypes.FullOnGainFreqResp) || hrt.HasFlag(HitReportTypes.RtsFreqResp))
                // Subtract input level, in these two cases.
            {
                // This gives the gain, not the level; for example output 110.4 with input 60 gives
                // 50.4.
                value = value - freqMeasurements.ElementAt(0).Curve[0].Input;
            }
            // Math.Round rounds halves to even, so 50.25 becomes 50.2, and ToString drops a
            // trailing zero, so 50.0 prints as "50".
            return Math.Round(value, 1).ToString();
        }

        /// <summary>
        /// Works like GetFrequencyMeasurement but reads the distortion percentage from the first
        /// matching harmonic distortion measurement for this ear.
        /// </summary>
        static string GetThdMeasurement(int frequency, EarStates ear)
        {
            // This can happen when dragging a frequeny dendent measurement to the H I T title, and no measurement is choosen in the MainWindow
            if (frequency == 0)
            {
                return NoValue;
            }


            var cond =  DataHandler.Instance.QueryHarmonicDistortionMeasurement(
                    distortionMeas => distortionMeas.Side == ear,
                    distortionPoint => distortionPoint.Freq == frequency).ToList();

            if (!cond.Any())
            {
                return NoValue;
            }
            var value = cond.ElementAt(0).Curve[0].DistortionPct;
            // HitTm returns -1, if no curve is found
            if (value < 0)
            {
                return NoValue;
            }
            // No format string is used, so a whole value prints without a decimal, unlike
            // GetSingleValue.
            return Math.Round(value, 1).ToString();
        }

        /// <summary>
        /// Looks up a stored single value by mapped data type and ear. When SignalLevel is set and
        /// nothing is stored, it falls back to the configured input level of the first flag found
        /// in the order below.
        /// </summary>
        static string GetSingleValue(HitReportTypes hrt, EarStates ear)
        {
            var hdt = HitReportTypes2HitDataTypes(hrt);
            var singleValueMeasurements = DataHandler.Instance.QuerySingleValues(svm => svm.HitDataType == hdt && svm.Side == ear).ToList();
            if ((hrt.HasFlag(HitReportTypes.SignalLevel)) && (!singleValueMeasurements.Any()))
            {
                // Checks run in a fixed order, so a token that names several of these flags gets
                // the level of the first one tested.
                if (hrt.HasFlag(HitReportTypes.FullOnSPLFreqResp))
                {
                    return Config.Instance.StdTmMeasSettings.OsplFreqRespParameters.SignalLevel.ToString();
                }
                if (hrt.HasFlag(HitReportTypes.FullOnGainFreqResp))
                {
                    return Config.Instance.StdTmMeasSettings.FogFreqRespParameters.SignalLevel.ToString();
                }
                if (hrt.HasFlag(HitReportTypes.RtsFreqResp))
                {
                    return Config.Instance.StdTmMeasSettings.RtsFreqRespParameters.SignalLevel.ToString();
                }
                if (hrt.HasFlag(HitReportTypes.TelecoilFreqResp))
                {
                    return Config.Instance.StdTmMeasSettings.TelecoilParameters.MagneticInputLevel.ToString();
                }
                if (hrt.HasFlag(HitReportTypes.TelecoilMasl))
                {
                    // With no stored value this flag combination reports the constant "1".
                    return "1";
                }

            }
            // Also reached when SignalLevel is set but none of the fallback flags above is
            // present.
            if (!singleValueMeasurements.Any())
            {
                return NoValue;
            }
            var value = Math.Round(singleValueMeasurements.ElementAt(0).Value,1);

            // The "0.0" format always shows one decimal, so 12 prints as "12.0", using the current
            // culture's decimal separator.
            return value.ToString("0.0");
        }

        /// <summary>
        /// A missing, empty or unknown EarStates entry makes Enum.Parse throw; the catch turns any
        /// of these into EarStates.None.
        /// </summary>
        static EarStates getEarStates(string[,] valueKeys)
        {
            var earValues = StringUtil.Lookup("EarStates", valueKeys);
            try
            {
                return (EarStates)Enum.Parse(typeof(EarStates), earValues);
            }
            catch (Exception)
            {
                return EarStates.None;
            }
        }

        /// <summary>
        /// For example "HIT_AttackTime_ReleaseTime" becomes "AttackTime, ReleaseTime". Because
        /// every underscore becomes a separator, member names themselves cannot contain
        /// underscores.
        /// </summary>
        static string hitTypeToken2FormatString(string hitTypeToken)
        {
            if (!hitTypeToken.StartsWith("HIT_"))
            {
                throw new ArgumentException("All HITtypeTokens must begin with the four characters HIT_");
            }
            return (hitTypeToken.Remove(0, 4)).Replace("_", ", ");
        }
        #region IKeyValueProvider Members

        public IEnumerable<IAction> Data { get; set; }

        /// <summary>
        /// Returns null rather than a key list, so any caller enumerating it has to check for null
        /// first.
        /// </summary>
        public IEnumerable<string> SupportedKeys
        {
            get { return null; }
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Splits the flags into single-bit values with EnumHelper, maps each one separately, and
        /// ORs the results. For example RtsFreqResp | SignalLevel maps to HitDataTypes.RtsFreqResp
        /// | HitDataTypes.SignalLevel.
        /// </summary>
        static HitDataTypes HitReportTypes2HitDataTypes(HitReportTypes hrt)
        {
            return EnumHelper.GetSimpleEnumsFrom<HitReportTypes>(hrt)
                .Select(HitReportTypes2HitDataTypes_Simple)
                .Aggregate(HitDataTypes.None, (current, hitDataType) => current | EnumHelper.GetValueFrom<HitDataTypes>(hitDataType));
        }

        static HitDataTypes HitReportTypes2HitDataTypes_Simple(HitReportTypes hrt)
        {
            // Guards the switch below, which only has cases for single members; None has no bits
            // set and passes.
            if (EnumHelper.GetNumberOf1s((long)hrt) > 1)
            {
                throw new ArgumentException("HitReportTypes2HitDataTypes_Simple says: This enum is not simple: " + hrt);
            }

            switch (hrt)
            {
                    // These three does not make sense, only treated as new the complex enum can be separated into simple enums. 
                    case HitReportTypes.None:
                    case HitReportTypes.LegendColor:
                    case HitReportTypes.DirectionalityAdaptation:
                        // Mapping to None means these flags add nothing to the OR in
                        // HitReportTypes2HitDataTypes.
                        return HitDataTypes.None;

                    // NOTE: SPL values should use the new HitDataTypes.Spl, but there is just to much work to do
                    // to change the handling of HIT measurements, so we stick with what we have. 
                    case HitReportTypes.FullOnSPLFreqResp:
                        return HitDataTypes.FullOnSplFreqResp;

                    case HitReportTypes.RtsFreqResp:
                        return HitDataTypes.RtsFreqResp;

                    case HitReportTypes.FullOnGainFreqResp:
                        return HitDataTypes.FullOnGainFreqResp;

                    case HitReportTypes.TelecoilFreqResp:
                        return HitDataTypes.TelecoilFreqResp;

                    case HitReportTypes.TotalHarmonicDistortion:
                        return HitDataTypes.TotalHarmonicDistortion;

                    case HitReportTypes.InputOutput:
                        return HitDataTypes.InputOutput;

                    case HitReportTypes.BatteryCurrent:
                        return HitDataTypes.BatteryCurrent;

                    case HitReportTypes.EquivInputNoise:
                        return HitDataTypes.EquivInputNoise;

                    case HitReportTypes.AttackTime:
                        return HitDataTypes.AttackTime;

                    case HitReportTypes.ReleaseTime:
                        return HitDataTypes.ReleaseTime;

                    case HitReportTypes.AttackReleaseFrequency:
                        return HitDataTypes.AttackReleaseFrequency;

                    case HitReportTypes.SpaAverage:
                        return HitDataTypes.SpaAverage;

                    case HitReportTypes.MaxCurveValue:
                        return HitDataTypes.MaxCurveValue;

                    case HitReportTypes.MinFrequency:
                        return HitDataTypes.MinFrequency;

                    case HitReportTypes.MaxFrequency:
                        return HitDataTypes.MaxFrequency;

                    case HitReportTypes.KneePoint:
                        return HitDataTypes.KneePoint;

                    case HitReportTypes.FrontFreqResp:
                        return HitDataTypes.FrontFreqResp;

                    case HitReportTypes.BackFreqResp:
                        return HitDataTypes.BackFreqResp;

                    case HitReportTypes.FrontBackRatioFreqResp:
                        return HitDataTypes.FrontBackRatioFreqResp;

                    case HitReportTypes.SignalLevel:
                        return HitDataTypes.SignalLevel;

                    case HitReportTypes.SpaOfOspl90ForRts:
                        return HitDataTypes.SpaOfOspl90ForRts;

                    case HitReportTypes.SpaAverageGain:
                        return HitDataTypes.SpaAverageGain;

                    case HitReportTypes.MaxCurveValueGain:
                        return HitDataTypes.MaxCurveValueGain;

                    case HitReportTypes.TelecoilEtls:
                        return HitDataTypes.TelecoilEtls;

                    case HitReportTypes.TelecoilMasl:
                        return HitDataTypes.TelecoilMasl;

                    case HitReportTypes.TotalAverage:
                        return HitDataTypes.TotalAverage;

                    default:
                        // Reached only for a value with a bit set outside the declared members,
                        // such as 1 << 28.
                        throw new ArgumentOutOfRangeException("HitReportTypes2HitDataTypes says: Unknown HitReportType = " + hrt);
                }
        }

        /// <summary>
        /// Serializes with indentation and no XML declaration, and maps the default prefix to one
        /// fixed namespace, so the result starts directly with the root element.
        /// </summary>
        string CreateXML(object o)
        {
            string val;
            var serializer = new System.Xml.Serialization.XmlSerializer(o.GetType());
            var settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            var xmlns = new System.Xml.Serialization.XmlSerializerNamespaces();
            xmlns.Add("", "http://schemas.vendor.example/lib/");
            var sww = new System.IO.StringWriter();
         
            // Disposing the writer flushes it, so the StringWriter holds the full text before
            // ToString reads it.
            using (var writer = System.Xml.XmlWriter.Create(sww, settings))
            {
                serializer.Serialize(writer, o, xmlns);
            }
            val = sww.ToString();
            sww.Close();
            return val;
        }
        # endregion



    }


}
