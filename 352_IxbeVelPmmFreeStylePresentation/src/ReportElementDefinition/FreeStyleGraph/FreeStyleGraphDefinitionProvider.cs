/*
 * Defines the free-style graph report element: it names the element type and version, creates the
 * graph view model on request, builds the default settings object, and registers the settings
 * editors for the element. RegisterSettingsEditors lets the base class register its editors first.
 * It then adds the ear, fitting mode, scale and view mode editors through calls that take a
 * SettingsOrder value, and builds the remaining editors here from the injected editor factories.
 * The keys the editors use, such as RearGraphHLRange or FreeStyleCurve1Color, are the same
 * literals GetDefaultSettings writes, so renaming a key in one place means renaming it in the
 * other. Range choices come from IRangeProvider and become enum options whose value and label are
 * the same formatted text. Visible strings come from the nested Lang class, which reads them from
 * the resource set named after this type and throws when a key is absent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleGraph;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleGraph
{
  // The two RegisterType attributes register this class under both the element definition and the
  // element settings provider interfaces. Each GenerateLangText attribute pairs a resource key
  // with its English text, and the keys listed here are the ones the Lang methods below look up,
  // so a key added to Lang needs a matching attribute.
  [RegisterType(typeof(IReportElementDefinitionProvider))]
  [RegisterType(typeof(IReportElementSettingsProvider))]
  [GenerateLangText("FreeStyleGraph", "Free Style Graph")]
  [GenerateLangText("FreeStyleGraph_Tag", "PMM")]
  [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
  [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
  [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
  [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
  [GenerateLangText("CurveVisibility_DisplayName", "Curve Visibility")]
  [GenerateLangText("CurveVisibility_Description", "Defines visibilty of the cuvre.")]
  [GenerateLangText("CurveStyle_DisplayName", "Curve Style")]
  [GenerateLangText("CurveStyle_Description", "Defines Smoothness or step style of the cuvre.")]
  [GenerateLangText("CurveStyle_Smooth", "Smooth")]
  [GenerateLangText("CurveStyle_Step", "Step")]
  [GenerateLangText("Curve1_DisplayName", "Curve 1")]
  [GenerateLangText("Curve2_DisplayName", "Curve 2")]
  [GenerateLangText("Curve3_DisplayName", "Curve 3")]
  [GenerateLangText("Curve4_DisplayName", "Curve 4")]
  [GenerateLangText("Curve5_DisplayName", "Curve 5")]
  [GenerateLangText("Curve6_DisplayName", "Curve 6")]
  [GenerateLangText("AutomaticString", "Automatic")]
  [GenerateLangText("HlRangeDisplayName", "HL Range")]
  [GenerateLangText("HlRangeDescription", "Choose from HL Range.")]
  [GenerateLangText("SplRangeDisplayName", "SPL Range")]
  [GenerateLangText("SplRangeDescription", "Choose from SPL Range.")]
  [GenerateLangText("GainRangeDisplayName", "Gain Range")]
  [GenerateLangText("GainRangeDescription", "Choose from Gain Range.")]
  [GenerateLangText("ViewModeDisplayName", "View mode")]
  [GenerateLangText("ViewModeDescription", "Choose from which display mode graph should show data for.")]
  [GenerateLangText("ViewModeResponse", "Response")]
  [GenerateLangText("ViewModeGain", "Gain")]
  [GenerateLangText("FrequencyWeightingDisplayName", "Frequency Weighting")]
  [GenerateLangText("FrequencyWeightingDescription", "Choose frequency weighting mode graph should show data in.")]
  [GenerateLangText("ShowOverlays_DisplayName", "Show Overlays")]
  [GenerateLangText("ShowOverlays_Description", "Show FreeStyle graph overlays")]
  [GenerateLangText("Percentile_DisplayName", "Percentile")]
  [GenerateLangText("PeakCurve_DisplayName", "Peak Curve")]
  [GenerateLangText("ReferenceCurve_DisplayName", "Input Curve")]
  [GenerateLangText("ReferencedAudiogram_DisplayName", "Referenced Audiogram")]
  [GenerateLangText("UnusableArea_DisplayName", "Unusable Area")]
  [GenerateLangText("Tinnitus_DisplayName", "Tinnitus")]
  [GenerateLangText("SpeechBanana_DisplayName", "Speech Banana")]
  [GenerateLangText("Customized_DisplayName", "Customized")]
  [GenerateLangText("CompressionRatioDisplayName", "Compression Ratio Resolution")]
  [GenerateLangText("PictureDisplayName", "Picture")]
  [GenerateLangText("SpeechLetterDisplayName", "Speech Letter")]
  [GenerateLangText("SeverityDisplayName", "Severity")]
  [GenerateLangText("CompressionRatioDescription", "Choose the resolution to be used when displaying the compression ratio overlay.")]
  [GenerateLangText("CompressionRatioOneOctave", "1 octave")]
  [GenerateLangText("CompressionRatioOneThirdOctave", "1/3 octave")]
  [GenerateLangText("DefineSize", "Define Size")]
  [GenerateLangText("PictureSizeSettingDisplayName", "Pictures")]
  [GenerateLangText("SpeechLetterSizeSettingDisplayName", "Speech Letter")]
  [GenerateLangText("SizeSettingDescription", "Define the sizes of picture, symbol & letters overlay(s) displayed in FreeStyle graph.")]
  [GenerateLangText("SeveritySettingDescription", "Show severity in FreeStyle graph")]
  [GenerateLangText("SeverityNormal", "Normal")]
  [GenerateLangText("SeverityMild", "Mild")]
  [GenerateLangText("SeverityModerate", "Moderate")]
  [GenerateLangText("SeverityModerateToSevere", "Moderate-to-Severe")]
  [GenerateLangText("SeveritySever", "Sever")]
  [GenerateLangText("SeverityProfound", "Profound")]
  [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
  [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
  [GenerateLangText("AxisCaption", "Axis Caption")]
  [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis")]
  [GenerateLangText("FrequencyWeighting_None", "None")]
  [GenerateLangText("FrequencyWeighting_AWeighting", "A Weighting")]
  public class FreeStyleGraphDefinitionProvider : FreeStyleDefinitionProviderBase
  {
    // Composite format filled by GetRangeString with the lower and higher bound. For example, -10
    // and 120 give "-10...120 dB". Because this is a public const, its value is compiled into any
    // assembly that reads it, so changing it only reaches those assemblies when they are rebuilt.
    public const string RangeDispalyFormat = "{0}...{1} dB";
    // Returned by ElementVersion and passed with the element type into the ReportElementSettingsVO
    // constructor in GetDefaultSettings, so every default settings object carries this number.
    private const int ELEMENT_VERSION = 1;
    // Identifier returned by ElementType and stamped into each settings object that
    // GetDefaultSettings builds. Changing it changes the type name attached to the default
    // settings as well.
    private const string ELEMENT_TYPE = "IxbeVel.Pmm.RearPresentation.ReportElementDefinition.FreeStyle.FreeStyleGraph";

    // Factory that CreateElement calls on every request. The object it returns is handed back
    // typed as IReportElement.
    private readonly IObjectFactory<IFreeStyleGraphViewModel> _factory;
    private readonly IFreeStyleReportElementSettingsProvider _settingsProvider;

    // Supplies the int passed with each editor registration. The members have implicit values from
    // 0 (Ear) to 15 (AxisCaptions). Inserting or moving a member renumbers every member after it,
    // which changes the value passed for those editors.
    private enum SettingsOrder
    {
      Ear,
      ViewMode,
      FittingMode,
      FrequencyWeighting,
      Scale,
      SplRange,
      HlRange,
      GainRange,
      CompressionRatioResolution,
      CurveStyle,
      CurveColors,
      CurveVisibility,
      Severity,
      ShowOverlays,
      DefineSize,
      AxisCaptions
    }

    // The localized display name and the show-only texts are read from Lang while the base
    // constructor call is evaluated, so a missing resource key throws InvalidOperationException
    // here and the provider is never built. The translatable editor factory type arrives twice:
    // translatableSettingEditorDefinitionFactory goes to the base class, and
    // translatableSettingFactory is kept here for the axis caption editor only.
    public FreeStyleGraphDefinitionProvider(IObjectFactory<IFreeStyleGraphViewModel> factory,
                                            IFreeStyleReportElementSettingsProvider settingsProvider,
                                            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
                                            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditorDefinitionFactory,
                                            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
                                            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingFactory,
                                            IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingEditorDefinitionFactory,
                                            IObjectFactory<ISeveritySettingsEditorDefinition> severitySettingEditor,
                                            IRangeProvider rangeProvider,
                                            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory)
      : base(Lang.FreeStyleGraph(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription(), enumSettingFactory, translatableSettingEditorDefinitionFactory)
    {
      _factory = factory;
      _settingsProvider = settingsProvider;
      // The bool and enum factories handed to the base class are also stored in this class's own
      // fields, because the Register methods below call them directly to create their editors.
      _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
      _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
      _enumSettingFactory = enumSettingFactory;
      _doubleSettingEditorDefintionFactory = doubleSettingEditorDefinitionFactory;
      _severitySettingEditorDefinitionFactory = severitySettingEditor;
      _rangeProvider = rangeProvider;
      _translatableSettingFactory = translatableSettingFactory;
    }

    // Static resource accessors. Each method reads exactly one key and throws
    // InvalidOperationException when the lookup returns null instead of passing null on, so a
    // missing key fails where the text is first needed. The keys match the GenerateLangText
    // attributes on the outer class.
    [ExcludeFromCodeCoverage]
    private static class Lang
    {
      /// <summary>
      /// Base name is the outer type's full name inside the outer type's assembly. ResourceManager
      /// therefore looks for the resource set named after FreeStyleGraphDefinitionProvider, and
      /// GetString picks the entry for the current UI culture, falling back to the neutral one. The
      /// field is initialized once, when Lang is first used.
      /// </summary>
      private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(FreeStyleGraphDefinitionProvider).FullName, typeof(FreeStyleGraphDefinitionProvider).Assembly);

      /// <summary>
      /// Display name passed to the base constructor, so this key is read during construction.
      /// </summary>
      public static string FreeStyleGraph()
      {
        string value = _rm.GetString("FreeStyleGraph");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FreeStyleGraph");
        }
        return value;
      }

      /// <summary>
      /// Read each time the Tag property is evaluated; nothing is cached.
      /// </summary>
      public static string FreeStyleGraph_Tag()
      {
        string value = _rm.GetString("FreeStyleGraph_Tag");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FreeStyleGraph_Tag");
        }
        return value;
      }

      /// <summary>
      /// Passed with ShowOnlyDescription to the base constructor as the label of the
      /// show-only-if-content option.
      /// </summary>
      public static string ShowOnlyDisplayName()
      {
        string value = _rm.GetString("ShowOnlyDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
        }
        return value;
      }

      /// <summary>
      /// The description for the show-only option, also read during construction.
      /// </summary>
      public static string ShowOnlyDescription()
      {
        string value = _rm.GetString("ShowOnlyDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
        }
        return value;
      }

      /// <summary>
      /// Title of the curve color editor built in RegisterCurveColorSettingEditor.
      /// </summary>
      public static string CurveColor_DisplayName()
      {
        string value = _rm.GetString("CurveColor_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_DisplayName");
        }
        return value;
      }

      public static string CurveColor_Description()
      {
        string value = _rm.GetString("CurveColor_Description");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_Description");
        }
        return value;
      }

      public static string CurveVisibility_DisplayName()
      {
        string value = _rm.GetString("CurveVisibility_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName");
        }
        return value;
      }

      public static string CurveVisibility_Description()
      {
        string value = _rm.GetString("CurveVisibility_Description");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description");
        }
        return value;
      }

      /// <summary>
      /// Title of the curve style enum editor. Smooth and Step below give the labels of its two
      /// options.
      /// </summary>
      public static string CurveStyle_DisplayName()
      {
        string value = _rm.GetString("CurveStyle_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveStyle_DisplayName");
        }
        return value;
      }

      public static string CurveStyle_Description()
      {
        string value = _rm.GetString("CurveStyle_Description");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveStyle_Description");
        }
        return value;
      }

      public static string CurveStyle_Smooth()
      {
        string value = _rm.GetString("CurveStyle_Smooth");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveStyle_Smooth");
        }
        return value;
      }

      public static string CurveStyle_Step()
      {
        string value = _rm.GetString("CurveStyle_Step");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CurveStyle_Step");
        }
        return value;
      }

      /// <summary>
      /// The six curve labels are shared by the color editor and the visibility editor, so both
      /// list their curves under the same names.
      /// </summary>
      public static string Curve1_DisplayName()
      {
        string value = _rm.GetString("Curve1_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve1_DisplayName");
        }
        return value;
      }

      public static string Curve2_DisplayName()
      {
        string value = _rm.GetString("Curve2_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve2_DisplayName");
        }
        return value;
      }

      public static string Curve3_DisplayName()
      {
        string value = _rm.GetString("Curve3_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve3_DisplayName");
        }
        return value;
      }

      public static string Curve4_DisplayName()
      {
        string value = _rm.GetString("Curve4_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve4_DisplayName");
        }
        return value;
      }

      public static string Curve5_DisplayName()
      {
        string value = _rm.GetString("Curve5_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve5_DisplayName");
        }
        return value;
      }

      public static string Curve6_DisplayName()
      {
        string value = _rm.GetString("Curve6_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Curve6_DisplayName");
        }
        return value;
      }

      /// <summary>
      /// Text GetRangeString returns for any automatic range, whatever its bounds. This text is
      /// both the value and the label of an automatic option, and it is also the RearGraphGainRange
      /// string in the default settings, so that stored value follows the resource culture in
      /// effect.
      /// </summary>
      public static string AutomaticString()
      {
        string value = _rm.GetString("AutomaticString");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: AutomaticString");
        }
        return value;
      }

      /// <summary>
      /// Title and description of the HL range editor in RegisterHlRangeSettingEditor. The SPL and
      /// gain pairs below serve the same role for their editors.
      /// </summary>
      public static string HlRangeDisplayName()
      {
        string value = _rm.GetString("HlRangeDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: HlRangeDisplayName");
        }
        return value;
      }

      public static string HlRangeDescription()
      {
        string value = _rm.GetString("HlRangeDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: HlRangeDescription");
        }
        return value;
      }

      public static string SplRangeDisplayName()
      {
        string value = _rm.GetString("SplRangeDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SplRangeDisplayName");
        }
        return value;
      }

      public static string SplRangeDescription()
      {
        string value = _rm.GetString("SplRangeDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SplRangeDescription");
        }
        return value;
      }

      public static string GainRangeDisplayName()
      {
        string value = _rm.GetString("GainRangeDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: GainRangeDisplayName");
        }
        return value;
      }

      public static string GainRangeDescription()
      {
        string value = _rm.GetString("GainRangeDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: GainRangeDescription");
        }
        return value;
      }

      public static string ViewModeDisplayName()
      {
        string value = _rm.GetString("ViewModeDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ViewModeDisplayName");
        }
        return value;
      }

      public static string ViewModeDescription()
      {
        string value = _rm.GetString("ViewModeDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ViewModeDescription");
        }
        return value;
      }

      public static string ViewModeResponse()
      {
        string value = _rm.GetString("ViewModeResponse");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ViewModeResponse");
        }
        return value;
      }

      public static string ViewModeGain()
      {
        string value = _rm.GetString("ViewModeGain");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ViewModeGain");
        }
        return value;
      }

      /// <summary>
      /// Title of the frequency weighting editor. Its option labels come from
      /// FrequencyWeighting_None and FrequencyWeighting_AWeighting at the end of this class.
      /// </summary>
      public static string FrequencyWeightingDisplayName()
      {
        string value = _rm.GetString("FrequencyWeightingDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeightingDisplayName");
        }
        return value;
      }

      public static string FrequencyWeightingDescription()
      {
        string value = _rm.GetString("FrequencyWeightingDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeightingDescription");
        }
        return value;
      }

      /// <summary>
      /// Title of the overlay visibility editor. The overlay labels that follow name its eleven
      /// check items.
      /// </summary>
      public static string ShowOverlays_DisplayName()
      {
        string value = _rm.GetString("ShowOverlays_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ShowOverlays_DisplayName");
        }
        return value;
      }

      public static string ShowOverlays_Description()
      {
        string value = _rm.GetString("ShowOverlays_Description");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ShowOverlays_Description");
        }
        return value;
      }

      public static string Percentile_DisplayName()
      {
        string value = _rm.GetString("Percentile_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Percentile_DisplayName");
        }
        return value;
      }

      public static string PeakCurve_DisplayName()
      {
        string value = _rm.GetString("PeakCurve_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: PeakCurve_DisplayName");
        }
        return value;
      }

      public static string ReferenceCurve_DisplayName()
      {
        string value = _rm.GetString("ReferenceCurve_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ReferenceCurve_DisplayName");
        }
        return value;
      }

      public static string ReferencedAudiogram_DisplayName()
      {
        string value = _rm.GetString("ReferencedAudiogram_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: ReferencedAudiogram_DisplayName");
        }
        return value;
      }

      public static string UnusableArea_DisplayName()
      {
        string value = _rm.GetString("UnusableArea_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: UnusableArea_DisplayName");
        }
        return value;
      }

      public static string Tinnitus_DisplayName()
      {
        string value = _rm.GetString("Tinnitus_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Tinnitus_DisplayName");
        }
        return value;
      }

      public static string SpeechBanana_DisplayName()
      {
        string value = _rm.GetString("SpeechBanana_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SpeechBanana_DisplayName");
        }
        return value;
      }

      public static string Customized_DisplayName()
      {
        string value = _rm.GetString("Customized_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: Customized_DisplayName");
        }
        return value;
      }

      /// <summary>
      /// Used twice: as the overlay item label for ShowCompressionRatioSettingKey and as the title
      /// of the compression ratio resolution editor.
      /// </summary>
      public static string CompressionRatioDisplayName()
      {
        string value = _rm.GetString("CompressionRatioDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CompressionRatioDisplayName");
        }
        return value;
      }

      public static string PictureDisplayName()
      {
        string value = _rm.GetString("PictureDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: PictureDisplayName");
        }
        return value;
      }

      public static string SpeechLetterDisplayName()
      {
        string value = _rm.GetString("SpeechLetterDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SpeechLetterDisplayName");
        }
        return value;
      }

      public static string SeverityDisplayName()
      {
        string value = _rm.GetString("SeverityDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityDisplayName");
        }
        return value;
      }

      public static string CompressionRatioDescription()
      {
        string value = _rm.GetString("CompressionRatioDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CompressionRatioDescription");
        }
        return value;
      }

      /// <summary>
      /// Read both when the option list is built and when GetDefaultCompressionRatioValue builds
      /// the default, so both carry the same label.
      /// </summary>
      public static string CompressionRatioOneOctave()
      {
        string value = _rm.GetString("CompressionRatioOneOctave");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CompressionRatioOneOctave");
        }
        return value;
      }

      public static string CompressionRatioOneThirdOctave()
      {
        string value = _rm.GetString("CompressionRatioOneThirdOctave");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: CompressionRatioOneThirdOctave");
        }
        return value;
      }

      /// <summary>
      /// Title of the size editor. PictureSizeSettingDisplayName and
      /// SpeechLetterSizeSettingDisplayName label its two numeric items.
      /// </summary>
      public static string DefineSize()
      {
        string value = _rm.GetString("DefineSize");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: DefineSize");
        }
        return value;
      }

      public static string PictureSizeSettingDisplayName()
      {
        string value = _rm.GetString("PictureSizeSettingDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: PictureSizeSettingDisplayName");
        }
        return value;
      }

      public static string SpeechLetterSizeSettingDisplayName()
      {
        string value = _rm.GetString("SpeechLetterSizeSettingDisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SpeechLetterSizeSettingDisplayName");
        }
        return value;
      }

      public static string SizeSettingDescription()
      {
        string value = _rm.GetString("SizeSettingDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SizeSettingDescription");
        }
        return value;
      }

      public static string SeveritySettingDescription()
      {
        string value = _rm.GetString("SeveritySettingDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeveritySettingDescription");
        }
        return value;
      }

      /// <summary>
      /// The six severity texts from here to SeverityProfound become the names of the
      /// SeverityOverlayBoundary entries in GetDefaultSettings, so the default boundary list holds
      /// localized names.
      /// </summary>
      public static string SeverityNormal()
      {
        string value = _rm.GetString("SeverityNormal");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityNormal");
        }
        return value;
      }

      public static string SeverityMild()
      {
        string value = _rm.GetString("SeverityMild");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityMild");
        }
        return value;
      }

      public static string SeverityModerate()
      {
        string value = _rm.GetString("SeverityModerate");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityModerate");
        }
        return value;
      }

      public static string SeverityModerateToSevere()
      {
        string value = _rm.GetString("SeverityModerateToSevere");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityModerateToSevere");
        }
        return value;
      }

      public static string SeveritySever()
      {
        string value = _rm.GetString("SeveritySever");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeveritySever");
        }
        return value;
      }

      public static string SeverityProfound()
      {
        string value = _rm.GetString("SeverityProfound");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: SeverityProfound");
        }
        return value;
      }

      /// <summary>
      /// Labels for the two caption items in the axis caption editor built at the end of
      /// RegisterSettingsEditors.
      /// </summary>
      public static string XAxisCaptionSetting_DisplayName()
      {
        string value = _rm.GetString("XAxisCaptionSetting_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName");
        }
        return value;
      }

      public static string YAxisCaptionSetting_DisplayName()
      {
        string value = _rm.GetString("YAxisCaptionSetting_DisplayName");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName");
        }
        return value;
      }

      public static string AxisCaption()
      {
        string value = _rm.GetString("AxisCaption");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: AxisCaption");
        }
        return value;
      }

      public static string AxisCaptionDescription()
      {
        string value = _rm.GetString("AxisCaptionDescription");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: AxisCaptionDescription");
        }
        return value;
      }

      /// <summary>
      /// Label of the first frequency weighting option, which is also that editor's default.
      /// </summary>
      public static string FrequencyWeighting_None()
      {
        string value = _rm.GetString("FrequencyWeighting_None");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeighting_None");
        }
        return value;
      }

      public static string FrequencyWeighting_AWeighting()
      {
        string value = _rm.GetString("FrequencyWeighting_AWeighting");
        if(value == null)
        {
          throw new System.InvalidOperationException("Could not find string resource with key: FrequencyWeighting_AWeighting");
        }
        return value;
      }

    }

    // Returns the constant so that the element type is the same everywhere it is read, including
    // the VO built by GetDefaultSettings.
    public override string ElementType
    {
      get { return ELEMENT_TYPE; }
    }

    public override int ElementVersion
    {
      get { return ELEMENT_VERSION; }
    }

    // The same key GetDefaultSettings sets to false.
    public override string SettingKey
    {
      get { return "ShowIfContentKey"; }
    }

    // Evaluated on each access through a resource lookup, so it throws if the FreeStyleGraph_Tag
    // key is missing.
    public override string Tag { get => Lang.FreeStyleGraph_Tag(); }

    // Delegates entirely to the injected factory. This provider does not set up the returned
    // element.
    public override IReportElement CreateElement()
    {
      return _factory.CreateInstance();
    }

    // Builds a fresh default settings object on each call, so a caller that changes the result
    // does not affect the next call.
    public override ReportElementSettingsVO GetElementDefinitions()
    {
      return GetDefaultSettings();
    }

    // Registers the base class editors and then one editor per setting group. Each editor gets a
    // SettingsOrder value cast to int, not a counter, so the order of the calls below does not
    // change the value an editor receives. Most helpers pick their SettingsOrder value internally,
    // while ear, fitting mode, scale and view mode pass it in as an argument.
    public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      // Runs before the element-specific editors, so the base class registrations happen first.
      base.RegisterSettingsEditors(editorDefinitionRegistrator);
      // Ear gets 0 and FittingMode gets 2 from SettingsOrder, even though view mode, value 1, is
      // registered several calls later.
      RegisterEarStateSettingEditor(editorDefinitionRegistrator, (int)SettingsOrder.Ear);
      RegisterFittingModeSettingEditor(editorDefinitionRegistrator, (int)(SettingsOrder.FittingMode));
      // Curve color, visibility and style each take their order value inside their own method.
      // Color goes through a virtual method, so a subclass can replace it.
      RegisterCurveColorSettingEditor(editorDefinitionRegistrator);
      RegisterCurveVisibilitySettingEditor(editorDefinitionRegistrator);
      RegisterCurveStyleSettingEditor(editorDefinitionRegistrator);
      RegisterScaleSettingEditor(editorDefinitionRegistrator, (int)(SettingsOrder.Scale));
      // The three range editors query IRangeProvider each time they run, so their option lists
      // reflect the provider at registration time.
      RegisterHlRangeSettingEditor(editorDefinitionRegistrator);
      RegisterSplRangeSettingEditor(editorDefinitionRegistrator);
      RegisterGainRangeSettingEditor(editorDefinitionRegistrator);
      RegisterViewModeSettingEditor(editorDefinitionRegistrator, (int)(SettingsOrder.ViewMode));
      RegisterFrequencyWeightingEditor(editorDefinitionRegistrator);
      RegisterOverlaySettionEditor(editorDefinitionRegistrator);
      RegisterCompressionRationSettingEditor(editorDefinitionRegistrator);
      RegisterSizeSettingEditor(editorDefinitionRegistrator);
      RegisterSeveritySettingEditor(editorDefinitionRegistrator);

      // The two caption items start empty, matching the empty GraphXAxisCaption and
      // GraphYAxisCaption values in GetDefaultSettings. The keys must stay identical in both
      // places.
      var xAxisCaption  = new SettingEditorItem<string>("GraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), string.Empty);
      var yAxisCaption = new SettingEditorItem<string>("GraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), string.Empty);
      // Created from the separately injected translatableSettingFactory rather than the factory
      // given to the base class. Both items share this one editor and its title and description.
      var editor = _translatableSettingFactory.CreateInstance();
      editor.Initialize(Lang.AxisCaption(),Lang.AxisCaptionDescription(), xAxisCaption, yAxisCaption);
      // AxisCaptions is the last SettingsOrder member, value 15.
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)(SettingsOrder.AxisCaptions));
    }

    // One editor covers two settings: SeveritySettingKey, which holds the boundary list written as
    // complex XML in GetDefaultSettings, and ShowSeveritySettingKey, whose default there is false.
    private void RegisterSeveritySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var editor = _severitySettingEditorDefinitionFactory.CreateInstance();
      editor.Initialize("SeveritySettingKey", "ShowSeveritySettingKey", Lang.SeverityDisplayName(), Lang.SeveritySettingDescription());
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.Severity);
    }

    // Two numeric items in one editor. Their default of 10 matches the SetDoubleSetting calls in
    // GetDefaultSettings. The keys follow different patterns (PictureSizeSettingKey and
    // SpeechLettersSize), so they must be copied exactly when used elsewhere.
    private void RegisterSizeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {

      // Arguments are key, label, default 10, then false, 5 and 50, in the order
      // SettingEditorItem<double> takes them.
      var pictureSzieEditorItem = new SettingEditorItem<double>("PictureSizeSettingKey", Lang.PictureSizeSettingDisplayName(), 10, false, 5, 50);
      var speechLetterSizeEditorItem = new SettingEditorItem<double>("SpeechLettersSize", Lang.SpeechLetterSizeSettingDisplayName(), 10, false, 5, 50);
      var editor = _doubleSettingEditorDefintionFactory.CreateInstance();
      editor.Initialize(Lang.DefineSize(), Lang.SizeSettingDescription(), pictureSzieEditorItem, speechLetterSizeEditorItem);
      editorDefinitionRegistrator.RegisterSettingsEditor(editor,(int)(SettingsOrder.DefineSize));
    }

    private void RegisterFrequencyWeightingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      // Always a two-element array, so First() below cannot hit an empty sequence. It yields
      // NoFrequencyWeighting, the same default GetDefaultSettings stores under FrequencyWeighting.
      var options = GetValidFrequencyWeighting();
      var editor = _enumSettingFactory.CreateInstance();
      // The key FrequencyWeighting must equal the key used in GetDefaultSettings. The option
      // values are enum member names, while the labels are localized.
      editor.Initialize("FrequencyWeighting", Lang.FrequencyWeightingDisplayName(), Lang.FrequencyWeightingDescription(), options.First(), true, options);
      editorDefinitionRegistrator.RegisterSettingsEditor(editor,(int)SettingsOrder.FrequencyWeighting);
    }

    // Groups eleven overlay check items in one editor. Each key here also appears among the
    // Show...SettingKey booleans in GetDefaultSettings, which additionally sets
    // ShowSeveritySettingKey, the flag handled by the severity editor.
    private void RegisterOverlaySettionEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var editor = _boolSettingEditorDefinitionFactory.CreateInstance();
      // Each item receives a key, a localized label and two booleans. The third argument is true
      // only for the percentile, peak curve and reference curve items.
      editor.Initialize(Lang.ShowOverlays_DisplayName(), Lang.ShowOverlays_Description(),
        new SettingEditorItem<bool>("ShowPercentileSettingKey", Lang.Percentile_DisplayName(), true, true),
        new SettingEditorItem<bool>("ShowPeakCurveSettingKey", Lang.PeakCurve_DisplayName(), true, true),
        new SettingEditorItem<bool>("ShowReferenceCurveSettingKey", Lang.ReferenceCurve_DisplayName(), true, true),
        new SettingEditorItem<bool>("ShowCompressionRatioSettingKey", Lang.CompressionRatioDisplayName(), false, true),
        new SettingEditorItem<bool>("ShowReferencedAudiogramSettingKey", Lang.ReferencedAudiogram_DisplayName(), false, true),
        new SettingEditorItem<bool>("ShowUnusableAreaSettingKey", Lang.UnusableArea_DisplayName(), false, true),
        new SettingEditorItem<bool>("ShowTinnitusSettingKey", Lang.Tinnitus_DisplayName(), false, true),
        new SettingEditorItem<bool>("ShowSpeechBananaSettingKey", Lang.SpeechBanana_DisplayName(), false, true),
        new SettingEditorItem<bool>("ShowCustomizedSettingKey", Lang.Customized_DisplayName(), false, true),
        new SettingEditorItem<bool>("ShowPictureSettingKey", Lang.PictureDisplayName(), false, true),
        new SettingEditorItem<bool>("ShowSpeechLettersSettingKey", Lang.SpeechLetterDisplayName(), false, true));
      // ShowOverlays has SettingsOrder value 13.
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.ShowOverlays);
    }

    // Option values are the CurveStyle member names, so the stored setting is Smooth or Step
    // regardless of language. The first option, Smooth, is the editor default and matches the
    // FreeStyleCurveSetting default in GetDefaultSettings.
    private void RegisterCurveStyleSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var options = new List<EnumSettingValueVO>
      {
        new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyle_Smooth()),
        new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyle_Step())
      };
      var editor = _enumSettingFactory.CreateInstance();
      // options.First() is taken from the same list before it is converted to an array, so the
      // default object is one of the offered options.
      editor.Initialize("FreeStyleCurveSetting", Lang.CurveStyle_DisplayName(), Lang.CurveStyle_Description(),
        options.First(), true, options.ToArray());
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.CurveStyle);
    }

    // Offers one-octave and one-third-octave resolution, keyed by the CompressionRatioResolution
    // member names under FreeCompressionRatioSetting.
    private void RegisterCompressionRationSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var options = new List<EnumSettingValueVO>
      {
        new EnumSettingValueVO(CompressionRatioResolution.OneOctave.ToString(), Lang.CompressionRatioOneOctave()),
        new EnumSettingValueVO(CompressionRatioResolution.OneThirdOctave.ToString(), Lang.CompressionRatioOneThirdOctave())
      };
      var editor = _enumSettingFactory.CreateInstance();
      // The default here is built by GetDefaultCompressionRatioValue, not taken from the options
      // list. It has the same value and label as the first option but is a separate object.
      editor.Initialize("FreeCompressionRatioSetting", Lang.CompressionRatioDisplayName(), Lang.CompressionRatioDescription(),
        GetDefaultCompressionRatioValue(), true, options.ToArray());
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.CompressionRatioResolution);
    }

    // Yields the OneOctave value with its localized label, the same value GetDefaultSettings
    // stores under FreeCompressionRatioSetting.
    private static EnumSettingValueVO GetDefaultCompressionRatioValue()
    {
      return new EnumSettingValueVO(CompressionRatioResolution.OneOctave.ToString(), Lang.CompressionRatioOneOctave());
    }

    // Six visibility items, each defaulting to true. The keys FreeStyleCurve1Visibility to
    // FreeStyleCurve6Visibility are also set to true in GetDefaultSettings.
    private void RegisterCurveVisibilitySettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var editor = _boolSettingEditorDefinitionFactory.CreateInstance();
      editor.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(),
        new SettingEditorItem<bool>("FreeStyleCurve1Visibility", Lang.Curve1_DisplayName(), true, true),
        new SettingEditorItem<bool>("FreeStyleCurve2Visibility", Lang.Curve2_DisplayName(), true, true),
        new SettingEditorItem<bool>("FreeStyleCurve3Visibility", Lang.Curve3_DisplayName(), true, true),
        new SettingEditorItem<bool>("FreeStyleCurve4Visibility", Lang.Curve4_DisplayName(), true, true),
        new SettingEditorItem<bool>("FreeStyleCurve5Visibility", Lang.Curve5_DisplayName(), true, true),
        new SettingEditorItem<bool>("FreeStyleCurve6Visibility", Lang.Curve6_DisplayName(), true, true));
      editorDefinitionRegistrator.RegisterSettingsEditor(editor,(int)SettingsOrder.CurveVisibility);
    }

    // Protected virtual, so a subclass can register a different color editor;
    // RegisterSettingsEditors calls whichever version is in effect. The six hex strings equal the
    // SetColorSetting defaults in GetDefaultSettings, so changing a color in one place but not the
    // other gives the editor and the stored default different values.
    protected virtual void RegisterCurveColorSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var editor = _colorSettingEditorDefinitionFactory.CreateInstance();
      editor.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(),
        new SettingEditorItem<string>("FreeStyleCurve1Color", Lang.Curve1_DisplayName(), "#9400D3", true),
        new SettingEditorItem<string>("FreeStyleCurve2Color", Lang.Curve2_DisplayName(), "#FF8C00", true),
        new SettingEditorItem<string>("FreeStyleCurve3Color", Lang.Curve3_DisplayName(), "#87CEFA", true),
        new SettingEditorItem<string>("FreeStyleCurve4Color", Lang.Curve4_DisplayName(), "#008000", true),
        new SettingEditorItem<string>("FreeStyleCurve5Color", Lang.Curve5_DisplayName(), "#FF69B4", true),
        new SettingEditorItem<string>("FreeStyleCurve6Color", Lang.Curve6_DisplayName(), "#FFFF00", true));
      editorDefinitionRegistrator.RegisterSettingsEditor(editor, (int)SettingsOrder.CurveColors);
    }

    // Offers the HL ranges the range provider returns, with -10...120 dB as the default. The key
    // RearGraphHLRange is the same key GetDefaultSettings writes as both string and XML.
    private void RegisterHlRangeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var validHlRangeValues = GetValidHlRangeValues();
      var hlRangeSetting = _enumSettingFactory.CreateInstance();
      // The default is built independently of the provider's list, so it is passed even if the
      // provider offers no range with these bounds or returns none at all.
      hlRangeSetting.Initialize("RearGraphHLRange", Lang.HlRangeDisplayName(), Lang.HlRangeDescription(), GetDefaultHlRangeValue(), true, validHlRangeValues.ToArray());
      editorDefinitionRegistrator.RegisterSettingsEditor(hlRangeSetting, (int)SettingsOrder.HlRange);
    }

    // Same pattern for SPL under RearGraphSPLRange, with 0...140 dB as the default.
    private void RegisterSplRangeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var validSplRangeValues = GetValidSplRangeValues();
      var splRangeSetting = _enumSettingFactory.CreateInstance();
      splRangeSetting.Initialize("RearGraphSPLRange", Lang.SplRangeDisplayName(), Lang.SplRangeDescription(), GetDefaultSplRangeValue(), true, validSplRangeValues.ToArray());
      editorDefinitionRegistrator.RegisterSettingsEditor(splRangeSetting,(int)(SettingsOrder.SplRange));
    }

    // Same pattern for gain under RearGraphGainRange. Its default is the automatic option, whose
    // text comes from Lang.AutomaticString.
    private void RegisterGainRangeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
    {
      var validGainRangeValues = GetValidGainRangeValues();
      var gainRangeSetting = _enumSettingFactory.CreateInstance();
      gainRangeSetting.Initialize("RearGraphGainRange", Lang.GainRangeDisplayName(), Lang.GainRangeDescription(), GetDefaultGainRangeValue(), true, validGainRangeValues.ToArray());
      editorDefinitionRegistrator.RegisterSettingsEditor(gainRangeSetting,(int)(SettingsOrder.GainRange));
    }

    // For example, -10 and 120 give the value and label "-10...120 dB", the same text
    // GetDefaultSettings stores under RearGraphHLRange.
    private EnumSettingValueVO GetDefaultHlRangeValue()
    {
      return GetEnumSettingForRange(-10, 120);
    }

    // For example, 0 and 140 give "0...140 dB", the same text GetDefaultSettings stores under
    // RearGraphSPLRange.
    private EnumSettingValueVO GetDefaultSplRangeValue()
    {
      return GetEnumSettingForRange(0, 140);
    }

    // The 0 and 0 bounds are still stored in the attached RangeData, even though the text does not
    // show them.
    private EnumSettingValueVO GetDefaultGainRangeValue()
    {
      // Built with isAutomatic true, so it formats as the automatic text, the same as
      // RearGraphGainRange in the default settings.
      return GetEnumSettingForRange(0, 0, true);
    }

    // Builds one option whose value and label are both GetRangeString's result, with a RangeData
    // carrying the raw bounds and automatic flag attached. For example, (0, 140) gives value
    // "0...140 dB", label "0...140 dB" and RangeData 0 to 140, not automatic.
    private EnumSettingValueVO GetEnumSettingForRange(int lower, int upper, bool isAutomatic = false)
    {
      var data = new RangeData {HigherValue = upper, LowerValue = lower, IsAutomatic = isAutomatic};
      return new EnumSettingValueVO(GetRangeString(lower, upper, isAutomatic), GetRangeString(lower, upper, isAutomatic), data);
    }

    // Asks the provider for HL ranges and converts them. The SPL and gain versions below differ
    // only in the RangeType they pass.
    private List<EnumSettingValueVO> GetValidHlRangeValues()
    {
      var ranges = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Hl);
      return ConvertToEnumSettings(ranges);
    }

    private List<EnumSettingValueVO> GetValidSplRangeValues()
    {
      var ranges = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Spl);
      return ConvertToEnumSettings(ranges);
    }

    private List<EnumSettingValueVO> GetValidGainRangeValues()
    {
      var ranges = _rangeProvider.GetRangeOptionsByRangeType(RangeType.Gain);
      return ConvertToEnumSettings(ranges);
    }

    // Converts each provider range in the order given, using the same text for value and label
    // plus a RangeData copy of its bounds and flag. An empty input gives an empty list. ToList
    // runs the query once, so later changes to the source are not seen.
    private List<EnumSettingValueVO> ConvertToEnumSettings(IEnumerable<Range> ranges)
    {
      return ranges.Select(x =>
                             new EnumSettingValueVO(GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                                                    GetRangeString(x.LowerBound, x.UpperBound, x.IsAutomatic),
                                                    new RangeData {HigherValue = x.UpperBound, LowerValue = x.LowerBound, IsAutomatic = x.IsAutomatic}))
                   .ToList();
    }

    // When isAutomatic is true the bounds are ignored and the localized automatic text is
    // returned. Otherwise the bounds fill RangeDispalyFormat; for example (-10, 120, false) gives
    // "-10...120 dB". string.Format uses the current culture when it formats the numbers.
    public string GetRangeString(int lower, int higher, bool isAutomatic)
    {
      if(isAutomatic)
      {
        return Lang.AutomaticString();
      }
      return string.Format(RangeDispalyFormat, lower, higher);
    }

    // The severity default is six SeverityOverlayBoundary entries whose bounds chain without gaps:
    // -10 to 25, 25 to 40, 40 to 56, 56 to 70, 70 to 90 and 90 to 200. Their third number runs
    // from 1 to 6. Only the last entry has true as its fifth argument, and only the Mild entry
    // passes an extra argument, 5.
    private ReportElementSettingsVO GetDefaultSettings()
    {
      // Each range key is written twice, once as a string holding GetRangeString's text and once
      // as complex XML holding a RangeData. Both come from the same lower, upper and automatic
      // triple, so they agree; changing a default range means changing both calls and the matching
      // GetDefault...RangeValue method.
      return new ReportElementSettingsVO(ElementType, ElementVersion).SetStringSetting("EarState", Ear.LeftAndRight.ToString())
                                                                      .SetBooleanSetting("ShowIfContentKey", false)
                                                                      .SetStringSetting("Scale", Scale.Rearfield.ToString())
                                                                      .SetStringSetting("RearGraphGainRange", GetRangeString(0, 0, true))
                                                                      .SetStringSetting("RearGraphHLRange", GetRangeString(-10, 120, false))
                                                                      .SetStringSetting("RearGraphSPLRange", GetRangeString(0, 140, false))
                                                                      .SetStringSetting("FreeCompressionRatioSetting", CompressionRatioResolution.OneOctave.ToString())
                                                                      .SetStringSetting("FittingMode", FittingMode.Wdrc.ToString())
                                                                      .SetStringSetting("FrequencyWeighting", FrequencyWeighting.NoFrequencyWeighting.ToString())
                                                                      .SetColorSetting("FreeStyleCurve1Color", "#9400D3")
                                                                      .SetColorSetting("FreeStyleCurve2Color", "#FF8C00")
                                                                      .SetColorSetting("FreeStyleCurve3Color", "#87CEFA")
                                                                      .SetColorSetting("FreeStyleCurve4Color", "#008000")
                                                                      .SetColorSetting("FreeStyleCurve5Color", "#FF69B4")
                                                                      .SetColorSetting("FreeStyleCurve6Color", "#FFFF00")
                                                                      .SetBooleanSetting("FreeStyleCurve1Visibility", true)
                                                                      .SetBooleanSetting("FreeStyleCurve2Visibility", true)
                                                                      .SetBooleanSetting("FreeStyleCurve3Visibility", true)
                                                                      .SetBooleanSetting("FreeStyleCurve4Visibility", true)
                                                                      .SetBooleanSetting("FreeStyleCurve5Visibility", true)
                                                                      .SetBooleanSetting("FreeStyleCurve6Visibility", true)
                                                                      .SetBooleanSetting("ShowPercentileSettingKey", false)
                                                                      .SetBooleanSetting("ShowPeakCurveSettingKey", false)
                                                                      .SetBooleanSetting("ShowReferenceCurveSettingKey", false)
                                                                      .SetBooleanSetting("ShowCompressionRatioSettingKey", false)
                                                                      .SetBooleanSetting("ShowReferencedAudiogramSettingKey", false)
                                                                      .SetBooleanSetting("ShowUnusableAreaSettingKey", false)
                                                                      .SetBooleanSetting("ShowTinnitusSettingKey", false)
                                                                      .SetBooleanSetting("ShowSpeechBananaSettingKey", false)
                                                                      .SetBooleanSetting("ShowCustomizedSettingKey", false)
                                                                      .SetBooleanSetting("ShowPictureSettingKey", false)
                                                                      .SetBooleanSetting("ShowSpeechLettersSettingKey", false)
                                                                      .SetBooleanSetting("ShowSeveritySettingKey", false)
                                                                      .SetTranslatableSetting("GraphYAxisCaption", string.Empty)
                                                                      .SetTranslatableSetting("GraphXAxisCaption", string.Empty)
                                                                      .SetDoubleSetting("PictureSizeSettingKey", 10)
                                                                      .SetDoubleSetting("SpeechLettersSize", 10)
                                                                      .SetStringSetting("FreeStyleCurveSetting", CurveStyle.Smooth.ToString())
                                                                      .SetComplexXmlSetting("RearGraphGainRange", GetDefaultRange(0, 0, true))
                                                                      .SetComplexXmlSetting("RearGraphHLRange", GetDefaultRange(-10, 120, false))
                                                                      .SetComplexXmlSetting("RearGraphSPLRange", GetDefaultRange(0, 140, false))
                                                                      .SetComplexXmlSetting("SeveritySettingKey", new[]
                                                                      {
                                                                        new SeverityOverlayBoundary(Lang.SeverityNormal(), -10, 25, 1, false),
                                                                        new SeverityOverlayBoundary(Lang.SeverityMild(), 25, 40, 2, false, 5),
                                                                        new SeverityOverlayBoundary(Lang.SeverityModerate(), 40, 56, 3, false),
                                                                        new SeverityOverlayBoundary(Lang.SeverityModerateToSevere(), 56, 70, 4, false),
                                                                        new SeverityOverlayBoundary(Lang.SeveritySever(), 70, 90, 5, false),
                                                                        new SeverityOverlayBoundary(Lang.SeverityProfound(), 90, 200, 6, true)
                                                                      });

    }

    // Builds only the RangeData part that GetEnumSettingForRange also builds. It is used for the
    // XML form of the range defaults.
    private RangeData GetDefaultRange(int lower, int upper, bool isAutomatic = false)
    {
      return new RangeData
      {
        HigherValue = upper,
        LowerValue = lower,
        IsAutomatic = isAutomatic
      };
    }
    // Gives the two frequency weighting options. The order matters, because the editor takes the
    // first element, NoFrequencyWeighting, as its default.
    private EnumSettingValueVO[] GetValidFrequencyWeighting()
    {
      return new List<EnumSettingValueVO>
      {
        new EnumSettingValueVO(FrequencyWeighting.NoFrequencyWeighting.ToString(), Lang.FrequencyWeighting_None()),
        new EnumSettingValueVO(FrequencyWeighting.AWeighting.ToString(), Lang.FrequencyWeighting_AWeighting())
      }.ToArray();
    }

    // Like the factory fields below it, this is assigned only in the constructor and read by the
    // Register methods.
    private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
    private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
    private IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingFactory;
    private IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingEditorDefintionFactory;
    private readonly IObjectFactory<ISeveritySettingsEditorDefinition> _severitySettingEditorDefinitionFactory;
    // Queried once per range editor registration with RangeType.Hl, Spl or Gain.
    private readonly IRangeProvider _rangeProvider;
    // Used only for the axis caption editor. It is distinct from the translatable factory given to
    // the base class, even though both have the same type.
    private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingFactory;
  }
}
