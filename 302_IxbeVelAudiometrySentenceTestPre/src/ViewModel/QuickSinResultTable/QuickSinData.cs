/*
 * Turns one QuickSIN test into a row of values for a result table. Most values are copied from the
 * test in the constructor, while the target ear and a category label are turned into resource text
 * there. The category joins a transducer label with an SNR-loss band chosen from the copied
 * SnrLoss. It is computed only once, so later changes to the settable SnrLoss do not update it.
 * All texts come from the nested Lang class, which throws when a resource key is missing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable
{
    [GenerateLangText("NormalSNRLoss", "Normal SNR Loss")]
    [GenerateLangText("MildSNRLoss", "Mild SNR Loss")]
    [GenerateLangText("ModerateSNRLoss ", "Moderate SNR Loss")]
    [GenerateLangText("SevereSNRLoss ", "Severe SNR Loss")]
    [GenerateLangText("AirTransducer", "AC")]
    [GenerateLangText("SoundFieldTransducer", "SF")]
    [GenerateLangText("EarUnspecified", "Unspecified")]
    [GenerateLangText("EarRight", "Right")]
    [GenerateLangText("EarLeft", "Left")]
    [GenerateLangText("EarBinaural", "Both")]
    public class QuickSinData
    {
        /// <summary>
        /// Assignment order matters: Category is built from the Transducer and SnrLoss properties,
        /// so both must be set before it.
        /// </summary>
        public QuickSinData(QuickSinTest quickSinTest)
        {
            TestNumber = quickSinTest.TestNumber;
            TargetEar = GetTargetEar(quickSinTest.TargetEar);
            Transducer = quickSinTest.Transducer;
            SnrLoss = quickSinTest.SnrLoss;
            Intensity = quickSinTest.Intensity;
            MaskingIntensity = quickSinTest.MaskingIntensity;
            UsingSeparatedLists = quickSinTest.UsingSeparatedLists;
            Comment = quickSinTest.Comment;
            SentenceList = quickSinTest.SentenceList;
            // Uses a literal " - " separator, not a resource. When the transducer is neither Air
            // nor Sound, the label begins with that separator followed by the band text.
            Category = GetTransducerType() + " - " + GetCategory();
            TestType = quickSinTest.TestType;
        }

        public int TestNumber { get; private set; }

        public string TargetEar { get; private set; }

        public QuickSinTestType TestType { get; private set; }

        public Transducer Transducer { get; private set; }

        /// <summary>
        /// Unlike the other properties this has a public setter, but Category keeps the band chosen
        /// in the constructor.
        /// </summary>
        public double SnrLoss { get; set; }

        public Intensity Intensity { get; private set; }

        public Intensity MaskingIntensity { get; private set; }

        public bool UsingSeparatedLists { get; private set; }

        public string Comment { get; private set; }

        public SentenceListCollection SentenceList { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// Bands are checked top down with inclusive upper limits: up to 3 is normal, above 3 up to
        /// 7 mild, above 7 up to 15 moderate, above 15 severe. E.g. 7 gives mild and 7.5 gives
        /// moderate; negative values fall in the normal band.
        /// </summary>
        private string GetCategory()
        {
			if (SnrLoss <= 3) return Lang.NormalSNRLoss();
			else if (SnrLoss <= 7) return Lang.MildSNRLoss();
			else if (SnrLoss <= 15) return Lang.ModerateSNRLoss();
			else return Lang.SevereSNRLoss();
        }

        /// <summary>
        /// Returns an empty string for transducer types other than Air and Sound instead of
        /// throwing.
        /// </summary>
        private string GetTransducerType()
        {
            switch (Transducer.Type)
            {
                case Transducer.TransducerType.Air: 
					return Lang.AirTransducer();
                case Transducer.TransducerType.Sound: 
					return Lang.SoundFieldTransducer();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Any Ears value other than Left, Right and Binaural yields the unspecified text.
        /// </summary>
        private string GetTargetEar(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left: return Lang.EarLeft();
                case Ears.Right: return Lang.EarRight();
                case Ears.Binaural: return Lang.EarBinaural();
                default: return Lang.EarUnspecified();
            }
        }

		/// <summary>
		/// Reads each label from the resources under this class's full name on every call. Keys
		/// must match the attribute names exactly or the accessor throws.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private static class Lang
		{
		    private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable.QuickSinData", typeof(QuickSinData).Assembly);
			
			public static string NormalSNRLoss()
			{
				string resource = _rm.GetString(@"NormalSNRLoss");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: NormalSNRLoss");
				else
					return resource;
			}


			public static string MildSNRLoss()
			{
				string resource = _rm.GetString(@"MildSNRLoss");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: MildSNRLoss");
				else
					return resource;
			}


			public static string ModerateSNRLoss()
			{
				// The key includes a trailing space, as in the class attribute; the two must stay
				// identical or the lookup returns null and this throws.
				string resource = _rm.GetString(@"ModerateSNRLoss ");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: ModerateSNRLoss ");
				else
					return resource;
			}


			public static string SevereSNRLoss()
			{
				// This key also ends with a space, matching its attribute on the class.
				string resource = _rm.GetString(@"SevereSNRLoss ");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: SevereSNRLoss ");
				else
					return resource;
			}


			public static string AirTransducer()
			{
				string resource = _rm.GetString(@"AirTransducer");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: AirTransducer");
				else
					return resource;
			}


			public static string SoundFieldTransducer()
			{
				string resource = _rm.GetString(@"SoundFieldTransducer");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: SoundFieldTransducer");
				else
					return resource;
			}


			public static string EarUnspecified()
			{
				string resource = _rm.GetString(@"EarUnspecified");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: EarUnspecified");
				else
					return resource;
			}


			public static string EarRight()
			{
				string resource = _rm.GetString(@"EarRight");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: EarRight");
				else
					return resource;
			}


			public static string EarLeft()
			{
				string resource = _rm.GetString(@"EarLeft");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: EarLeft");
				else
					return resource;
			}


			public static string EarBinaural()
			{
				string resource = _rm.GetString(@"EarBinaural");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: EarBinaural");
				else
					return resource;
			}


		}
    }
}
