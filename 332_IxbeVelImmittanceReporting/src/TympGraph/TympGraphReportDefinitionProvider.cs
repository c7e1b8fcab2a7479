/*
 * Describes a tympanogram graph report element to the report builder. It gives the element type,
 * version and category, and creates the element view model through an injected factory. It also
 * declares default values for the element's settings and registers an editor for each of them.
 * GetElementDefinitions and RegisterSettingsEditors refer to settings through the same public key
 * constants, so both must agree on every key string. Norm-area choices are read from the normative
 * data provider each time editors are registered. Side, scale and baseline-compensation choices
 * come from fixed helper lists. The order of editors is taken from the SettingsOrder enum, not
 * from the order of registration calls.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using static IxbeVel.Immittance.Reporting.ReportingCommon;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    /// <summary>
    /// The class is registered as an implementation of both provider interfaces.
    /// </summary>
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class TympGraphReportDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Used by GetRangeString to show each bound with one decimal place, so 3 is shown as 3.0.
        /// </summary>
        private const string ScaleDispalyFormat = "{0:0.0} / {1:0.0}";

        private readonly IObjectFactory<TympGraphReportVM> _factory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IFileOpenSettingEditorDefinition> _fileOpenSettingEditorDefinitionFactory;
        private readonly IDialogService _dialogService;
        private readonly ITympNormativeDataProvider _tympNormDataProvider;

        public const string ElementTypeName = "TympGraphReportElement";

        /// <summary>
        /// The constructor only stores dependencies. The base class receives the element display
        /// name, the bool editor factory and the show-only-if-content display texts.
        /// </summary>
        public TympGraphReportDefinitionProvider(
            IObjectFactory<TympGraphReportVM> factory, 
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, 
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorDefinitionFactory,
            IObjectFactory<IIntSettingEditorDefinition> intSettingEditorDefinitionFactory, 
            IDialogService dialogService, 
            IObjectFactory<IFileOpenSettingEditorDefinition> fileOpenSettingEditorDefinitionFactory,
            ITympNormativeDataProvider tympNormDataProvider)
            : base(Resource.TympGraphElementName, 
                   boolSettingEditorDefinitionFactory,
                   Resource.ShowOnlyIfContent_DisplayName, 
                   Resource.ShowOnlyIfContent_Description)
        {
            _factory = factory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _enumSettingEditorDefinitionFactory = enumSettingEditorDefinitionFactory;
            _intSettingEditorDefinitionFactory = intSettingEditorDefinitionFactory;
            _dialogService = dialogService;
            _fileOpenSettingEditorDefinitionFactory = fileOpenSettingEditorDefinitionFactory;
            _tympNormDataProvider = tympNormDataProvider;
        }

        /// <summary>
        /// Each call asks the factory for an instance. This provider keeps no reference to the
        /// instances it creates.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Ranks cast to int and passed as the order argument of RegisterSettingsEditor. Ear is 0
        /// and YAxisUnit is 12. Inserting a member shifts the rank of every member after it.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            Autoscale,
            AutoscaleBasedOnVisibleContent,
            BaselineCompensation,
            ScaleBaselineCompensated,
            ScaleNonBaselineCompensated,
            ShowNormArea,
            NormArea226Hz,
            NormArea678Hz,
            NormArea800Hz,
            NormArea1000Hz,
            CurvesPerSide,
            YAxisUnit
        }

        /// <summary>
        /// Setting keys used both when storing defaults in GetElementDefinitions and when
        /// registering editors. A setting gets both its default and its editor only if the two
        /// places use the same string.
        /// </summary>
        public const string NormArea226Key = "NormArea226Key";
        public const string NormArea678Key = "NormArea678Key";
        public const string NormArea800Key = "NormArea800Key";
        public const string NormArea1000Key = "NormArea1000Key";
        public const string ShowNormAreaKey = "ShowNormAreaKey";
        public const string SideKey = "SideKey";
        public const string CurvesPerSideKey = "CurvesPerSideKey";
        public const string ScaleBasedOnContentOnlyKey = "ScaleBasedOnContentOnlyKey";
        public const string YAxisUnitKey = "YAxisUnitKey";
        /// <summary>
        /// This is the key returned by SettingKey.
        /// </summary>
        public const string ShowOnlyIfContent = "ShowOnlyIfContent";

        /// <summary>
        /// The string to use as the default value for norm settings
        /// </summary>
        private readonly string defNormArea;

        /// <summary>
        /// Key used to look up setting for the baseline compensated scale
        /// </summary>
        public const string BaselineCompensatedScaleKey = "BaselineCompensationScale";

        /// <summary>
        /// Key used to look up setting for the non-baseline compensated scale
        /// </summary>
        public const string NonBaselineCompensatedScaleKey = "NonBaselineCompensationScale";

        /// <summary>
        /// Key used to look up setting for auto scale
        /// </summary>
        public const string AutoScaleKey = "Autoscale";

        /// <summary>
        /// Key used to look up setting for baseline compensation
        /// </summary>
        public const string BaselineCompensationKey = "BaselineCompensation";

        /// <summary>
        /// The side to show (left, right or both).
        /// </summary>
        private readonly string _defSide = ReportingCommon.ImmittanceReportSide.Both.ToString();

        /// <summary>
        /// The default number of curves per side
        /// </summary>
        private const int _defCurvesPerSide = 1;

        /// <summary>
        /// Default setting for automatically scaling again only based on visible/non hidden curves
        /// </summary>
        private const bool _defScaleBasedOnContentOnly = false;

        /// <summary>
        /// The default Y-axis unit text. It is stored as the translatable setting's default and
        /// also passed as the editor's initial value.
        /// </summary>
        private const string _defYAxisUnit = "mmho";

        public override string ElementType
        {
            get
            {
                return ElementTypeName;
            }
        }

        /// <summary>
        /// Passed to ReportElementSettingsVO together with ElementTypeName in
        /// GetElementDefinitions.
        /// </summary>
        public override int ElementVersion
        {
            get
            {
                return 3;
            }
        }

        public override string Tag
        {
            get
            {
                return Resource.ImmittanceCategoryName;
            }
        }

        public override string SettingKey
        {
            get
            {
                return ShowOnlyIfContent;
            }
        }

        /// <summary>
        /// Builds the defaults by chaining setters on one ReportElementSettingsVO. The four norm
        /// areas share defNormArea, and the norm overlay is shown. The side is Both with one curve
        /// per side. Scale-based-on-content-only is false and autoscale is true. The fixed scales
        /// are Range1500To3000 with baseline compensation and Range3000To6000 without it, and
        /// baseline compensation is ON. Enum values are stored as their ToString names.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return (new ReportElementSettingsVO(ElementTypeName, ElementVersion))
                .SetStringSetting(NormArea226Key, defNormArea)
                .SetStringSetting(NormArea678Key, defNormArea)
                .SetStringSetting(NormArea800Key, defNormArea)
                .SetStringSetting(NormArea1000Key, defNormArea)
                .SetBooleanSetting(ShowNormAreaKey, true)
                .SetStringSetting(SideKey, _defSide)
                .SetIntSetting(CurvesPerSideKey, _defCurvesPerSide)
                .SetBooleanSetting(ScaleBasedOnContentOnlyKey, _defScaleBasedOnContentOnly)
                .SetTranslatableSetting(YAxisUnitKey, _defYAxisUnit)
                .SetStringSetting(BaselineCompensatedScaleKey, VerticalTympScale.Range1500To3000.ToString())
                .SetStringSetting(NonBaselineCompensatedScaleKey, VerticalTympScale.Range3000To6000.ToString())
                .SetBooleanSetting(AutoScaleKey, true)
                .SetStringSetting(BaselineCompensationKey, BaselineCompensation.ON.ToString());
        }

        /// <see cref="IReportElementDefinitionProvider.RegisterSettingsEditors"/>
        public override void RegisterSettingsEditors(
            IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs the base registration before this class adds its own editors.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            //Create the Norm Options Overlay
            IEnumerable<ITympNormDataOverlay> normOverlayOptions =
                _tympNormDataProvider.GetNormDataOptions();

            // If the provider returns null, all four norm-area editors are skipped. The
            // show-norm-area editor below is still registered.
            if (normOverlayOptions != null)
            {
                var normDatas = new List<EnumSettingValueVO>();
                // Each overlay becomes one option. Its Title is the stored value, or empty when
                // null, and also the label, or StringResources.None when null. The payload is a
                // new TympNormDataOverlay built from new lists holding the polygon and median
                // points. A null point list stays null.
                normDatas.AddRange(normOverlayOptions.Select(t =>
                    new EnumSettingValueVO(t.Title ?? string.Empty,
                                           t.Title ?? StringResources.None,
                        new TympNormDataOverlay(
                            t.NormPolygonPoints != null
                                ? new List<System.Windows.Point>(t.NormPolygonPoints)
                                : null,
                            t.MedianPoints != null
                                ? new List<System.Windows.Point>(t.MedianPoints)
                                : null,
                            t.Title))

                ));

                // FirstOrDefault passes null as the default option when the provider returned an
                // empty sequence. Each of the four editors gets its own array from ToArray, but
                // the EnumSettingValueVO objects inside are shared between them.
                var SettingDef226 = _enumSettingEditorDefinitionFactory.CreateInstance();
                SettingDef226.Initialize(NormArea226Key,
                    Resource.Norm226DisplayName,
                    Resource.Norm226Description,
                    normDatas.FirstOrDefault(),
                    true,
                    normDatas.ToArray());
                // Registered with rank 7. The 678, 800 and 1000 Hz editors follow with ranks 8, 9
                // and 10.
                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef226, (int)SettingsOrder.NormArea226Hz);

                var SettingDef678 = _enumSettingEditorDefinitionFactory.CreateInstance();
                SettingDef678.Initialize(NormArea678Key,
                    Resource.Norm678DisplayName,
                    Resource.Norm678Description,
                    normDatas.FirstOrDefault(),
                    true,
                    normDatas.ToArray());
                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef678, (int)SettingsOrder.NormArea678Hz);

                var SettingDef800 = _enumSettingEditorDefinitionFactory.CreateInstance();
                SettingDef800.Initialize(NormArea800Key,
                    Resource.Norm800DisplayName,
                    Resource.Norm800Description,
                    normDatas.FirstOrDefault(),
                    true,
                    normDatas.ToArray());
                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef800, (int)SettingsOrder.NormArea800Hz);

                var SettingDef1000 = _enumSettingEditorDefinitionFactory.CreateInstance();
                SettingDef1000.Initialize(NormArea1000Key,
                    Resource.Norm1000DisplayName,
                    Resource.Norm1000Description,
                    normDatas.FirstOrDefault(),
                    true,
                    normDatas.ToArray());
                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef1000, (int)SettingsOrder.NormArea1000Hz);
            }

            {
                // Editor for ShowNormAreaKey, whose stored default in GetElementDefinitions is
                // true.
                IBoolSettingEditorDefinition SettingDef =
                   _boolSettingEditorDefinitionFactory.CreateInstance();

                SettingDef.Initialize(ShowNormAreaKey,
                            Resource.NormShowName,
                            Resource.NormShowDescription,
                            false,
                            true);

                editorDefinitionRegistrator
                    .RegisterSettingsEditor(SettingDef, (int)SettingsOrder.ShowNormArea);
            }
            //Left / right / both
            {
                IStringAsEnumSettingEditorDefinition SettingDef =
                    _enumSettingEditorDefinitionFactory.CreateInstance();
                // GetPossibleSides lists Left, Right and Both in that order. First() therefore
                // passes Left as this editor's default argument, while GetElementDefinitions
                // stores Both.
                var optionsSide = GetPossibleSides();

                SettingDef.Initialize(SideKey,
                                      Resource.SideName,
                                      Resource.SideDescription,
                                      optionsSide.First(),
                                      optionsSide.ToArray());

                // Rank 0 places this editor first, even though it is registered after the norm
                // editors.
                editorDefinitionRegistrator.
                    RegisterSettingsEditor(SettingDef, (int)SettingsOrder.Ear);
            }
            //Y-Axis title
            {
                ITranslatableSettingEditorDefinition SettingDef = _translatableEditorDefinitionFactory.
                    CreateInstance();
                // The initial value is the same "mmho" string that GetElementDefinitions stores.
                SettingDef.Initialize(YAxisUnitKey,
                    Resource.YAxisUnitName,
                    Resource.YAxisUnitDescription,
                    _defYAxisUnit);
                editorDefinitionRegistrator.
                    RegisterSettingsEditor(SettingDef, (int)SettingsOrder.YAxisUnit);
            }
            //Curves per side (maximum does not have a limit)
            {
                IIntSettingEditorDefinition SettingDef = _intSettingEditorDefinitionFactory.
                    CreateInstance();
                // The default of 1 is passed as both the fourth and the fifth argument, followed
                // by int.MaxValue as the last.
                SettingDef.Initialize(CurvesPerSideKey,
                                        Resource.ImmittanceCurvesPerSide,
                                        Resource.ImmittanceCurvesPerSideDescription,
                                        _defCurvesPerSide,
                                        _defCurvesPerSide,
                                        int.MaxValue);
                editorDefinitionRegistrator.
                    RegisterSettingsEditor(SettingDef, (int)SettingsOrder.CurvesPerSide);
            }
            //Scale based on visible content only
            {
                IBoolSettingEditorDefinition SettingDef = _boolSettingEditorDefinitionFactory.
                    CreateInstance();
                // The initial value false matches the default stored under
                // ScaleBasedOnContentOnlyKey.
                SettingDef.Initialize(ScaleBasedOnContentOnlyKey,
                    Resource.ScaleBasedOnContentOnly,
                    Resource.ScaleBasedOnContentOnlyDescription,
                    _defScaleBasedOnContentOnly);

                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef,
                    (int)SettingsOrder.AutoscaleBasedOnVisibleContent);
            }
            //Scale static baseline compensated
            {
                IStringAsEnumSettingEditorDefinition SettingDef = _enumSettingEditorDefinitionFactory.
                    CreateInstance();
                // A new list of four scales. First() is Range1500To3000, which matches the stored
                // default for this key.
                var optionsBaselineY = GetAllPossibleScales();

                SettingDef.Initialize(BaselineCompensatedScaleKey,
                                      Resource.BaselineCompensatedScaleName,
                                      Resource.BaselineCompensatedScaleDescription,
                                      optionsBaselineY.First(),
                                      true,
                                      optionsBaselineY.ToArray());

                editorDefinitionRegistrator.
                    RegisterSettingsEditor(SettingDef, (int)SettingsOrder.ScaleBaselineCompensated);

            }
            //Scale static non-baseline compensated
            {
                IStringAsEnumSettingEditorDefinition SettingDef = _enumSettingEditorDefinitionFactory.
                    CreateInstance();
                // GetAllPossibleScales is called again, giving a separate list. First() is still
                // Range1500To3000, whereas GetElementDefinitions stores Range3000To6000 for this
                // key.
                var optionsNonBaselineY = GetAllPossibleScales();

                SettingDef.Initialize(NonBaselineCompensatedScaleKey,
                                      Resource.NonBaselineCompensatedScaleName,
                                      Resource.NonBaselineCompensatedScaleDescription,
                                      optionsNonBaselineY.First(),
                                      true,
                                      optionsNonBaselineY.ToArray());

                editorDefinitionRegistrator.
                    RegisterSettingsEditor(SettingDef, (int)SettingsOrder.ScaleNonBaselineCompensated);

            }

            //Auto scale
            {
                IBoolSettingEditorDefinition SettingDef = _boolSettingEditorDefinitionFactory.
                    CreateInstance();

                SettingDef.Initialize(AutoScaleKey,
                                      Resource.TympGraphAutoScaleName,
                                      Resource.TympGraphAutoScaleDescription,
                                      true,
                                      true);

                // Rank 1 places this editor right after the side editor.
                editorDefinitionRegistrator.RegisterSettingsEditor(SettingDef, (int)SettingsOrder.Autoscale);
            }
            //Baseline compensation
            {
                IStringAsEnumSettingEditorDefinition baslineCompensationSetting =
                    _enumSettingEditorDefinitionFactory.CreateInstance();
                // The options are ON, OFF and COMPONENTCOMPENSATED. First() is ON, the same value
                // GetElementDefinitions stores.
                var optionsBaselineCompensation = GetPossibleBaslineCompensationValues();

                baslineCompensationSetting.Initialize(
                    BaselineCompensationKey,
                    Resource.TympGraphUseBaselineCompensationName,
                    Resource.TympGraphUseBaselineCompensationDescription,
                    optionsBaselineCompensation.First(),
                    true,
                    optionsBaselineCompensation.ToArray());

                editorDefinitionRegistrator.RegisterSettingsEditor(baslineCompensationSetting,
                                                                    (int)SettingsOrder.BaselineCompensation);
            }
        }

        #region Helper methods

        /// <summary>
        /// Returns a new list on each call, ordered Left, Right, Both. The values are the enum
        /// names and the labels come from resources.
        /// </summary>
        private List<EnumSettingValueVO> GetPossibleSides()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(ImmittanceReportSide.Left.ToString(), Resource.SideLeft),
                new EnumSettingValueVO(ImmittanceReportSide.Right.ToString(), Resource.SideRight),
                new EnumSettingValueVO(ImmittanceReportSide.Both.ToString(), Resource.SideBoth),
            };
        }

        /// <summary>
        /// The values are BaselineCompensation enum names, such as "ON". This is the same form
        /// GetElementDefinitions stores.
        /// </summary>
        private List<EnumSettingValueVO> GetPossibleBaslineCompensationValues()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(BaselineCompensation.ON.ToString(), Resource.On),
                new EnumSettingValueVO(BaselineCompensation.OFF.ToString(), Resource.Off),
                new EnumSettingValueVO(BaselineCompensation.COMPONENTCOMPENSATED.ToString(), Resource.ConponentCompensated),
            };
        }
        /// <summary>
        /// Four VerticalTympScale options. Each value is the enum name, and each label is built by
        /// GetRangeString. For example, (6, 12) gives "6.0 / 12.0" in an English culture.
        /// </summary>
        private List<EnumSettingValueVO> GetAllPossibleScales()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(VerticalTympScale.Range1500To3000.ToString(),
                                        GetRangeString(1.5, 3)),
                new EnumSettingValueVO(VerticalTympScale.Range3000To6000.ToString(),
                                        GetRangeString(3, 6)),
                new EnumSettingValueVO(VerticalTympScale.Range6000To12000.ToString(),
                                        GetRangeString(6, 12)),
                new EnumSettingValueVO(VerticalTympScale.Range9000To18000.ToString(),
                                        GetRangeString(9, 18)),
            };
        }

        /// <summary>
        /// Formats with the current culture, so the decimal separator follows the user's locale.
        /// For example, 1.5 and 3 give "1.5 / 3.0" in en-US and "1,5 / 3,0" in de-DE.
        /// </summary>
        private string GetRangeString(double upperBound226Hz, double upperBound1000Hz)
        {
            return string.Format(CultureInfo.CurrentCulture, ScaleDispalyFormat, 
                upperBound226Hz, upperBound1000Hz);
        }
        #endregion
    }
}
