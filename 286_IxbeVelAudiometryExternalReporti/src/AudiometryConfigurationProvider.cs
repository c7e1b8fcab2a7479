/*
 * Turns the audiometry plugin's symbol settings into symbol-configuration commands sent to the
 * messenger. The provider signs up as an external configuration consumer when it is built, and
 * Initialize asks for the plugin configuration through the RequestConfigurationUpdate event.
 * Updates are ignored until one arrives flagged as initial. After that, every matching
 * configuration, and every later symbol style or selection change event on it, rebuilds the user
 * symbol set and sends it as a new command. ParserHelper converts plugin values (dash styles,
 * colours, tenths and hundredths, sorting options) into the audiometry model's types.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Aud.Data.Configuration;
using ParserHelper = IxbeVel.Audiometry.ExternalReportingConfigurationProvider.ParserHelper;

namespace IxbeVel.Audiometry.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// Registered as the IConfigurationProvider for the ABLB configuration model, which
    /// TargetConfiguration names.
    /// </summary>
    [RegisterType(typeof(IConfigurationProvider))]
    public class AblbConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// Key that picks the plugin's configuration out of the pairs passed to
        /// UpdateConfigurations, built from the plugin type's full name.
        /// </summary>
        private static readonly string ConfigurationType = "Config." + typeof(AudPlugin).FullName;

        /// <summary>
        /// Returns a new one-element list on each get, so callers cannot change the stored key.
        /// </summary>
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                return new List<string>
                {
                    ConfigurationType
                };
            }
        }

        private IMessenger _messenger;
        /// <summary>
        /// Set only by an update flagged as initial, and never cleared afterwards.
        /// </summary>
        private bool _initialized;
        bool IConfigurationProvider.Initialized => _initialized;
        ConfigurationModelId IConfigurationProvider.TargetConfiguration => AblbConfigurationId.UniqueId;

        /// <summary>
        /// Registering here means the consumer registry holds this instance from construction on,
        /// before Initialize runs.
        /// </summary>
        public AblbConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            this._messenger = messenger;
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// Raises the request only when a handler is attached. With none, nothing happens and the
        /// provider stays uninitialized.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            if (_requestConfigurationUpdate != null) _requestConfigurationUpdate(this, new BriteMex.Plugin.EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
        }

        private EventHandler<BriteMex.Plugin.EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;

        event EventHandler<BriteMex.Plugin.EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        /// <summary>
        /// Last plugin configuration received. Its change event stays subscribed until a different
        /// instance replaces it.
        /// </summary>
        private IPluginConfiguration _pluginConfiguration;

        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
                _initialized = true;

            // Non-initial updates that arrive before the first initial one are dropped, not
            // queued.
            if (!_initialized) return;
            foreach (KeyValuePair<string, object> kvp in configurations)
            {
                if (kvp.Key == ConfigurationType)
                {
                    // A value of another type throws InvalidCastException here.
                    IPluginConfiguration newValue = (IPluginConfiguration) kvp.Value;
                    // The subscription has to be in place first so that later option changes on
                    // this instance also trigger a rebuild.
                    EnsureUpdates(newValue);
                    UpdateSymbolSelection(newValue.SymbolSelection);
                }
            }
        }

        /// <summary>
        /// Compares by reference, so receiving the same instance again does not add a second
        /// handler. A new instance moves the handler off the old one first, so changes on a
        /// replaced configuration no longer fire.
        /// </summary>
        private void EnsureUpdates(IPluginConfiguration value)
        {
            if (!ReferenceEquals(_pluginConfiguration, value))
            {
                if (_pluginConfiguration != null)
                    _pluginConfiguration.IdentifiedOptionChanged -= _pluginConfiguration_IdentifiedOptionChanged;

                _pluginConfiguration = value;

                _pluginConfiguration.IdentifiedOptionChanged += _pluginConfiguration_IdentifiedOptionChanged;
            }
        }

        /// <summary>
        /// Other notification IDs are ignored. Only the two symbol-related changes rebuild and
        /// resend the symbol definition.
        /// </summary>
        private void _pluginConfiguration_IdentifiedOptionChanged(object sender, BriteMex.Plugin.EventArgs<ConfigNotificationID> e)
        {
            if (e.Value == ConfigNotificationID.SymbolstyleChanged || e.Value == ConfigNotificationID.SymbolselectionChanged)
                UpdateSymbolSelection(_pluginConfiguration.SymbolSelection);
        }

        /// <summary>
        /// Keeps only entries whose key has none of the listed flags fully set (see Contains). For
        /// example, a key containing Masked is dropped even if other bits are present too. Each
        /// call builds a complete definition and sends it, rather than a change list.
        /// </summary>
        private void UpdateSymbolSelection(SymbolDictionary symbolDictionary)
        {
            var userSymbols = symbolDictionary.Where(x =>
                !(x.Key).Contains(Symbols.Norm) &&
                !(x.Key).Contains(Symbols.Ucl) &&
                !(x.Key).Contains(Symbols.Mcl) &&
                !(x.Key).Contains(Symbols.NormNoChange) &&
                !(x.Key).Contains(Symbols.NoChange) &&
                !(x.Key).Contains(Symbols.BothEars) &&
                !(x.Key).Contains(Symbols.Ac) &&
                !(x.Key).Contains(Symbols.Bc) &&
                !(x.Key).Contains(Symbols.MaskedNoChange) &&
                !(x.Key).Contains(Symbols.Masked) &&
                !(x.Key).Contains(Symbols.NoResponse) &&
                !(x.Key).Contains(Symbols.RightOverLeft) &&
                !(x.Key).Contains(Symbols.Freefield) &&
                !(x.Key).Contains(Symbols.Aided) &&
                !(x.Key).Contains(Symbols.Speech));

            AblbSymbolDefinition symbolDefinition = new AblbSymbolDefinition();
            foreach (var userSymbol in userSymbols)
            {
                symbolDefinition.Add(
                    ParseSymbolCondition(userSymbol.Key),
                    ParseSymbolAppearance(userSymbol.Value));
            }

            // A fresh TransactionId is made per send, so each rebuild goes out as a separate
            // transaction.
            AblbSymbolConfigurationCommand command = new AblbSymbolConfigurationCommand(new TransactionId(), AblbConfigurationId.UniqueId, symbolDefinition);
            _messenger.Send(command);
        }

        private AblbSymbolCondition ParseSymbolCondition(Symbols symbols)
        {
            return new AblbSymbolCondition(
                ParseEars(symbols)
                );
        }

        /// <summary>
        /// Matches the whole flag value exactly, so any combination other than exactly RightEar,
        /// LeftEar or BothEars gives Ears.None.
        /// </summary>
        private Ears ParseEars(Symbols symbols)
        {
            switch (symbols)
            {
                case Symbols.RightEar:
                    return Ears.Right;
                case Symbols.LeftEar:
                    return Ears.Left;
                case Symbols.BothEars:
                    return Ears.Right | Ears.Left;
                default:
                    return Ears.None;
            }
        }

        /// <summary>
        /// Converts dash style and colour through ParserHelper, and copies the image file and both
        /// offsets unchanged.
        /// </summary>
        private IxbeVel.Audiometry.Interface.SymbolAppearance ParseSymbolAppearance(BriteMex.Plugin.Aud.Data.Configuration.SymbolAppearance symbolAppearance)
        {
            return new IxbeVel.Audiometry.Interface.SymbolAppearance(
                imageFile: symbolAppearance.ImageFile,
                dashStyle: ParserHelper.ParseDashStyle(symbolAppearance.DashStyle),
                verticalOffset: symbolAppearance.VertOffset,
                horizontalOffset: symbolAppearance.HorOffset,
                color: ParserHelper.ParseColor(symbolAppearance.Color)
                );
        }
    }

    static class ParserHelper
    {
        /// <summary>
        /// Marker for "no value" in the short-encoded plugin numbers, which the parse methods turn
        /// into NaN.
        /// </summary>
        private const short UndefinedValue = -32767;

        /// <summary>
        /// Converts GDI+ dash styles to the matching WPF dash styles. Custom, and any value not
        /// listed, gives null.
        /// </summary>
        internal static System.Windows.Media.DashStyle ParseDashStyle(DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case DashStyle.Dash:
                    return System.Windows.Media.DashStyles.Dash;
                case DashStyle.Dot:
                    return System.Windows.Media.DashStyles.Dot;
                case DashStyle.DashDot:
                    return System.Windows.Media.DashStyles.DashDot;
                case DashStyle.DashDotDot:
                    return System.Windows.Media.DashStyles.DashDotDot;
                case DashStyle.Solid:
                    return System.Windows.Media.DashStyles.Solid;
                case DashStyle.Custom:
                default:
                    return null;
            }
        }

        internal static bool ParseMasked(Symbols symbols)
        {
            return symbols.Contains(Symbols.Masked);
        }

        /// <summary>
        /// True when every bit of testValue is also set in source. For example, source A|B with
        /// testValue A gives true, but testValue A|C gives false.
        /// </summary>
        internal static bool Contains(this Symbols source, Symbols testValue)
        {
            return ((source & testValue) == testValue);
        }

        /// <summary>
        /// Values are tenths. For example, 125 gives 12.5, and -32767 gives NaN.
        /// </summary>
        internal static double ParseDb10(short db10)
        {
            if (db10 == UndefinedValue)
                return double.NaN;

            return db10 / 10.0;
        }

        /// <summary>
        /// The cast keeps only the low 16 bits in the default unchecked context. For example, 70000
        /// becomes 4464, so out-of-range ints do not fail.
        /// </summary>
        internal static double ParseDb10(int db10)
        {
            return ParseDb10((short)db10);
        }

        /// <summary>
        /// Values are hundredths. For example, 2550 gives 25.5, and -32767 gives NaN.
        /// </summary>
        internal static double ParsePct100(short pct100)
        {
            if (pct100 == UndefinedValue)
                return double.NaN;

            return pct100 / 100.0;
        }

        /// <summary>
        /// Copies alpha, red, green and blue one for one from the GDI+ colour to the WPF colour.
        /// </summary>
        internal static System.Windows.Media.Color ParseColor(System.Drawing.Color source)
        {
            return System.Windows.Media.Color.FromArgb(source.A, source.R, source.G, source.B);
        }
        
        /// <summary>
        /// Only SortByAc and SortByBc map to single-column sorting. Every other option falls back
        /// to AcBc.
        /// </summary>
        internal static RowSortingType ParseSortingType(BriteMex.Plugin.Aud.SortingOptions rowSorting)
        {
            RowSortingType retVal = RowSortingType.AcBc;
            switch (rowSorting)
            {
                case BriteMex.Plugin.Aud.SortingOptions.SortByAc:
                    retVal = RowSortingType.Ac;
                    break;
                case BriteMex.Plugin.Aud.SortingOptions.SortByBc:
                    retVal = RowSortingType.Bc;
                    break;
            }
            return retVal;
        }
    }
}
