/*
 * Translates OAE view options supplied from outside into DP-gram configuration commands and sends
 * them through the messenger. The provider registers itself as a consumer of two keyed
 * configuration types. Initialize then asks for them through the RequestConfigurationUpdate event,
 * and the source answers by calling UpdateConfigurations. Each options object that arrives is
 * stored and subscribed to with one shared notification handler, so later property changes are
 * turned into single commands instead of resending everything. Updates are ignored until a batch
 * flagged as initial arrives, and each initial batch ends with an initialization-completed
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands;
using IxbeVel.Oae.SeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using ConfigurationId = BriteMex.Plugin.Oae.Common.Types.ConfigurationId;
using DpCurve = IxbeVel.Oae.DpGramConfigurationModel.Interface.DpCurve;
using DpCurveVisibility = IxbeVel.Oae.ExternalReportingConfigurationProvider.DpCurveVisibility;
using DpPlotPosition = IxbeVel.Oae.DpGramConfigurationModel.Interface.DpPlotPosition;
using DpType = BriteMex.Plugin.Oae.Common.Types.DpType;
using DpSymbolPresentation = BriteMex.Plugin.Oae.Common.Types.DpSymbolPresentation;
using FrequencyPoint = IxbeVel.Oae.DpGramConfigurationModel.Interface.FrequencyPoint;
using HistoricalSelectionOneEar = BriteMex.Plugin.Oae.Common.OaeConfiguration.HistoricalSelectionOneEar;
using NormativeData = IxbeVel.Oae.DpGramConfigurationModel.Interface.NormativeData;
using OaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.OaeViewOptions;
using DpOaeViewOptions = BriteMex.Plugin.Oae.Common.OaeConfiguration.DpOaeViewOptions;
using NormArea = IxbeVel.Oae.DpGramConfigurationModel.Interface.NormArea;

namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// The attribute registers the class with the DI container under IConfigurationProvider, so the
    /// container builds it with the constructor's two dependencies.
    /// </summary>
    [RegisterType(typeof(IConfigurationProvider))]
    public class DpGramConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// These two strings are compared with each configuration key in UpdateConfigurations and
        /// are also the list of types this consumer asks for, so changing one changes both matching
        /// and requesting.
        /// </summary>
        private static readonly string GeneralViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter";
        private static readonly string DpGramViewOptionsType =
            "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpOae";

        private readonly IMessenger _messenger;
        /// <summary>
        /// A plain delegate field stands behind the explicit event accessors, so Initialize can
        /// raise the event directly and can check it for null.
        /// </summary>
        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        /// <summary>
        /// Holds the last general options object received. NotificationHandler and the DP-gram
        /// branch read it, and it stays null until the general key has arrived once.
        /// </summary>
        private OaeViewOptions _generalViewOptions;
        /// <summary>
        /// Holds the last DP-gram options object received; it stays null until that key arrives,
        /// which is why several reads use the null-conditional operator.
        /// </summary>
        private DpOaeViewOptions _dpGramViewOptions;

        /// <summary>
        /// Set only by an update flagged as initial. Until then UpdateConfigurations drops every
        /// batch, and IConfigurationProvider.Initialized reports false.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Registration happens inside the constructor, so the consumer collection holds this
        /// instance from the moment it is built.
        /// </summary>
        public DpGramConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// A new list is built on each read, so callers can change it without affecting later
        /// reads.
        /// </summary>
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                return new List<string>
                {
                    GeneralViewOptionsType,
                    DpGramViewOptionsType // Specific options for DP grams
                };
            }
        }

        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        /// <summary>
        /// Each key is cast to its expected options type, stored, and then resent as a full set of
        /// commands. Keys that match neither type are skipped.
        /// </summary>
        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            // The flag is set before the guard, so an initial batch always gets through even when
            // nothing came before it.
            if (initialUpdate)
            {
                _initialized = true;
            }

            if (_initialized == false)
            {
                return;
            }

            foreach (var config in configurations)
            {
                if (config.Key == GeneralViewOptionsType)
                {
                    var generalViewOptions = (OaeViewOptions) config.Value;
                    EnsureUpdates(generalViewOptions);

                    // Reads from the stored field rather than the local variable; EnsureUpdates
                    // has just made them the same object.
                    UpdateColorConfiguration(_generalViewOptions.CurveColors);
                    UpdateDisplayDp(_generalViewOptions.PresentedDPs);
                    UpdateSymbolSelection(_generalViewOptions.DpSymbolPresentation);
                    // The DP-gram options may not have arrived yet. In that case a null selection
                    // makes UpdateOverlays send default overlays with only the historic-data flag
                    // set, and they are sent again once the DP-gram key arrives.
                    UpdateOverlays(_dpGramViewOptions?.DpOaeOverlaySelection, _generalViewOptions.HistoricalDataVisibility);
                }
                else if (config.Key == DpGramViewOptionsType)
                {
                    var dpGramViewOptions = (DpOaeViewOptions) config.Value;
                    EnsureUpdates(dpGramViewOptions);

                    // Historic-data visibility belongs to the general options, so it falls back to
                    // false when the general key has not been seen yet.
                    UpdateOverlays(_dpGramViewOptions.DpOaeOverlaySelection, _generalViewOptions?.HistoricalDataVisibility ?? false);
                    UpdateDpPlotPosition(_dpGramViewOptions.DpPlotPosition);
                    // This branch needs AvailableNormaData from the DP-gram options, which is why
                    // EnsureUpdates must run first and store them.
                    UpdateNormativeDataOverlay(_dpGramViewOptions.NormData);
                    UpdateCurveVisibility(_dpGramViewOptions.CurveVisibilityLeft, _dpGramViewOptions.CurveVisibilityRight);
                    UpdateHistoricCurveSelection(_dpGramViewOptions.SelectedHistoricalCurves);
                }
            }

            if (initialUpdate)
            {
                // Sent only after every configuration in the initial batch has been turned into
                // commands, so receivers see the completion after the full starting state.
                var cmd = new InitializationCompletedCommand<DpGramConfigurationId>(DpGramConfigurationId.UniqueId, new TransactionId());
                _messenger.Send(cmd);
            }
        }

        private void UpdateHistoricCurveSelection(List<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            // The helper keeps only the first entry for each ear; an ear with no entry answers
            // false to both of its queries.
            var timeStampSelection = new DpGramCurveSelectionHelper(selectedHistoricalCurves);

            var cmd = new DpGraphHistoricCurveSelectionCommand(new TransactionId(), DpGramConfigurationId.UniqueId, timeStampSelection);
            _messenger.Send(cmd);
        }

        private void UpdateSymbolSelection(DpSymbolPresentation dpSymbolPresentation)
        {
            var cmd = new DpGramSymbolTypeCommand(new TransactionId(), DpGramConfigurationId.UniqueId, ParseSymbolType(dpSymbolPresentation));
               _messenger.Send(cmd);
        }

        /// <summary>
        /// Any value outside the three named shapes falls back to Diamond rather than throwing,
        /// unlike ParseDpPlotPosition.
        /// </summary>
        private Interface.DpPointSymbolType ParseSymbolType(DpSymbolPresentation dpSymbolPresentation)
        {
            switch (dpSymbolPresentation)
            {
                case DpSymbolPresentation.Diamond:
                    return Interface.DpPointSymbolType.Diamond;
                case DpSymbolPresentation.Square:
                    return Interface.DpPointSymbolType.Square;
                case DpSymbolPresentation.Circle:
                    return Interface.DpPointSymbolType.Circle;
                default:
                    return Interface.DpPointSymbolType.Diamond;
            }
        }

        /// <summary>
        /// When a different instance arrives, the handler is moved from the old object to the new
        /// one, so only the current options raise notifications. Passing the same reference again
        /// changes nothing, which avoids adding the handler twice.
        /// </summary>
        private void EnsureUpdates(OaeViewOptions value)
        {
            if (_generalViewOptions != value)
            {
                if (_generalViewOptions != null)
                {
                    _generalViewOptions.RemoveParentNotificationHandler(NotificationHandler);
                }

                _generalViewOptions = value;
                _generalViewOptions.AddParentNotificationHandler(NotificationHandler);
            }
        }
        private void EnsureUpdates(DpOaeViewOptions value)
        {
            if (_dpGramViewOptions != value)
            {
                if (_dpGramViewOptions != null)
                {
                    _dpGramViewOptions.RemoveParentNotificationHandler(NotificationHandler);
                }

                _dpGramViewOptions = value;
                _dpGramViewOptions.AddParentNotificationHandler(NotificationHandler);
            }
        }
        /// <summary>
        /// Both options objects share this handler. Color and overlay changes only set flags, so a
        /// list holding Curve1Color and Curve3Color sends a single DpCurveColorCommand after the
        /// loop. The other recognised entries each send a command right away, and unknown
        /// identifiers are ignored.
        /// </summary>
        private void NotificationHandler(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            var updateColors = false;
            var updateOverlays = false;
            foreach (var configPropertyInfo in configPropertyInfoList)
            {
                switch (configPropertyInfo.ConfigurationId)
                {
                    case ConfigurationId.Curve1Color:
                    case ConfigurationId.Curve2Color:
                    case ConfigurationId.Curve3Color:
                    case ConfigurationId.Curve4Color:
                    case ConfigurationId.Curve5Color:
                    case ConfigurationId.Curve6Color:
                        updateColors = true;
                        break;
                    case ConfigurationId.PresentedDPs:
                        // NewValue is cast directly, so it must hold the type the identifier
                        // implies, or the cast throws.
                        UpdateDisplayDp((DpType)configPropertyInfo.NewValue);
                        break;
                    case ConfigurationId.DpSymbolPresentation:
                        UpdateSymbolSelection((DpSymbolPresentation)configPropertyInfo.NewValue);
                        break;
                    case ConfigurationId.SelectedHistoricalCurves:
                        UpdateHistoricCurveSelection((List<HistoricalSelectionOneEar>)configPropertyInfo.NewValue);
                        break;
                    case ConfigurationId.DpOaeOverlayL1L2:
                    case ConfigurationId.DpOaeOverlayNoiseFloor:
                    case ConfigurationId.DpOaeOverlayInternalNoise:
                    case ConfigurationId.DpOaeOverlayOneStdDev:
                    case ConfigurationId.DpOaeOverlayTwoStdDev:
                    case ConfigurationId.DpOaeOverlayNormativeData:
                        updateOverlays = true;
                        break;
                    case ConfigurationId.DpPlotPosition:
                        UpdateDpPlotPosition((BriteMex.Plugin.Oae.Common.Types.DpPlotPosition)configPropertyInfo.NewValue);
                        break;
                    case ConfigurationId.NormData:
                        UpdateNormativeDataOverlay((string)configPropertyInfo.NewValue);
                        break;
                    case ConfigurationId.CurveSelectionLeft:
                    case ConfigurationId.CurveSelectionRight:
                        // NewValue is not used here; both ears' arrays are reread from the stored
                        // DP-gram options, so either side changing resends both.
                        UpdateCurveVisibility(_dpGramViewOptions.CurveVisibilityLeft, _dpGramViewOptions.CurveVisibilityRight);
                        break;
                }
            }

            if (updateColors)
            {
                UpdateColorConfiguration(_generalViewOptions.CurveColors);
            }

            if (updateOverlays)
            {
                // The overlay command is rebuilt from the stored objects, so it covers all six
                // overlay flags and not just the ones that changed.
                UpdateOverlays(_dpGramViewOptions?.DpOaeOverlaySelection, _generalViewOptions?.HistoricalDataVisibility ?? false);
            }
        }

        /// <summary>
        /// This provider only pushes configuration out, so any command sent to it is refused with
        /// NotSupportedException.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new NotSupportedException();
        }

        private void UpdateDisplayDp(DpType dpType)
        {
            var cmd = new DpGraphDisplayDpCommand(new TransactionId(), DpGramConfigurationId.UniqueId, ParseDpType(dpType));
            _messenger.Send(cmd);
        }

        /// <summary>
        /// The six colors are always sent together, mapped in order from Curve1Color to Dp1 through
        /// Curve6Color to Dp6.
        /// </summary>
        private void UpdateColorConfiguration(ColorCollection colorCollection)
        {
            IDpCurveColors dpGramColors = new DpCurveColorsHelper();
            dpGramColors.Add(DpCurve.Dp1, ParseColor(colorCollection.Curve1Color));
            dpGramColors.Add(DpCurve.Dp2, ParseColor(colorCollection.Curve2Color));
            dpGramColors.Add(DpCurve.Dp3, ParseColor(colorCollection.Curve3Color));
            dpGramColors.Add(DpCurve.Dp4, ParseColor(colorCollection.Curve4Color));
            dpGramColors.Add(DpCurve.Dp5, ParseColor(colorCollection.Curve5Color));
            dpGramColors.Add(DpCurve.Dp6, ParseColor(colorCollection.Curve6Color));

            var cmd = new DpCurveColorCommand(new TransactionId(), DpGramConfigurationId.UniqueId, dpGramColors);
            _messenger.Send(cmd);
        }

        /// <summary>
        /// Overlay flags are copied only when a selection exists; otherwise OverlayConfiguration
        /// keeps its default values and only ShowHistoricData is set.
        /// </summary>
        private void UpdateOverlays(DpOaeOverlaySelection overlays, bool showHistoricalData)
        {
            OverlayConfiguration overlayConfiguration = new OverlayConfiguration();
            if(overlays != null)
            {
                overlayConfiguration.InternalNoiseLevel = overlays.InternalNoiseLevel;
                overlayConfiguration.L1OrL2 = overlays.L1L2;
                overlayConfiguration.NoiseFloor = overlays.NoiseFloor;
                overlayConfiguration.NormativeData = overlays.NormativeData;
                overlayConfiguration.OneStandardDeviation = overlays.OneStandardDeviation;
                overlayConfiguration.TwoStandardDeviation = overlays.TwoStandardDeviation; 
            }
            overlayConfiguration.ShowHistoricData = showHistoricalData;
            var cmd = new DpGraphOverlayCommand(new TransactionId(), DpGramConfigurationId.UniqueId, overlayConfiguration);
            _messenger.Send(cmd);
        }

        private void UpdateDpPlotPosition(BriteMex.Plugin.Oae.Common.Types.DpPlotPosition dpPlotPosition)
        {
            var cmd = new DpGraphPlotPositionCommand(new TransactionId(), DpGramConfigurationId.UniqueId, ParseDpPlotPosition(dpPlotPosition));
            _messenger.Send(cmd);
        }

        /// <summary>
        /// The selected name is matched against Item1 of the available entries. If nothing matches,
        /// no command is sent and the previous norm data stays in effect.
        /// </summary>
        private void UpdateNormativeDataOverlay(string selectedNormArea)
        {
            NormativeData normData = new NormativeData();
            var selectedNormAreaTuple = _dpGramViewOptions.AvailableNormaData.FirstOrDefault(x => x.Item1 == selectedNormArea);
            if (selectedNormAreaTuple != null)
            {
                // The value created above is replaced here. ParseNormData returns null when the
                // matched entry holds no data, and that null is then sent in the command.
                normData = ParseNormData(selectedNormAreaTuple.Item2);
                var cmd = new DpGraphNormativeDataCommand(new TransactionId(), DpGramConfigurationId.UniqueId, normData);
                _messenger.Send(cmd);
            }
        }

        private void UpdateCurveVisibility(bool[] curveVisibilityLeft, bool[] curveVisibilityRight )
        {
            // This command takes the configuration id before the transaction id, the reverse of
            // the other commands built in this class.
            var cmd = new DpCurveVisibilityCommand(DpGramConfigurationId.UniqueId,
                new TransactionId(),
                ParseCurveVisibility(curveVisibilityLeft),
                ParseCurveVisibility(curveVisibilityRight));
            _messenger.Send(cmd);
        }

        /// <summary>
        /// The array must hold exactly six flags, with index 0 for Dp1 through index 5 for Dp5 and
        /// Dp6 at index 5. Any other length throws ArgumentException, which escapes through
        /// UpdateConfigurations or NotificationHandler.
        /// </summary>
        private DpCurveVisibility ParseCurveVisibility(bool[] curveVisibilities)
        {
            DpCurveVisibility curveVisibility = new DpCurveVisibility();
            if (curveVisibilities.Length == 6)
            {
                curveVisibility.Add(DpCurve.Dp1, curveVisibilities[0]);
                curveVisibility.Add(DpCurve.Dp2, curveVisibilities[1]);
                curveVisibility.Add(DpCurve.Dp3, curveVisibilities[2]);
                curveVisibility.Add(DpCurve.Dp4, curveVisibilities[3]);
                curveVisibility.Add(DpCurve.Dp5, curveVisibilities[4]);
                curveVisibility.Add(DpCurve.Dp6, curveVisibilities[5]);
                return curveVisibility;
            }
            else throw new ArgumentException("DpGram CurveVisibility array has incorrect length");
        }

        private static Color ParseColor(SerializableColor color)
        {
            // The serializable channels are passed in A, R, G, B order to match the parameter
            // order of Color.FromArgb.
            return Color.FromArgb((byte)color.A, (byte)color.R, (byte)color.G, (byte)color.B);
        }

        /// <summary>
        /// Only F1 has its own display value; L2, Ratio, L1, ModuleDefault and any unlisted value
        /// all map to ModuleDefault.
        /// </summary>
        private static DisplayDp ParseDpType(DpType dpType)
        {
            switch (dpType)
            {
                case DpType.F1:
                    return DisplayDp.F1;
                case DpType.L2:
                case DpType.Ratio:
                case DpType.L1:
                case DpType.ModuleDefault:
                default:
                    return DisplayDp.ModuleDefault;
            }
        }

        /// <summary>
        /// An unlisted position throws ArgumentException instead of falling back to a default.
        /// </summary>
        private static DpPlotPosition ParseDpPlotPosition(BriteMex.Plugin.Oae.Common.Types.DpPlotPosition dpPlotPosition)
        {
            switch (dpPlotPosition)
            {
                case BriteMex.Plugin.Oae.Common.Types.DpPlotPosition.TopLeft:
                    return DpPlotPosition.TopLeft;
                case BriteMex.Plugin.Oae.Common.Types.DpPlotPosition.BottomLeft:
                    return DpPlotPosition.BottomLeft;
                case BriteMex.Plugin.Oae.Common.Types.DpPlotPosition.TopRight:
                    return DpPlotPosition.TopRight;
                case BriteMex.Plugin.Oae.Common.Types.DpPlotPosition.BottomRight:
                    return DpPlotPosition.BottomRight;
                default:
                    throw new ArgumentException("Not a valid Dp Plot Position.");
            }
        }

        /// <summary>
        /// Copies the name and the converted areas into the model's own NormativeData type; a null
        /// input gives a null result.
        /// </summary>
        private NormativeData ParseNormData(BriteMex.Plugin.Oae.Common.Types.NormativeData normData)
        {
            if (normData != null)
            {
                return new NormativeData() {Name = normData.Name, NormAreas = ParseNormAreas(normData.NormAreas)};
            }

            return null;
        }

        /// <summary>
        /// Null stays null and an empty list gives an empty list, so the two cases stay distinct.
        /// </summary>
        private List<NormArea> ParseNormAreas(List<BriteMex.Plugin.Oae.Common.Types.NormArea> normAreas)
        {
            if (normAreas != null)
            {
                List<NormArea> normAreasInt = new List<NormArea>();

                foreach (BriteMex.Plugin.Oae.Common.Types.NormArea normArea in normAreas)
                {
                    NormArea normAreaInt = new NormArea();
                    normAreaInt.Level1 = normArea.Level1;
                    normAreaInt.Level2 = normArea.Level2;
                    normAreaInt.Points = ParseFrequencyPoints(normArea.Points);
                    normAreasInt.Add(normAreaInt);
                }

                return normAreasInt;
            }

            return null;
        }

        /// <summary>
        /// Each point copies only frequency and level. A null array returns null instead of an
        /// empty list, matching ParseNormAreas.
        /// </summary>
        private List<FrequencyPoint> ParseFrequencyPoints(BriteMex.Plugin.Oae.Common.Types.FrequencyPoint[] frequencyPoints)
        {

            if (frequencyPoints != null)
            {
                List<FrequencyPoint> freqPoints = new List<FrequencyPoint>();
                foreach (BriteMex.Plugin.Oae.Common.Types.FrequencyPoint frequencyPoint in frequencyPoints)
                {
                    FrequencyPoint frequencyPointIntern = new FrequencyPoint();
                    frequencyPointIntern.Freq = frequencyPoint.Freq;
                    frequencyPointIntern.Level = frequencyPoint.Level;
                    freqPoints.Add(frequencyPointIntern);
                }

                return freqPoints;
            }

            return null;
        }

        void IConfigurationProvider.Initialize()
        {
            // With no subscribers nothing is requested, and the provider stays uninitialized until
            // an initial update arrives some other way.
            if (_requestConfigurationUpdate != null)
            {
                // Passes both consumed type names, so the source answers through
                // UpdateConfigurations.
                _requestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(((IExternalConfigurationConsumer)this).ConsumedConfigurationTypes));
            }
        }

        bool IConfigurationProvider.Initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Every command this class sends carries this same id, so all of them address the DP-gram
        /// configuration model.
        /// </summary>
        ConfigurationModelId IConfigurationProvider.TargetConfiguration
        {
            get { return DpGramConfigurationId.UniqueId; }
        }
    }
}
