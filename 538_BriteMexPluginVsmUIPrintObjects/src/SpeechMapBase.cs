/*
 * Renders a speech-mapping audiogram for one ear as a printable Windows Forms control. Each paint
 * builds a fresh AudiogramGraph, configures it, adds curves decoded from the actions in Data, then
 * lets the graph draw itself onto the paint target and disposes it. Measurement results supply the
 * patient's audiogram curves, predicted UCL and a patient-adjusted speech banana. FFT
 * speech-mapping recordings supply recorded curves for the matching ear only. Tone curves are
 * converted to the graph's HL or SPL scale before drawing, and the normal audiogram is added after
 * the data. The IViewOptionEx setter must run before the first paint, because it supplies the view
 * whose FFT resolution the paint reads.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Data.StateStore;
using AudiogramData = BriteMex.Plugin.Vsm.Data.StateStore.AudiogramData;

namespace BriteMex.Plugin.Vsm.UI.PrintObjects
{
    /// <summary>
    /// The description provider lets the Forms designer handle this abstract control through the
    /// concrete Control type.
    /// </summary>
    [TypeDescriptionProviderAttribute(typeof(AbstractControlDescriptionProvider<SpeechMapBase, System.Windows.Forms.Control>))]
    public abstract class SpeechMapBase : System.Windows.Forms.Control, IGraph, IGraphBase, IViewOptions, IPrintable, IViewOptionEx
    {
        /// <summary>
        /// Decides which ear's curves are drawn and which FFT recording type, left or right, is
        /// accepted during painting.
        /// </summary>
        private EarStates selectedEar;
        /// <summary>
        /// Target scale for every tone-curve conversion and for the Y axis label; HL unless the
        /// two-argument constructor supplies another value.
        /// </summary>
        private GraphType graphType;

        /// <summary>
        /// Built from the instrument simulator setup at construction; the normal audiogram read
        /// through iAudiogramData comes from this same object.
        /// </summary>
        private AudiogramData audiogramData;
        private IAudiogramData iAudiogramData;
        private Configuration configuration;
        private bool isLicensed = true;
        /// <summary>
        /// Overwritten by every decoded measurement result during painting, so after a paint it
        /// holds the last one found in Data.
        /// </summary>
        private IAudiogramCurveSetPair ourAudData;
		/// <summary>
		/// Like ourAudData, this is reassigned on each matching FFT recording, so it only reflects
		/// the most recent paint.
		/// </summary>
		private RecordedFftHelper speechMappingData = null;
        private bool licenseExpired = false;

		/// <summary>
		/// Defaults the graph to HL, so tone curves are converted to HL and the axis reads dB HL.
		/// </summary>
		public SpeechMapBase(EarStates selectedEar)
			: this(selectedEar, GraphType.HL)
		{
        }

        /// <summary>
        /// Each instance creates its own Configuration, and the audiogram data is derived from that
        /// configuration's simulator setup, so the two must be created in this order.
        /// </summary>
        public SpeechMapBase(EarStates selectedEar, GraphType graphType)
        {
            this.selectedEar = selectedEar;
            this.graphType = graphType;

            this.configuration = new Configuration();
            this.audiogramData = new AudiogramData(this.configuration.ReadOnlyConfiguration.InstrumentSimulatorSetup);
            this.iAudiogramData = this.audiogramData; ;
        }

        #region IPrintable Members

		/// <summary>
		/// Printing code receives the control itself; its output comes from OnPaint, which Draw
		/// calls directly.
		/// </summary>
		public System.Windows.Forms.Control PrintView
		{
			get
			{
				return this;
			}
		}

        private IEnumerable<IAction> data;
		/// <summary>
		/// Actions to plot; null is allowed and leaves only the normal audiogram (when the license
		/// has not expired) on the graph.
		/// </summary>
		public IEnumerable<IAction> Data
		{
			get { return data; }
			set { data = value; }
		}

        /// <summary>
        /// Lets a caller paint onto any PaintEventArgs, for example a print page, without going
        /// through the Windows paint message loop.
        /// </summary>
        public void Draw(System.Windows.Forms.PaintEventArgs pe)
        {
 	        OnPaint(pe);
        }

        #endregion

        /// <summary>
        /// A new graph is built and disposed on every call, so no drawing state carries over
        /// between paints except the fields this method overwrites.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
            AudiogramGraph audiogramGraph = new AudiogramGraph();
            audiogramGraph.GraphType = graphType;

			// vsmView is only assigned by the IViewOptionEx setter, so that setter has to have run
			// before the first paint.
			FftResolution fftResolution = this.vsmView.FftResolutionCurves;

            // GraphType must be set before this call, because the initializer picks the Y axis
            // unit from it.
            InitializeAudiogramGraph(audiogramGraph, selectedEar, configuration);

            audiogramGraph.LiveCurveResolution = fftResolution;

			// Runs after initialization so its visibility and remaining-days values replace the
			// defaults set there.
			UpdateDemoLabel(audiogramGraph);

            if (!licenseExpired)
            {
                if (data != null)
                {
                    foreach (IAction item in data)
                    {
                        object clone;
                        // Actions of any other data type fall through the switch and add nothing
                        // to the graph.
                        switch (item.ActionData.ActionId.DataType)
                        {
                            case NorsaVel.NoahDataTypeCodes.DataType.MeasurementResult:
                                // Works on a clone so conversions and the UCL recalculation below
                                // do not change the caller's measurement object.
                                clone = ((ICloneable)item.MeasurementData).Clone();

                                ourAudData = AudiogramCurveSetPair.FromPluginMeasurementData_interface((IPluginMeasurementData)clone);
                                // When direct conversion yields null, the data is routed through
                                // its Noah converter and converted back to an audiogram action,
                                // then cloned and converted again.
                                if (ourAudData == null)
                                {
                                    PluginMeasurementData pmd = item.MeasurementData as PluginMeasurementData;
                                    // A PluginMeasurementData exposes its Cloneable; any other
                                    // measurement object is cast to ICloneable itself.
                                    ICloneable cloneable = pmd == null ? (ICloneable)item.MeasurementData : pmd.Cloneable;


                                    IAction converted = AudConverters.AudiogramFromNoah(((TraceBase)OdsTrace.Instance).CastWithErrorLog<INoahConverter>(cloneable).ToNoah(item));
                                    ourAudData = AudiogramCurveSetPair.FromPluginMeasurementData_interface((IPluginMeasurementData)((ICloneable)converted.MeasurementData).Clone());
                                }

                                if (ourAudData != null)
                                {
                                    // Recomputed before the curves are added, and
                                    // DrawPredictedUclCurves is switched on after them, so the
                                    // graph shows UCL only when a measurement was decoded.
                                    ourAudData[selectedEar].RecalculatePredictedUcl();
                                    this.AddCurve(audiogramGraph, ourAudData, selectedEar, AudiogramCurveType.UnmaskedManual_Edited);
									// Only one of the masked and selective-unmasked curves is
									// added: masked when it has any visible point, otherwise
									// selective unmasked.
									if (!ourAudData[selectedEar][AudiogramCurveType.Masked].AnyVisiblePoints)
                                    {
                                        AddCurve(audiogramGraph, ourAudData, selectedEar, AudiogramCurveType.SelectiveUnmasked);
                                    }
                                    else
                                    {
                                        AddCurve(audiogramGraph, ourAudData, selectedEar, AudiogramCurveType.Masked);
                                    }

                                    audiogramGraph.DrawPredictedUclCurves = true;
                                    // The banana is adjusted to this patient's curves, so it can
                                    // only be drawn once ourAudData exists.
                                    this.AddSpeechBanana(audiogramGraph, ourAudData);
                                }

                                break;
                            case NorsaVel.NoahDataTypeCodes.DataType.FftSpeechMappingRecordingLeft:
                                {
                                    // A left recording is ignored unless the control shows the
                                    // left ear; the right case mirrors this.
                                    if (selectedEar == EarStates.Left_Enabled)
                                    {
                                        clone = ((ICloneable)item.MeasurementData).Clone();
                                        RecordedFftDataOneEar recordedFftDataOneEar = (RecordedFftDataOneEar)RecordedFftDataOneEar.FromPluginMeasurementData((IPluginMeasurementData)clone);
                                        // The unmasked data set is passed as both constructor
                                        // arguments.
                                        speechMappingData = (RecordedFftHelper)new RecordedFftHelper(recordedFftDataOneEar[MeasurementType.Unmasked], recordedFftDataOneEar[MeasurementType.Unmasked]);

                                        if (speechMappingData != null)
                                        {
                                            AddFftCurve(audiogramGraph, speechMappingData, fftResolution);
                                        }
                                    }

                                    break;
                                }
                            case NorsaVel.NoahDataTypeCodes.DataType.FftSpeechMappingRecordingRight:
                                {
                                    if (selectedEar == EarStates.Right_Enabled)
                                    {
                                        clone = ((ICloneable)item.MeasurementData).Clone();
                                        RecordedFftDataOneEar recordedFftDataOneEar = (RecordedFftDataOneEar)RecordedFftDataOneEar.FromPluginMeasurementData((IPluginMeasurementData)clone);
                                        speechMappingData = (RecordedFftHelper)new RecordedFftHelper(recordedFftDataOneEar[MeasurementType.Unmasked], recordedFftDataOneEar[MeasurementType.Unmasked]);

                                        if (speechMappingData != null)
                                        {
                                            AddFftCurve(audiogramGraph, speechMappingData, fftResolution);
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                }

                // Drawn whether or not Data held anything, but skipped together with all data
                // curves when licenseExpired is true.
                this.AddNormalAudiogramCurve(audiogramGraph);
            }

            IPrintable printable = audiogramGraph;
            if (printable != null)
            {
                printable.Draw(e);
            }
            // The graph is disposed right after drawing; nothing keeps a reference to it.
            audiogramGraph.Dispose();
		}

        /// <summary>
        /// Converts each recording's average and peak curves in place from SPL to the graph scale;
        /// when the graph is already SPL the loop changes nothing.
        /// </summary>
        private void HlSplConvert(RecordedFftDataOneEar recordedFftDataOneEar)
        {
            RecordedFftDataOneEarOneType dataOneEarOneType = recordedFftDataOneEar[MeasurementType.Unmasked];
            FftHlSplConversion convertr = new FftHlSplConversion(HlSplConversionType.Maximum);

            for (int index = 0; index < dataOneEarOneType.Count; ++index)
            {
                if (this.graphType != GraphType.SPL)
                {
                    convertr.Calculate(dataOneEarOneType[index].AverageCurve, dataOneEarOneType[index].AverageCurve, GraphType.SPL, this.graphType);
                    convertr.Calculate(dataOneEarOneType[index].PeakCurve, dataOneEarOneType[index].PeakCurve, GraphType.SPL, this.graphType);
                }
            }
        }

        /// <summary>
        /// Adds the speech banana to the graph
        /// </summary>
        private void AddSpeechBanana(AudiogramGraph audiogramGraph, IAudiogramCurveSetPair ourAudData)
        {
            // The patient-adjusted banana is converted to the graph scale before drawing, matching
            // the scale of the audiogram curves.
            IToneAudiogramCurve bananaCurve = this.HlSplConvert(this.GetSpeechBanana(ourAudData, false, this.selectedEar));

            Color guiSelectedCurve = this.configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveLevel_SelectedCurve];
            Color guiUnselectedCurve = this.configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveLevel_UnselectedCurve];

            // Draw speech banana
            audiogramGraph.SpeechBanana(bananaCurve, guiSelectedCurve, guiUnselectedCurve, true);
        }

        /// <summary>
        /// Adds the normal audiogram curve to the current graph
        /// </summary>
        private void AddNormalAudiogramCurve(AudiogramGraph audiogramGraph)
        {
            Color guiBackgroundNonfocus = this.configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveNormalAudiogram];

            // Uses the normal audiogram's UnmaskedManual_Edited curve, converted like the patient
            // curves so both share one scale.
            audiogramGraph.NormalAudiogramCurve(this.HlSplConvert(this.iAudiogramData.NormalAudiogram[AudiogramCurveType.UnmaskedManual_Edited]), guiBackgroundNonfocus, true);
        }

        /// <summary>
        /// Adds the audiogram curve to the graph
        /// </summary>
        private void AddCurve(AudiogramGraph audiogramGraph, IAudiogramCurveSetPair ourAudData, EarStates earStates, AudiogramCurveType audiogramCurveType)
        {
            // Converting first means the dual curve and the unusable area below are both built
            // from the curve on the graph's scale.
            IToneAudiogramCurve curve = this.HlSplConvert(ourAudData[earStates][audiogramCurveType]);


            // Nothing is drawn for this curve type when conversion returns null.
            if (curve != null)
            {
                Color guiCurveSelected = this.configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveSelected];
                // The split dual curve feeds UpdateCurve, while the unusable area is derived from
                // the single converted curve.
                IDualAudiogramCurve dual = AudiogramCurveSplitter.Split(curve);
                audiogramGraph.UpdateCurve(dual, earStates, audiogramCurveType,
                    false, true, BriteMex.Plugin.Shared.Vsm.Types.Action.Default, false);
                audiogramGraph.UnusableArea(curve, guiCurveSelected, audiogramCurveType, true);
            }
        }

        private IToneAudiogramCurve HlSplConvert(IToneAudiogramCurve curve)
        {
            // The curve's own dB weighting is passed as the source and graphType as the target,
            // with the Maximum conversion type.
            return AudiogramHlSplConversion.HlSplCurveConversion(curve, curve.DBWeighting, graphType, HlSplConversionType.Maximum);
        }

        /// <summary>
        /// Adds the fft curve to the graph
        /// </summary>
        private void AddFftCurve(AudiogramGraph audiogramGraph, RecordedFftHelper speechMappingData, FftResolution fftResolution)
        {
            // Broadband correction
            this.SetBroadBandCorrection(speechMappingData, fftResolution, true);

            // Update recorded live curves
            audiogramGraph.UpdateRecordedCurves(speechMappingData);
        }

        /// <summary>
        /// Sets one ViewOffset on both the peak and average curves of every recording for both
        /// ears; ear entries that are null are skipped.
        /// </summary>
        private void SetBroadBandCorrection(IRecordedFftData speechMappingData, FftResolution resolution, bool broadbandCorrection)
        {
            // The offset is 90 only when correction is requested and the resolution is one-third
            // octave; for example, the same call at any other resolution resets all offsets to 0.
            if (broadbandCorrection && resolution == FftResolution.OneThirdOctave)
            {
                // Apply broadband correction with the file resolution
                for (int i = 0; i < speechMappingData.Count; i++)
                {
                    if (speechMappingData[i][EarStates.Left_Enabled] != null)
                    {
                        speechMappingData[i][EarStates.Left_Enabled].PeakCurve.ViewOffset = 90;
                        speechMappingData[i][EarStates.Left_Enabled].AverageCurve.ViewOffset = 90;
                    }
                    if (speechMappingData[i][EarStates.Right_Enabled] != null)
                    {
                        speechMappingData[i][EarStates.Right_Enabled].PeakCurve.ViewOffset = 90;
                        speechMappingData[i][EarStates.Right_Enabled].AverageCurve.ViewOffset = 90;
                    }
                }
            }
            else
            {
                // Don't apply Broadband correction
                for (int i = 0; i < speechMappingData.Count; i++)
                {
                    if (speechMappingData[i][EarStates.Left_Enabled] != null)
                    {
                        speechMappingData[i][EarStates.Left_Enabled].PeakCurve.ViewOffset = 0;
                        speechMappingData[i][EarStates.Left_Enabled].AverageCurve.ViewOffset = 0;
                    }
                    if (speechMappingData[i][EarStates.Right_Enabled] != null)
                    {
                        speechMappingData[i][EarStates.Right_Enabled].PeakCurve.ViewOffset = 0;
                        speechMappingData[i][EarStates.Right_Enabled].AverageCurve.ViewOffset = 0;
                    }
                }
            }
        }

        #region Initializing code for Audiogram Graph

        /// <summary>
        /// Initializes the audiogram graph settings.
        /// </summary>
        /// <param name="enabledEar">Enabled ear mode.</param>
        private static void InitializeAudiogramGraph(AudiogramGraph audiogramGraph, EarStates enabledEar, Configuration configuration)
        {
            // All settings are applied before the graph's own InitializeAudiogramGraph call at the
            // end, which is made only after everything else is set.
            audiogramGraph.AudiogramEditable = true;

            audiogramGraph.DateLabelText = "";
            audiogramGraph.DemoLabelColor = configuration.ReadOnlyConfiguration.GuiColors[GuiElement.AudiogramWidget_DemoText];
            audiogramGraph.DemoPeriodLabelColor = configuration.ReadOnlyConfiguration.GuiColors[GuiElement.AudiogramWidget_DemoPeriodText];
            audiogramGraph.DrawPredictedUclCurves = false;
            audiogramGraph.EnabledEar = enabledEar;
            audiogramGraph.FillBarCurves = false;
            audiogramGraph.GraphAreaVisible = true;
            audiogramGraph.GraphBackgroundColor = configuration.ReadOnlyConfiguration.GuiColors[GuiElement.AudiogramWidget_Background];
            audiogramGraph.HideRecordedCurves = false;
            audiogramGraph.Highlight1KTickmark = true;

            // Enable overly for live curve
            audiogramGraph.LiveCurvesEnabled = true;

            // Turn on the live curve
            audiogramGraph.LiveCurveType = FftPresentationMode.BandPressureLevel;

            audiogramGraph.MeasurementType = MeasurementSubType.Unmasked;
            audiogramGraph.MinimumGraphHeight = 250;
            audiogramGraph.MinimumGraphWidth = 200;
            audiogramGraph.NormalAudiogramOverlay = false;
            audiogramGraph.OverlaysEnabled = true;
            audiogramGraph.RecordedCurveSelected = 0;
            audiogramGraph.RecordedCurvesEnabled = true;
            // A default only; UpdateDemoLabel replaces it whenever it shows the demo label.
            audiogramGraph.RemainingTrialPeriod = 31;

            // Mark graph as selected
            audiogramGraph.Selected = true;

            audiogramGraph.SelectedCurveType = AudiogramCurveType.UnmaskedManual_Edited;
            audiogramGraph.SelectedEar = enabledEar;
            audiogramGraph.ShowCross = false;
            // Visible by default, so if UpdateDemoLabel fails with a LicenseException before
            // hiding it, the label stays shown.
            audiogramGraph.ShowDemoLabel = true;
            audiogramGraph.ShowRecordedAverageCurves = true;
            audiogramGraph.ShowRecordedPeakCurves = true;
            audiogramGraph.SnapCursorToGrid = false;
            audiogramGraph.SpeechBananaOverlay = false;
            audiogramGraph.SpeechLettersOverlay = false;
            audiogramGraph.UnusableAreaOverlay = true;

            // Any graph type other than HL is labeled dB SPL.
            if (audiogramGraph.GraphType == GraphType.HL)
            {
                audiogramGraph.YAxisUnit = "dB HL";
            }
            else
            {
                audiogramGraph.YAxisUnit = "dB SPL";
            }

            audiogramGraph.InitializeAudiogramGraph();
        }

        /// <summary>
        /// Ensures that the demo period label is correctly visible or not visible on the audiogram
        /// screen.
        /// </summary>
        private void UpdateDemoLabel(AudiogramGraph audiogramGraph)
        {
            try
            {
                // The label is shown during an unlicensed trial or once the license has expired;
                // otherwise it is hidden.
                if ((TrialCounter.IsTrialPeriod && !this.isLicensed) || licenseExpired)
                {
                    audiogramGraph.ShowDemoLabel = true;

                    if (!licenseExpired)
                    {
                        // Days left are 30 minus the trial count; for example, a count of 12 shows
                        // 18 remaining.
                        audiogramGraph.RemainingTrialPeriod = 30
                            - TrialCounter.Count;
                    }
                    else
                    {
                        audiogramGraph.RemainingTrialPeriod = 0;
                    }
                }
                else
                {
                    audiogramGraph.ShowDemoLabel = false;
                }
            }
            catch (LicenseException licException)
            {
                // A license failure is written to the console and not rethrown, so painting
                // continues with the labels as they stood.
                Console.WriteLine(licException.Message);
                Console.WriteLine(licException.LicensedType);
                Console.WriteLine(licException.StackTrace);
                Console.WriteLine(licException.Source);
            }
        }

        #endregion

        /// <summary>
        /// With normal set, the configured banana is returned unchanged; otherwise it is
        /// transformed for the given ear from the normal audiogram to the patient's curves.
        /// </summary>
        public IToneAudiogramCurve GetSpeechBanana(IAudiogramCurveSetPair ourAudData, bool normal, EarStates ear)
        {
            IToneAudiogramCurve sb = this.configuration.ReadOnlyConfiguration.SpeechBanana;

            if (normal)
            {
                return sb;
            }
            else
            {
                // An empty configured banana is returned as is, without attempting the
                // transformation.
                if (sb.Count < 1)
                {
                    return sb;
                }

                // Function to get speech banana transformation from normal to patient
                return AudiogramUtility.ConvertedBanana(ear, sb, ourAudData, this.iAudiogramData.NormalAudiogram);
            }
        }

        /// <summary>
        /// Returns the short date of the first valid recording on the given side when it was made
        /// before today, or an empty string when that recording is from today or no valid recording
        /// exists.
        /// </summary>
        private string GetCurvesDate(IRecordedFftData speechMappingData, EarStates side)
        {
            string recordedCurveDate = String.Empty;

            for (int curve = 0; curve < speechMappingData.Count; curve++)
            {
                // Set curve date
                if (speechMappingData[curve][side] != null && speechMappingData[curve][side].Valid)
                {
                    // Only the first valid recording is examined; both branches stop the loop.
                    if (DateTime.Now.Date > speechMappingData[curve].Legend.Timestamp.Date)
                    {
                        recordedCurveDate = speechMappingData[curve].Legend.Timestamp.Date.ToShortDateString();
                        break;
                    }
                    else
                    {
                        recordedCurveDate = String.Empty;
                        break;
                    }
                }
            }

            return recordedCurveDate;
        }

        #region IViewOptions Members

        /// <summary>
        /// Fixed identifier for this view's options.
        /// </summary>
        public string OptionsType
        {
            get { return "BriteMex.Plugin.Vsm.SpeechMapping"; }
        }

        private object viewOptions;
        public object ViewOptions
        {
            get { return viewOptions; }
            set { viewOptions = value; }
        }

        /// <summary>
        /// The option type names this view takes part in, returned as is by OptionTypes.
        /// </summary>
        private string[] optionTypes = { "Config.ZalriVio", "BriteMex.Plugin.Vsm.VsmPlugin" };
        public string[] OptionTypes
        {
            get { return optionTypes; }
        }

        #endregion

        #region IViewOptionEx Members

        private VsmView vsmView;
        private IAllUsersKernelConfiguration kernelOptions;
        /// <summary>
        /// The getter returns a one-element array holding only the kernel options, while the setter
        /// reads two elements: kernel options, then an optional VsmView.
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            get
            {
                object[] values = new object[1];
                values[0] = this.kernelOptions;
                return values;
            }
            set
            {
                // A first element that is not kernel configuration throws ArgumentException before
                // any field changes.
                if (!(value[0] is IAllUsersKernelConfiguration))
                    throw new ArgumentException();

                this.kernelOptions = (IAllUsersKernelConfiguration)value[0];
                // The array must have at least two elements; a null second element gives a fresh
                // default VsmView, so painting still has a view.
                if (value[1] == null)
                {
                    this.vsmView = new VsmView();
                }
                else
                {
                    this.vsmView = (VsmView)value[1];
                }
            }
        }

        #endregion
    }
}
