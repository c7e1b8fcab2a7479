/*
 * Turns one lip-reading test record into display-ready values for a result table row. All values
 * are computed once in the constructor and exposed through read-only properties. The constructor
 * copies levels and flags and formats the date. It then derives the target ear, average score,
 * SNR, list label and info text through the private helpers. Every shown word comes from the
 * nested Lang class, which reads the assembly's resources and throws when a key is absent, so a
 * missing resource makes construction fail.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.LipReadResultTable
{
	[GenerateLangText("AC", "AC")]
    [GenerateLangText("NoVideo", "No Video")]
	[GenerateLangText("Video", "Video")]
	[GenerateLangText("Mute", "Mute")]
	[GenerateLangText("SF", "SF")]
	[GenerateLangText("Left", "Left")]
	[GenerateLangText("Right", "Right")]
	[GenerateLangText("Both", "Both")]
    [GenerateLangText("Divider", " - ")]
	[GenerateLangText("Unspecified", "Unspecified")]
    public class LipReadData
    {
        public LipReadData(LipReadTest test)
        {
            // Keeps only the date part and formats it with the current culture's short date
            // pattern ("d"), so the text differs between locales.
            Date = test.LipReadDateTime.Date.ToString("d");
            TargetEar = GetTargetEar(test.TargetEar);
            // Runs before the null check below because GetAvarageScore handles a null sentence
            // list itself and returns 0.
            AvarageScore = GetAvarageScore(test.SentencesList);
            Intensity = test.Intensity.Level;
            MaskedIntensity = test.MaskingIntensity.Level;
            IsMasked = test.Masked;

            // Without a sentence list, SNR and List keep their default null.
            if (test.SentencesList != null)
            {
                var firstSentence = test.SentencesList.RawSentenceList.FirstOrDefault();
                // SNR stays null when there are no sentences or when the first sentence's Snr is
                // exactly -32767; any other value is shown.
                if (firstSentence != null && firstSentence.Snr != -32767d)
                {
                    // Divides by ten and formats with the invariant culture so the decimal mark is
                    // always a dot; e.g. Snr 25 becomes "2.5" and Snr -40 becomes "-4".
                    SNR = (firstSentence.Snr.Equals(0d) ? 0 : firstSentence.Snr / 10).ToString(CultureInfo.InvariantCulture);
                }

                // The shown list number is one less than ListId; e.g. ListId 3 with material name
                // M gives "M 2".
                var sentenceListId = test.SentencesList.ListId - 1;
                List = (test.MaterialName + " " + sentenceListId);
            }

            Comment = test.Comment;
            Info = GetInfo(test);
        }

        /// <summary>
        /// Builds text of the form audio part, divider, video part; e.g. "AC - Video" for an air
        /// transducer in picture-in-picture mode when the divider resource is " - ".
        /// </summary>
        private string GetInfo(LipReadTest test)
        {
            var type = string.Empty;
            // All three on-screen modes map to the same Video text and None maps to NoVideo; any
            // other value leaves this part empty.
            switch (test.DisplayMode)
            {
                case IxbeVel.Audiometry.LipReadModel.Interface.Enums.LipReadDisplayMode.FullScreen:
                case IxbeVel.Audiometry.LipReadModel.Interface.Enums.LipReadDisplayMode.PictureInPicture:
                case IxbeVel.Audiometry.LipReadModel.Interface.Enums.LipReadDisplayMode.SideBySide:
                    type = Lang.Video();
                    break;
                case IxbeVel.Audiometry.LipReadModel.Interface.Enums.LipReadDisplayMode.None:
                    type = Lang.NoVideo();
                    break;
            }

            var firstPart = string.Empty;
			// A muted stimulus replaces the transducer text, so the transducer is only read when
			// the stimulus is on.
			if (!test.IsStimulusOn)
			    firstPart = Lang.Mute();
			else
                firstPart = GetAudioType(test, firstPart);

			return firstPart + Lang.Divider() + type;
        }

        /// <summary>
        /// For transducer types other than Air and Sound, the incoming firstPart is returned
        /// unchanged, which here is the empty string.
        /// </summary>
        private static string GetAudioType(LipReadTest test, string firstPart)
        {
            switch (test.Transducer.Type)
            {
                case Transducer.TransducerType.Air:
                    firstPart = Lang.AC();
                    break;
                case Transducer.TransducerType.Sound:
                    firstPart = Lang.SF();
                    break;
            }
            return firstPart;
        }

        /// <summary>
        /// Pools words over all defined sentences rather than averaging per-sentence percentages,
        /// then rounds to a whole percent; e.g. 7 of 10 and 3 of 5 scored words give 10/15 = 66.7,
        /// shown as 67.
        /// </summary>
        private double GetAvarageScore(PotentialSentenceList sentenceList)
        {
            if (sentenceList == null)
                return 0;

            // Sentences whose IsDefined is false add nothing to either count.
            var defined = sentenceList.RawSentenceList.Where(s => s.IsDefined);
            var scoreable = 0;
            var scored = 0;

            foreach (var sentence in defined)
            {
                scoreable += sentence.ScoreableWords.Count();
                scored += sentence.ScoredWords.Count();
            }

            // If no defined sentence has scoreable words this is a floating-point 0/0 and the
            // result is NaN. Math.Round rounds halves to even by default, so 62.5 becomes 62.
            return Math.Round(((double)scored / (double)scoreable) * 100);
        }

        /// <summary>
        /// Any Ears value other than Left, Right and Binaural gives the Unspecified text.
        /// </summary>
        private string GetTargetEar(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left: return Lang.Left();
                case Ears.Right: return Lang.Right();
                case Ears.Binaural: return Lang.Both();
                default: return Lang.Unspecified();
            }
        }

        public string Date { get; private set; }
        public string TargetEar { get; private set; }
        public double AvarageScore { get; private set; }
        public double Intensity { get; private set; }
        public double MaskedIntensity { get; private set; }
        public bool IsMasked { get; private set; }
        public string SNR { get; private set; }
        public string List { get; private set; }
        public string Info { get; private set; }
        public string Comment { get; private set; }

		/// <summary>
		/// Each accessor reads its key, named as in the class attributes, from resources under this
		/// class's full name. The lookup uses the current UI culture on every call and throws
		/// InvalidOperationException instead of returning null.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private static class Lang
		{
		    private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.LipReadResultTable.LipReadData", typeof(LipReadData).Assembly);
			
			public static string AC()
			{
				string resource = _rm.GetString(@"AC");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: AC");
				else
					return resource;
			}


			public static string NoVideo()
			{
				string resource = _rm.GetString(@"NoVideo");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: NoVideo");
				else
					return resource;
			}


			public static string Video()
			{
				string resource = _rm.GetString(@"Video");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Video");
				else
					return resource;
			}


			public static string Mute()
			{
				string resource = _rm.GetString(@"Mute");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Mute");
				else
					return resource;
			}


			public static string SF()
			{
				string resource = _rm.GetString(@"SF");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: SF");
				else
					return resource;
			}


			public static string Left()
			{
				string resource = _rm.GetString(@"Left");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Left");
				else
					return resource;
			}


			public static string Right()
			{
				string resource = _rm.GetString(@"Right");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Right");
				else
					return resource;
			}


			public static string Both()
			{
				string resource = _rm.GetString(@"Both");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Both");
				else
					return resource;
			}


			public static string Divider()
			{
				string resource = _rm.GetString(@"Divider");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Divider");
				else
					return resource;
			}


			public static string Unspecified()
			{
				string resource = _rm.GetString(@"Unspecified");
				if (resource == null)
					throw new System.InvalidOperationException("Could not find string resource with key: Unspecified");
				else
					return resource;
			}


		}
    }
}
