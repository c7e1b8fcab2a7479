/*
 * Feeds a speech audiometer panel with the speech score, the word-count label, the percentage of
 * correctly scored lines, VU meter levels, patient responder states and the text shown outside
 * speech mode. SpeechScore branches on the score presentation. For Percent it inverts the stored
 * score, which is held in hundredths of a percent, and derives a scored-word count from it.
 * Otherwise it shows the stored word count and score as they are. Both branches end in
 * UpdateTheSpeechWordsScore, fed with the correct and scored line totals read from the speech
 * view.
 */
using System;
using SP = BriteMex.Plugin;
using SPA = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    internal class AudiometerPanelSpeechProcess : AudiometerPanelProcessBase
    {
        private readonly IAudiometerPanelSpeech audiometerPanel;

        public AudiometerPanelSpeechProcess(IAudiometerPanelSpeech audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, License.iFeatureLicenseControl licCntrl) :
            base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            this.audiometerPanel = audiometerPanel;
        }

        public void SpeechScore(SPA.IMeasurementSettings measurementSettings, SPA.ScorePresentation scorePresentation, SPA.Data.Configuration.ISpeechMeasurementSettings speechMeasurementSettings, bool deviceCanBeControlled, WpfSpeechView viewSpeech = null)
        {
            var scoreCountermode = speechMeasurementSettings.ScoreCounterMode;
            if (scorePresentation == ScorePresentation.Percent)
            {
                //Score is hold as a percent score e.g 8750 = 87.50 %.
                short scorePercentage;
                // -32767 marks a missing score and shows as 0. Otherwise the value is inverted, so
                // a stored 1250 becomes 8750, shown as 87.50.
                if (measurementSettings.SpeechPoint.Score == -32767)
                    scorePercentage = 0;
                else
                    scorePercentage = (short)(10000 - measurementSettings.SpeechPoint.Score);

                short aux;
                // A missing score counts as 10000. This makes the factor (100 - 10000/100) zero,
                // and so gives zero scored words.
                var scoreForCount = measurementSettings.SpeechPoint.Score == -32767 ? 10000 : measurementSettings.SpeechPoint.Score;
                var isInCustomMaterialTest = SPA.Logic.SpeechTestHandler.Instance.CurrentMaterial != null;
                // Custom counting or a loaded custom material bases the count on the words
                // presented so far; otherwise the count uses the list's total word count.
                if (measurementSettings.WordCounterMode == WordCounterMode.Custom || isInCustomMaterialTest)
                {
                    //Calculate score to be displayed in the presentation (scored words).
                    aux = (short)((measurementSettings.CurrentWordCount * (100 - scoreForCount / 100) + 50) / 100);
                }
                else
                {
                    //Calculate score to be displayed in the presentation (scored words).
                    aux = (short)((measurementSettings.TotalWordCount * (100 - scoreForCount / 100) + 50) / 100);
                }

                var label = SpeechHelpers.SpeechCountToString(aux, measurementSettings.CurrentWordCount, measurementSettings.TotalWordCount, measurementSettings.WordCounterMode, scoreCountermode, isInCustomMaterialTest, SPA.Logic.SpeechTestHandler.Instance.AreItemsIdentified, deviceCanBeControlled);
                audiometerPanel.SpeechCount(label);
                audiometerPanel.SpeechScore(SpeechHelpers.SpeechScoreToString(scorePercentage) + "%");

                // viewSpeech must be passed here despite its null default. Item1 is the number of
                // correct lines and Item2 the number of scored lines.
                double nOfCorrectWords = viewSpeech.GetCorrectedScoredLines().Item1;
                double nOfScoredWords = viewSpeech.GetCorrectedScoredLines().Item2;

                UpdateTheSpeechWordsScore(nOfCorrectWords, nOfScoredWords);
            }
            else
            {
                var isInCustomMaterialTest = SPA.Logic.SpeechTestHandler.Instance.CurrentMaterial != null;
                // In this branch the stored word count and score are shown unchanged.
                var label = SpeechHelpers.SpeechCountToString(measurementSettings.SpeechPoint.Words, measurementSettings.CurrentWordCount, measurementSettings.TotalWordCount, measurementSettings.WordCounterMode, scoreCountermode, isInCustomMaterialTest, SPA.Logic.SpeechTestHandler.Instance.AreItemsIdentified, deviceCanBeControlled);
                audiometerPanel.SpeechCount(label);
                audiometerPanel.SpeechScore(SpeechHelpers.SpeechScoreToString(measurementSettings.SpeechPoint.Score) + "%");

                double nOfCorrectWords = viewSpeech.GetCorrectedScoredLines().Item1;
                double nOfScoredWords = viewSpeech.GetCorrectedScoredLines().Item2;

                UpdateTheSpeechWordsScore(nOfCorrectWords, nOfScoredWords);
            }

            // Visibility follows the CalculateWordsScore setting, whatever text was set above.
            audiometerPanel.VisibleSpeechWordsScore(speechMeasurementSettings.CalculateWordsScore);
        }

        public void UpdateTheSpeechWordsScore(double nOfCorrectLines, double nOfScoredLines)
        {
            // Both counts must be positive, which also keeps the division away from zero. For
            // example, 7 correct of 9 scored gives 77.78, shown as (78%).
            if (nOfCorrectLines > 0 && nOfScoredLines > 0)
            {
                audiometerPanel.SpeechWordsScore("(" + Convert.ToInt32(Math.Round(nOfCorrectLines / nOfScoredLines * 100.0)) + "%)");
            }
            else
            {
                audiometerPanel.SpeechWordsScore(String.Empty);
            }
        }

        public void VuMeter(float dbCh1, float dbCh2)
        {
            // As in the other speech panels, the service configuration decides whether the two
            // levels are swapped.
            if (SPA.Logic.AudService.Instance.Configuration.PlaceStimulusToLeft)
            {
                audiometerPanel.VuMeter(dbCh1, dbCh2);
            }
            else
            {
                audiometerPanel.VuMeter(dbCh2, dbCh1);
            }
        }


        public void PatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            audiometerPanel.PatientResponse(leftResponderOn, rightResponderOn);
        }

        public override void CurrentSettings(SPA.IMeasurementSettings measurementSettings, Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            base.CurrentSettings(measurementSettings, config);

            // -32767 marks an unset second intensity. Because this runs after the base update, any
            // right label the base may have set ends up cleared.
            if (measurementSettings.SpeechPoint.Intensity2 == -32767)
            {
                audiometerPanel.SetLabelText(BriteMex.LowLevelUtility.RightLeft.Right, string.Empty);
            }
        }

        protected override SpecialText GetSpecialText(SPA.AudiometerTestMode testMode, SPA.IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;
            if (testMode != SPA.AudiometerTestMode.Speech)
            {
                specialText = string.Format(StringResource.TheAudiometerIsInOtherMode, TestString(testMode));
            }

            ReasonForSpecialText res = String.IsNullOrEmpty(specialText) ? ReasonForSpecialText.None : ReasonForSpecialText.OtherTestMode;

            return new SpecialText(specialText, res);
        }
    }
}
