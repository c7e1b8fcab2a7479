using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IxbeVel.Immittance.Reporting.Properties
{
    /// <summary>
    ///     Strongly typed access to the localized strings of the reporting module.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IxbeVel.Immittance.Reporting.Properties.Resource", typeof(Resource).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        private static string Get(string key) => ResourceManager.GetString(key, resourceCulture);

        internal static string AdmittanceUnitDescription => Get(nameof(AdmittanceUnitDescription));
        internal static string AdmittanceUnitName => Get(nameof(AdmittanceUnitName));
        internal static string BaselineCompensatedScaleDescription => Get(nameof(BaselineCompensatedScaleDescription));
        internal static string BaselineCompensatedScaleName => Get(nameof(BaselineCompensatedScaleName));
        internal static string ConponentCompensated => Get(nameof(ConponentCompensated));
        internal static string DecayShowDescription => Get(nameof(DecayShowDescription));
        internal static string DecayShowName => Get(nameof(DecayShowName));
        internal static string DecayTableElementName => Get(nameof(DecayTableElementName));
        internal static string ETFPGraphElementName => Get(nameof(ETFPGraphElementName));
        internal static string EtfpGraphPressureScale => Get(nameof(EtfpGraphPressureScale));
        internal static string EtfpGraphPressureScaleDescription => Get(nameof(EtfpGraphPressureScaleDescription));
        internal static string ETFPOpeningTableElementName => Get(nameof(ETFPOpeningTableElementName));
        internal static string ImmittanceCategoryName => Get(nameof(ImmittanceCategoryName));
        internal static string ImmittanceCurvesPerSide => Get(nameof(ImmittanceCurvesPerSide));
        internal static string ImmittanceCurvesPerSideDescription => Get(nameof(ImmittanceCurvesPerSideDescription));
        internal static string ImmittanceMeasurementDateTimeElementName => Get(nameof(ImmittanceMeasurementDateTimeElementName));
        internal static string ImmittanceMeasurementTime => Get(nameof(ImmittanceMeasurementTime));
        internal static string ImmittanceOtoflexCategoryName => Get(nameof(ImmittanceOtoflexCategoryName));
        internal static string NonBaselineCompensatedScaleDescription => Get(nameof(NonBaselineCompensatedScaleDescription));
        internal static string NonBaselineCompensatedScaleName => Get(nameof(NonBaselineCompensatedScaleName));
        internal static string Norm1000Description => Get(nameof(Norm1000Description));
        internal static string Norm1000DisplayName => Get(nameof(Norm1000DisplayName));
        internal static string Norm226Description => Get(nameof(Norm226Description));
        internal static string Norm226DisplayName => Get(nameof(Norm226DisplayName));
        internal static string Norm678Description => Get(nameof(Norm678Description));
        internal static string Norm678DisplayName => Get(nameof(Norm678DisplayName));
        internal static string Norm800Description => Get(nameof(Norm800Description));
        internal static string Norm800DisplayName => Get(nameof(Norm800DisplayName));
        internal static string NormShowDescription => Get(nameof(NormShowDescription));
        internal static string NormShowName => Get(nameof(NormShowName));
        internal static string Off => Get(nameof(Off));
        internal static string On => Get(nameof(On));
        internal static string OtoflexETFPOpeningTableElementName => Get(nameof(OtoflexETFPOpeningTableElementName));
        internal static string ProbeToneDescription => Get(nameof(ProbeToneDescription));
        internal static string ProbeToneName => Get(nameof(ProbeToneName));
        internal static string ReflexRightLeft => Get(nameof(ReflexRightLeft));
        internal static string ReflexRightLeftDescription => Get(nameof(ReflexRightLeftDescription));
        internal static string ReflexScreeningDeflectionTable => Get(nameof(ReflexScreeningDeflectionTable));
        internal static string ReflexScreeningTable => Get(nameof(ReflexScreeningTable));
        internal static string ReflexThresholdDeflectionTable => Get(nameof(ReflexThresholdDeflectionTable));
        internal static string ReflexThresholdTable => Get(nameof(ReflexThresholdTable));
        internal static string SaUnit => Get(nameof(SaUnit));
        internal static string ScaleBasedOnContentOnly => Get(nameof(ScaleBasedOnContentOnly));
        internal static string ScaleBasedOnContentOnlyDescription => Get(nameof(ScaleBasedOnContentOnlyDescription));
        internal static string ScUnit => Get(nameof(ScUnit));
        internal static string ShowOnlyIfContent_Description => Get(nameof(ShowOnlyIfContent_Description));
        internal static string ShowOnlyIfContent_DisplayName => Get(nameof(ShowOnlyIfContent_DisplayName));
        internal static string SideBoth => Get(nameof(SideBoth));
        internal static string SideDescription => Get(nameof(SideDescription));
        internal static string SideLeft => Get(nameof(SideLeft));
        internal static string SideName => Get(nameof(SideName));
        internal static string SideRight => Get(nameof(SideRight));
        internal static string TableSideDescription => Get(nameof(TableSideDescription));
        internal static string TableSideName => Get(nameof(TableSideName));
        internal static string TnmdOpenDialogFilter => Get(nameof(TnmdOpenDialogFilter));
        internal static string TnmdOpenDialogTitle => Get(nameof(TnmdOpenDialogTitle));
        internal static string TympCompareElementName => Get(nameof(TympCompareElementName));
        internal static string TympGraphAutoScaleDescription => Get(nameof(TympGraphAutoScaleDescription));
        internal static string TympGraphAutoScaleName => Get(nameof(TympGraphAutoScaleName));
        internal static string TympGraphElementName => Get(nameof(TympGraphElementName));
        internal static string TympGraphUseBaselineCompensationDescription => Get(nameof(TympGraphUseBaselineCompensationDescription));
        internal static string TympGraphUseBaselineCompensationName => Get(nameof(TympGraphUseBaselineCompensationName));
        internal static string TympTable => Get(nameof(TympTable));
        internal static string TympTableDynamic => Get(nameof(TympTableDynamic));
        internal static string TympTableDynamicDescription => Get(nameof(TympTableDynamicDescription));
        internal static string TympTableDynamicMaxRowsDescription => Get(nameof(TympTableDynamicMaxRowsDescription));
        internal static string TympTableDynamicMaxRowsName => Get(nameof(TympTableDynamicMaxRowsName));
        internal static string TympTableDynamicSideBoth => Get(nameof(TympTableDynamicSideBoth));
        internal static string TympTableDynamicSideLeft => Get(nameof(TympTableDynamicSideLeft));
        internal static string TympTableDynamicSideName => Get(nameof(TympTableDynamicSideName));
        internal static string TympTableDynamicSideRight => Get(nameof(TympTableDynamicSideRight));
        internal static string TympTableEx => Get(nameof(TympTableEx));
        internal static string ViewModeAuto => Get(nameof(ViewModeAuto));
        internal static string ViewModeContra => Get(nameof(ViewModeContra));
        internal static string ViewModeDescription => Get(nameof(ViewModeDescription));
        internal static string ViewModeIpsi => Get(nameof(ViewModeIpsi));
        internal static string ViewModeName => Get(nameof(ViewModeName));
        internal static string YAxisUnitDescription => Get(nameof(YAxisUnitDescription));
        internal static string YAxisUnitName => Get(nameof(YAxisUnitName));
        internal static string YRecorderTable => Get(nameof(YRecorderTable));
    }
}
