/*
 * Supplies per-ear symbols and appearances for ABLB graph points. The constructor loads the symbol
 * dictionary from the configuration repository and subscribes to symbol-configuration updates.
 * Each update replaces the dictionary and broadcasts AblbSymbolsUpdatedEvent so listeners can
 * redraw. Both public lookups use the configured dictionary only when preferWyswyg is true and a
 * dictionary exists. Otherwise they fall back to fixed per-ear image ids, and the appearance
 * lookup also falls back to colours.
 */
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface.Events;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.AblbPresentation.Interface;
using IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph;
using IxbeVel.Audiometry.Interface;

using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Audiometry.AblbPresentation
{
    [RegisterType(typeof(IAblbSymbolProvider))]
    public class AblbSymbolProvider : IAblbSymbolProvider
    {
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly IGUIMessenger _messenger;
        private readonly IEmfSymbolProvider _symbolProvider;

        /// <summary>
        /// These image ids are used whenever the dictionary lookup is skipped or finds no entry for
        /// the ear.
        /// </summary>
        private const string DefaultLeftAblbSymbolId = "24.emf";
        private const string DefaultRightAblbSymbolId = "65.emf";

        /// <summary>
        /// This can be null if the configuration holds none, which is why both lookups check it
        /// before calling TryGetValue.
        /// </summary>
        private AblbSymbolDefinition _symbolDefinition;

        public AblbSymbolProvider(IEmfSymbolProvider symbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IGUIMessenger messenger)
        {
            _symbolProvider = symbolProvider;
            _configurationRepository = configurationRepository;
            this._messenger = messenger;
            _messenger.Register<AblbSymbolConfigurationUpdatedEvent>(this, AblbSymbolConfigurationUpdatedEventHandler);

            // The cast throws InvalidCastException if the model stored under this id does not
            // implement IAblbConfiguration.
            var config = (IAblbConfiguration)_configurationRepository.GetConfigurationModel(AblbConfigurationId.UniqueId).Configuration;
            _symbolDefinition = config.SymbolDictionary;
        }

        private void AblbSymbolConfigurationUpdatedEventHandler(AblbSymbolConfigurationUpdatedEvent ev)
        {
            _symbolDefinition = ev.SymbolDictionary;
            // The notification is sent after the dictionary is swapped, so a listener that queries
            // this provider again, such as the graph view model, sees the new symbols.
            _messenger.Send(new AblbSymbolsUpdatedEvent());
        }

        public ISymbol GetSymbol(double frequency, double intensity, Ear ear, double symbolHeight, double symbolWidth, bool preferWyswyg)
        {
            IEmfSymbolVM symbol = null;

            // The lookup key is built from the ear; an Ear other than Left or Right becomes
            // Ears.None.
            if (preferWyswyg && _symbolDefinition != null && _symbolDefinition.TryGetValue(new AblbSymbolCondition(ToEars(ear)), out SymbolAppearance appearance))
            {
                symbol = _symbolProvider.GetEmfSymbolVM(appearance.ImageFile);
            }
            else
            {
                // Any ear that is not Left gets the right-ear default.
                symbol = _symbolProvider.GetEmfSymbolVM(ear == Ear.Left ? DefaultLeftAblbSymbolId : DefaultRightAblbSymbolId);
            }

            // The requested size is written onto the view model returned for this call before it
            // is wrapped with the point's coordinates.
            symbol.Height = symbolHeight;
            symbol.Width = symbolWidth;

            return new AblbSymbol(frequency, intensity, symbol);
        }

        public SymbolAppearance GetSymbolAppearance(double frequency, double intensity, Ear ear, bool preferWyswyg)
        {
            SymbolAppearance appearance = null;

            if (preferWyswyg && _symbolDefinition != null && _symbolDefinition.TryGetValue(new AblbSymbolCondition(ToEars(ear)), out appearance))
            {
                return appearance;
            }

            // The default appearance uses a solid dash style, blue for the left ear and red for
            // any other ear, which matches the fallback stroke colours the graph view model uses.
            return new SymbolAppearance(ear == Ear.Left ? DefaultLeftAblbSymbolId : DefaultRightAblbSymbolId, DashStyles.Solid, 0, 0, ear == Ear.Left ? Colors.Blue : Colors.Red);
        }

        private Ears ToEars(Ear ear)
        {
            if (ear == Ear.Left)
            {
                return Ears.Left;
            }

            if (ear == Ear.Right)
            {
                return Ears.Right;
            }

            return Ears.None;
        }
    }
}
