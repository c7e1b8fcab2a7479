/*
 * Provides the response legend for a report: a header label, a header background and six sample
 * symbols. There is one symbol for each response type in plain and masked form. The constructor
 * only stores its dependencies and a new InstanceId. Initialize must run before the header brush
 * and symbols exist; it first reads the header colour from global configuration, then asks the
 * symbol provider for the symbols. Size limits are fixed, and neither Initialize nor
 * SettingsUpdated reads the settings passed in.
 */
using System;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.PediatricPresentation.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricLegendTable
{
    [RegisterTypeAttribute(typeof(IPediatricLegendTableViewModel))]
    [RegisterResourceAttribute(@"ViewModel\PediatricLegendTable\Resources.xaml")]
    [GenerateLangText("PediatricLegendTable", "Pediatric Legend Table")]
    [GenerateLangText("HeaderLabel", "Response Legend")]
    public class PediatricLegendTableViewModel : ViewModelBase, IPediatricLegendTableViewModel
    {
        /// <summary>
        /// Fixed minimum size of the element: 160 wide by 90 high.
        /// </summary>
        private const Double MIN_HEIGHT = 90;
        private const Double MIN_WIDTH = 160;
        /// <summary>
        /// OriginalHeight and OriginalWidth both return NaN rather than a size.
        /// </summary>
        private const Double ORIGINAL_HEIGHT = Double.NaN;
        private const Double ORIGINAL_WIDTH = Double.NaN;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly IPediatricSymbolProvider _pediatricXamlSymbolProvider;

        /// <summary>
        /// Both dependencies are stored as given; a new Guid gives each instance its own
        /// InstanceId.
        /// </summary>
        public PediatricLegendTableViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                             IPediatricSymbolProvider pediatricXamlSymbolProvider)
        {
            InstanceId = Guid.NewGuid();
            _configurationRepository = configurationRepository;
            _pediatricXamlSymbolProvider = pediatricXamlSymbolProvider;
        }

        /// <summary>
        /// Stays unset if the configuration lookup does not return IGlobalConfigurationModels.
        /// </summary>
        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// These are plain auto-properties filled only by LoadSymbols, unlike HeaderBackground,
        /// which goes through SetValue.
        /// </summary>
        public ISymbol PositiveResponseSymbol { get; private set; }
        public ISymbol NegativeResponseSymbol { get; private set; }
        public ISymbol UncertainResponseSymbol { get; private set; }
        public ISymbol PositiveResponseSymbolMasked { get; private set; }
        public ISymbol NegativeResponseSymbolMasked { get; private set; }
        public ISymbol UncertainResponseSymbolMasked { get; private set; }

        /// <summary>
        /// Read from the resources on every get; Lang throws if the key is missing.
        /// </summary>
        public String DisplayName
        {
            get { return Lang.PediatricLegendTable(); }
        }

        public String HeaderLabel
        {
            get { return Lang.HeaderLabel(); }
        }

        /// <summary>
        /// Sets the header brush first, then the symbols; the settings argument is not used.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SetBackgroundBrush();
            LoadSymbols();
        }

        public Guid InstanceId { get; private set; }

        public Double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public Double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public Double OriginalHeight
        {
            get { return ORIGINAL_HEIGHT; }
        }

        public Double OriginalWidth
        {
            get { return ORIGINAL_WIDTH; }
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // No supported configurable properties.
        }

        private void SetBackgroundBrush()
        {
            // The as cast gives null for a missing model or one of another type, and the header
            // brush is then left as it was.
            var globalConfigurationModels = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

            if (globalConfigurationModels != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
            }
        }
     
        /// <summary>
        /// Each call returns a black symbol at 0,0 with a transparent background from the provider;
        /// the second argument selects the masked form.
        /// </summary>
        private void LoadSymbols()
        {
            PositiveResponseSymbol = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Positive, false);
            NegativeResponseSymbol = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Negative, false);
            UncertainResponseSymbol = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Uncertain, false);
            PositiveResponseSymbolMasked = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Positive, true);
            NegativeResponseSymbolMasked = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Negative, true);
            UncertainResponseSymbolMasked = _pediatricXamlSymbolProvider.GetSymbol(PediatricResponseType.Uncertain, true);
        }

        /// <summary>
        /// Reads this view model's localized strings from the assembly's embedded resources and
        /// turns a missing string into an InvalidOperationException.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules",
            "SA1400:AccessModifierMustBeDeclared",
            Justification = "StyleCop does not properly interpret the C# access modifier rules for nested types.")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once per class and bound to this resource base name and this assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                @"IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricLegendTable.PediatricLegendTableViewModel",
                typeof(PediatricLegendTableViewModel).Assembly);
            public static string PediatricLegendTable() { string p = _rm.GetString("PediatricLegendTable"); if (p == null) { throw new InvalidOperationException("Could not find string resource with key: PediatricLegendTable"); } return p; }
public static string HeaderLabel() { string p = _rm.GetString("HeaderLabel"); if (p == null) { throw new InvalidOperationException("Could not find string resource with key: HeaderLabel"); } return p; }
        }
    }
}
