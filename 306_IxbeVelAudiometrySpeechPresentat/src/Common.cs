using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation
{
    [GenerateLangText("TestInfoInNoise", "In Noise")]
    public static class Common
    {
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager(typeof(Common).Namespace +  ".Common", typeof(Common).Assembly);

            public static string TestInfoInNoise()
            {
                var result = _rm.GetString("TestInfoInNoise");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: TestInfoInNoise");
                }
                return result;
            }
        }

        private static readonly EnumResourceProvider<StimulusSource> _stimulusSourceResources = new EnumResourceProvider<StimulusSource>(typeof(StringResource));
        private static readonly EnumResourceProvider<SpeechTestType> _speechTestTypeResources = new EnumResourceProvider<SpeechTestType>(typeof(StringResource));
        private static readonly EnumResourceProvider<Audiometry.Interface.Transducer.TransducerType> _transducerResources = new EnumResourceProvider<Audiometry.Interface.Transducer.TransducerType>(typeof(StringResource));
        private static readonly EnumResourceProvider<Ears> _earTypeResources = new EnumResourceProvider<Ears>(typeof(StringResource));

        public static string GetEarString(Ears ear)
        {
            return _earTypeResources.GetString(ear);
        }

        public static string GetSpeechTestTypeString(SpeechTestType testType)
        {
            return _speechTestTypeResources.GetString(testType);
        }

        public static SpeechTestType GetSpeechTestType(IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType testType)
        {
            switch (testType)
            {
                case IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType.MCL:
                    return SpeechTestType.MCL;
                case IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType.SDT:
                    return IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType.SDT;
                case IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType.SRT:
                    return IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType.SRT;
                case IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType.UCL:
                    return IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType.UCL;
                case IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType.WRS:
                default:
                    return IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType.WRS;
            }
        }

        public static string GetTransducerString(Audiometry.Interface.Transducer.TransducerType transducer)
        {
            return _transducerResources.GetString(transducer);
        }

        public static string GetTestInfoForSpeechTableNew(SpeechTest test)
        {
            if (!string.IsNullOrEmpty(test.Conditions.Description))
            {
                return test.Conditions.Description;
            }
            if (!string.IsNullOrEmpty(test.Conditions.WordListName)
                && test.Conditions.StimulusSource == StimulusSource.File)
            {
                return AddSpeechMethodToInfo(test, test.Conditions.WordListName);
            }
            var result = GetStimulusSourceString(test.Conditions.StimulusSource);
            if (!double.IsNaN(test.Conditions.SignalNoiseRatio))
            {
                result = string.Format("{0}, {1}", result, Lang.TestInfoInNoise());
            }
            return AddSpeechMethodToInfo(test, result);
        }

        private static string AddSpeechMethodToInfo(SpeechTest test, string info)
        {
            var result = info;
            var firstPoint = test.Points.FirstOrDefault();
            if (firstPoint != null)
            {
                if (firstPoint.Method == SpeechPointMethod.Spin)
                {
                    result = string.Format("{0} - {1}", StringResource.EnumSpeechPointMethodSpin, result);
                }
                else if (firstPoint.Method == SpeechPointMethod.Spiq)
                {
                    result = string.Format("{0} - {1}", StringResource.EnumSpeechPointMethodSpiq, result);
                }
            }
            return result;
        }

        public static string GetTestInfo(SpeechTest test)
        {
            if (!string.IsNullOrEmpty(test.Conditions.Description))
            {
                return test.Conditions.Description;
            }
            var result = GetStimulusSourceString(test.Conditions.StimulusSource);

            if (!double.IsNaN(test.Conditions.SignalNoiseRatio))
            {
                result = string.Format("{0}, {1}", result, Lang.TestInfoInNoise());
            }

            return result;
        }

        public static string GetStimulusSourceString(StimulusSource stimulusSource)
        {
            return _stimulusSourceResources.GetString(stimulusSource);
        }

        public static string GetStimulusSourceString(SpeechTestStimulusSource legendStimulusSource)
        {
            StimulusSource stimulusSource;
            switch (legendStimulusSource)
            {
                case SpeechTestStimulusSource.LineIn:
                    stimulusSource = StimulusSource.LineIn;
                    break;
                case SpeechTestStimulusSource.CD:
                    stimulusSource = StimulusSource.CD;
                    break;
                case SpeechTestStimulusSource.File:
                    stimulusSource = StimulusSource.File;
                    break;
                case SpeechTestStimulusSource.Live:
                    stimulusSource = StimulusSource.Live;
                    break;
                case SpeechTestStimulusSource.Unknown:
                default:
                    stimulusSource = StimulusSource.Unknown;
                    break;
            }
            return _stimulusSourceResources.GetString(stimulusSource);
        }
    }

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.Runtime.CompilerServices.CompilerGenerated()]
    internal class StringResource
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string EnumEarsBinaural
        {
            get
            {
                return ResourceManager.GetString("EnumEarsBinaural", resourceCulture);
            }
        }

        internal static string EnumEarsLeft
        {
            get
            {
                return ResourceManager.GetString("EnumEarsLeft", resourceCulture);
            }
        }

        internal static string EnumEarsLeftRight
        {
            get
            {
                return ResourceManager.GetString("EnumEarsLeftRight", resourceCulture);
            }
        }

        internal static string EnumEarsRight
        {
            get
            {
                return ResourceManager.GetString("EnumEarsRight", resourceCulture);
            }
        }

        internal static string EnumEarsUnspecified
        {
            get
            {
                return ResourceManager.GetString("EnumEarsUnspecified", resourceCulture);
            }
        }

        internal static string EnumSpeechPointMethodSpin
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechPointMethodSpin", resourceCulture);
            }
        }

        internal static string EnumSpeechPointMethodSpiq
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechPointMethodSpiq", resourceCulture);
            }
        }
        
        internal static string EnumSpeechTestTypeMostComfortableLevel
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechTestTypeMostComfortableLevel", resourceCulture);
            }
        }

        internal static string EnumSpeechTestTypeSpeechDetectionThreshold
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechTestTypeSpeechDetectionThreshold", resourceCulture);
            }
        }

        internal static string EnumSpeechTestTypeSpeechRecognisionThreshold
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechTestTypeSpeechRecognisionThreshold", resourceCulture);
            }
        }

        internal static string EnumSpeechTestTypeUncomfortableLevel
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechTestTypeUncomfortableLevel", resourceCulture);
            }
        }

        internal static string EnumSpeechTestTypeWordRecognitionScore
        {
            get
            {
                return ResourceManager.GetString("EnumSpeechTestTypeWordRecognitionScore", resourceCulture);
            }
        }

        internal static string EnumStimulusSourceCd
        {
            get
            {
                return ResourceManager.GetString("EnumStimulusSourceCd", resourceCulture);
            }
        }

        internal static string EnumStimulusSourceFile
        {
            get
            {
                return ResourceManager.GetString("EnumStimulusSourceFile", resourceCulture);
            }
        }

        internal static string EnumStimulusSourceLineIn
        {
            get
            {
                return ResourceManager.GetString("EnumStimulusSourceLineIn", resourceCulture);
            }
        }

        internal static string EnumStimulusSourceLive
        {
            get
            {
                return ResourceManager.GetString("EnumStimulusSourceLive", resourceCulture);
            }
        }

        internal static string EnumStimulusSourceUnknown
        {
            get
            {
                return ResourceManager.GetString("EnumStimulusSourceUnknown", resourceCulture);
            }
        }

        internal static string EnumTableHeadersCorrectScore
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersCorrectScore", resourceCulture);
            }
        }

        internal static string EnumTableHeadersCurve
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersCurve", resourceCulture);
            }
        }

        internal static string EnumTableHeadersDB
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersDB", resourceCulture);
            }
        }

        internal static string EnumTableHeadersEar
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersEar", resourceCulture);
            }
        }

        internal static string EnumTableHeadersHearingAid
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersHearingAid", resourceCulture);
            }
        }

        internal static string EnumTableHeadersIndex
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersIndex", resourceCulture);
            }
        }

        internal static string EnumTableHeadersMasked
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersMasked", resourceCulture);
            }
        }

        internal static string EnumTableHeadersScore
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersScore", resourceCulture);
            }
        }

        internal static string EnumTableHeadersSNR
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersSNR", resourceCulture);
            }
        }

        internal static string EnumTableHeadersStimulus
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersStimulus", resourceCulture);
            }
        }

        internal static string EnumTableHeadersTestType
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersTestType", resourceCulture);
            }
        }

        internal static string EnumTableHeadersTransducer
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersTransducer", resourceCulture);
            }
        }

        internal static string EnumTableHeadersUnMasked
        {
            get
            {
                return ResourceManager.GetString("EnumTableHeadersUnMasked", resourceCulture);
            }
        }

        internal static string EnumTransducerTypeAir
        {
            get
            {
                return ResourceManager.GetString("EnumTransducerTypeAir", resourceCulture);
            }
        }

        internal static string EnumTransducerTypeBone
        {
            get
            {
                return ResourceManager.GetString("EnumTransducerTypeBone", resourceCulture);
            }
        }

        internal static string EnumTransducerTypeSoundField
        {
            get
            {
                return ResourceManager.GetString("EnumTransducerTypeSoundField", resourceCulture);
            }
        }
    }
}
