/*
 * Turns two external option objects into configuration commands sent through the messenger.
 * Initialize raises RequestConfigurationUpdate with the two consumed type names. Input is ignored
 * until UpdateConfigurations receives an initial update, which stores the options, sends one
 * command per setting and then sends an initialization-completed command. The provider keeps both
 * option objects and subscribes to their change notifications. Later property changes reach
 * NotificationHandler, which resends only the commands the changed settings affect.
 */
#region encoding: UTF-8

#endregion

using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System.Windows.Media;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Oae.DpGramConfigurationModel.Interface;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
    using IxbeVel.Oae.Interface;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using BriteMex.DiDependentTypes;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;
    using gPlugin = BriteMex.Plugin;
    using DpCurve = IxbeVel.Oae.DpGramConfigurationModel.Interface.DpCurve;
    using DisplayDp = IxbeVel.Oae.DpIoConfigurationModel.Interface.DisplayDp;
    using NormativeData = BriteMex.Plugin.Oae.Common.Types.NormativeData;
    using NormArea = BriteMex.Plugin.Oae.Common.Types.NormArea;
    using FrequencyPoint = BriteMex.Plugin.Oae.Common.Types.FrequencyPoint;

    /// <summary>
    /// Clone adds each key and value to a fresh instance, so later changes to either dictionary do
    /// not show in the other.
    /// </summary>
    public class DpCurveVisibility : Dictionary<DpCurve, bool>, IDpCurveVisibility
    {
        #region IClonable Members

        /// <summary>
        /// Creates a deep clone of this item
        /// </summary>
        /// <returns>The new clone</returns>
        public object Clone()
        {
            var newCurveVisibility = new DpCurveVisibility();
            foreach (KeyValuePair<DpCurve, bool> visibility in this)
            {
                newCurveVisibility.Add(visibility.Key, visibility.Value);
            }

            return newCurveVisibility;
        }

        #endregion IClonable Members
    }

    [RegisterType(typeof(IConfigurationProvider))]
    public class DpIoConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
        /// <summary>
        /// These two strings are both the consumed type names and the keys matched with == in
        /// UpdateConfigurations, so they must match the sender's keys exactly, including case.
        /// </summary>
        private static readonly string GeneralViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter";
        private static readonly string DpIoViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterDpIo";
        private readonly IMessenger _messenger;
        /// <summary>
        /// Backing delegate for the explicit event, kept so Initialize can check it for null and
        /// raise it.
        /// </summary>
        private EventHandler<gPlugin.EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        /// <summary>
        /// Current option objects; each is null until its first update and is replaced only through
        /// EnsureUpdates, which moves the notification subscription with it.
        /// </summary>
        private OaeViewOptions _generalViewOptions;
        private DpIoViewOptions _dpIoViewOptions;
        /// <summary>
        /// Becomes true only on an initial update and is never reset; until then
        /// UpdateConfigurations discards everything it receives.
        /// </summary>
        private bool _initialized;


        /// <summary>
        /// The provider registers itself during construction, so the consumer set holds the
        /// instance as soon as it exists.
        /// </summary>
        public DpIoConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            this._messenger = messenger;
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// A new list is built on each read, so callers may modify the result without affecting the
        /// provider.
        /// </summary>
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                return new List<string>()
                {
                    GeneralViewOptionsType,
                    DpIoViewOptionsType
                };
            }
        }

        public event EventHandler<gPlugin.EventArgs<IEnumerable<string>>> RequestConfigurationUpdate
        {
            add { this._requestConfigurationUpdate += value; }
            remove { this._requestConfigurationUpdate -= value; }
        }

        /// <summary>
        /// A non-initial call that arrives before any initial one returns at once, without storing
        /// options or sending commands. An initial call sets the flag first, so its own entries are
        /// processed. Entries with keys other than the two consumed types are skipped.
        /// </summary>
        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                this._initialized = true;
            }

            if (!this._initialized)
            {
                return;
            }

            foreach (var configuration in configurations)
            {
                if (configuration.Key == GeneralViewOptionsType)
                {
                    // Direct cast: a value of any other type throws InvalidCastException.
                    var value = (OaeViewOptions)configuration.Value;
                    this.EnsureUpdates(value);
                    // Reads from the field rather than from value because EnsureUpdates has just
                    // stored value there.
                    this.UpdateColorConfiguration(this._generalViewOptions.CurveColors);
                    this.UpdateDisplayDp(this._generalViewOptions.PresentedDPs);
                    this.UpdateSymbolSelection(this._generalViewOptions.DpSymbolPresentation);
                    // The dp-io options may not have arrived yet; a null selection sends every
                    // overlay flag as false except the historic one.
                    this.UpdateOverlays(this._dpIoViewOptions
                        ?.DpIoOverlaySelection, this._generalViewOptions.HistoricalDataVisibility);
                }
                else if (configuration.Key == DpIoViewOptionsType)
                {
                    var value = (DpIoViewOptions)configuration.Value;
                    this.EnsureUpdates(value);
                    // Without general options the historic-data flag defaults to false.
                    this.UpdateOverlays(this._dpIoViewOptions.DpIoOverlaySelection, this._generalViewOptions?.HistoricalDataVisibility ?? false);
                    // The normative lookup reads _dpIoViewOptions, so EnsureUpdates must run
                    // before this call.
                    this.UpdateNormativeDataOverlay(this._dpIoViewOptions.NormData);
                    this.UpdateCurveVisibility(this._dpIoViewOptions.CurveVisibilityLeft, this._dpIoViewOptions.CurveVisibilityRight);
                    this.UpdateGraphRanges(this._dpIoViewOptions.InputScaleMinimum, this._dpIoViewOptions.InputScaleMaximum, this._dpIoViewOptions.DpOutputScaleMinimum, this._dpIoViewOptions.DpOutputScaleMaximum);
                    this.UpdateHistoricCurveSelection(this._dpIoViewOptions.SelectedHistoricalCurves);
                }
            }

            // Sent after the loop, so the completion command follows every command produced by the
            // first batch.
            if (initialUpdate)
            {
                var initCommand = new InitializationCompletedCommand<DpIoConfigurationId>(DpIoConfigurationId.UniqueId, new TransactionId());
                this._messenger.Send(initCommand);
            }
        }

        /// <summary>
        /// Each command gets a fresh TransactionId, so separate updates never share one.
        /// </summary>
        private void UpdateHistoricCurveSelection(List<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            var selection = new DpIoCurveSelectionHelper(selectedHistoricalCurves);
            var command = new DpIoHistoricCurveSelectionCommand(new TransactionId(), DpIoConfigurationId.UniqueId, selection);

            this._messenger.Send(command);
        }

        private void UpdateSymbolSelection(DpSymbolPresentation dpSymbolPresentation)
        {
            var command = new DpIoSymbolTypeCommand(new TransactionId(), DpIoConfigurationId.UniqueId, this.ParseSymbolType(dpSymbolPresentation));
            this._messenger.Send(command);
        }

        /// <summary>
        /// Any value other than the three named cases falls back to Default.
        /// </summary>
        private DpPointSymbolType ParseSymbolType(DpSymbolPresentation dpSymbolPresentation)
        {
            switch (dpSymbolPresentation)
            {
                case DpSymbolPresentation.Arrow:
                    return DpPointSymbolType.Arrow;
                case DpSymbolPresentation.Circle:
                    return DpPointSymbolType.Circle;
                case DpSymbolPresentation.Default:
                    return DpPointSymbolType.Default;
                default:
                    return DpPointSymbolType.Default;
            }
        }

        /// <summary>
        /// Moves the change subscription from the old options object to the new one. An identical
        /// reference changes nothing, which prevents the same handler from being added twice.
        /// </summary>
        private void EnsureUpdates(OaeViewOptions value)
        {
            if (this._generalViewOptions != value)
            {
                if (this._generalViewOptions != null)
                {
                    ((OaeBaseOptions<ConfigurationId>)this._generalViewOptions).RemoveParentNotificationHandler(this.NotificationHandler);
                }

                this._generalViewOptions = value;
                ((OaeBaseOptions<ConfigurationId>)this._generalViewOptions).AddParentNotificationHandler(this.NotificationHandler);
            }
        }

        /// <summary>
        /// Same subscription swap as the overload above, for the dp-io options object.
        /// </summary>
        private void EnsureUpdates(DpIoViewOptions value)
        {
            if (this._dpIoViewOptions != value)
            {
                if (this._dpIoViewOptions != null)
                {
                    ((OaeBaseOptions<ConfigurationId>)this._dpIoViewOptions).RemoveParentNotificationHandler(this.NotificationHandler);
                }

                this._dpIoViewOptions = value;
                ((OaeBaseOptions<ConfigurationId>)this._dpIoViewOptions).AddParentNotificationHandler(this.NotificationHandler);
            }
        }

        /// <summary>
        /// Commands for display DP, symbol, historic selection, normative data, visibility and
        /// ranges are sent during the loop, once per matching entry. Changes to colors and overlays
        /// only set a flag and are sent once after the loop. For example, a list holding
        /// LPRCurveColor, ADP1CurveColor and ShowHistoricalData yields one color command followed
        /// by one overlay command.
        /// </summary>
        private void NotificationHandler(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            bool shouldUpdateColors = false;
            bool shouldUpdateOverlay = false;

            foreach (ConfigPropertyInfo info in configPropertyInfoList)
            {
                switch (info.ConfigurationId)
                {
                    case ConfigurationId.LPRCurveColor:
                    case ConfigurationId.NoiseFloorCurveColor:
                    case ConfigurationId.GenericNoiseCurveColor:
                    case ConfigurationId.LPTACurveColor:
                    case ConfigurationId.ADP1CurveColor:
                    case ConfigurationId.ADP2CurveColor:
                        shouldUpdateColors = true;
                        break;

                    case ConfigurationId.DisplayedDP:
                        // NewValue is cast directly, so it must already hold a DpType.
                        this.UpdateDisplayDp((DpType)info.NewValue);
                        break;

                    case ConfigurationId.SymbolType:
                        this.UpdateSymbolSelection((DpSymbolPresentation)info.NewValue);
                        break;

                    case ConfigurationId.ShowHistoricalData:
                        shouldUpdateOverlay = true;
                        break;

                    case ConfigurationId.SelectedHistoricalCurves:
                        // The new selection list comes from the notification itself rather than
                        // from the stored options.
                        this.UpdateHistoricCurveSelection((List<HistoricalSelectionOneEar>)info.NewValue);
                        break;

                    case ConfigurationId.IoOverlayNoiseFloorUpper10THzSelectionIndication:
                    case ConfigurationId.IoOverlayInternalNoiseUpper10THzSelectionIndication:
                    case ConfigurationId.IoOverlayOneStandardDeviationUpper10THzSelectionIndication:
                    case ConfigurationId.IoOverlayTwoStandardDeviationUpper10THzSelectionIndication:
                    case ConfigurationId.IoOverlayNormativeDataUpper10THzSelectionIndication:
                        shouldUpdateOverlay = true;
                        break;

                    case ConfigurationId.IoOverlayNormativeDataSelection:
                        this.UpdateNormativeDataOverlay((string)info.NewValue);
                        break;

                    // Either side's change resends both arrays, read from the stored options
                    // rather than from NewValue.
                    case ConfigurationId.LeftCurveVisibility:
                    case ConfigurationId.RightCurveVisibility:
                        this.UpdateCurveVisibility(this._dpIoViewOptions.CurveVisibilityLeft, this._dpIoViewOptions.CurveVisibilityRight);
                        break;

                    // Any one bound's change resends all four bounds from the stored options.
                    case ConfigurationId.GraphInputAxisMin:
                    case ConfigurationId.GraphInputAxisMax:
                    case ConfigurationId.GraphLocalOutputAxisMin:
                    case ConfigurationId.GraphLocalOutputAxisMax:
                        this.UpdateGraphRanges(this._dpIoViewOptions.InputScaleMinimum, this._dpIoViewOptions.InputScaleMaximum, this._dpIoViewOptions.DpOutputScaleMinimum, this._dpIoViewOptions.DpOutputScaleMaximum);
                        break;

                    // These IDs, like any ID not listed, send no command.
                    case ConfigurationId.GraphLocalOutputFixedScale:
                    case ConfigurationId.PresentedReflectanceRange:
                    {
                        break;
                    }
                }
            }

            if (shouldUpdateColors)
            {
                // Colors are read from the stored general options once, however many color IDs
                // were in the list.
                this.UpdateColorConfiguration(this._generalViewOptions.CurveColors);
            }

            if (shouldUpdateOverlay)
            {
                // Each options object may be null here; a missing one yields false flags instead
                // of an exception.
                this.UpdateOverlays(this._dpIoViewOptions != null ? this._dpIoViewOptions.DpIoOverlaySelection : null, this._generalViewOptions != null ? this._generalViewOptions.HistoricalDataVisibility : false);
            }
        }

        private void UpdateGraphRanges(int inputScaleMinimum, int inputScaleMaximum, int dpOutputScaleMinimum, int dpOutputScaleMaximum)
        {
            // The ints are packed into the helper, which exposes them to receivers as doubles.
            var graphSettings = new DpIoGraphSettingsHelper(inputScaleMinimum, inputScaleMaximum, dpOutputScaleMinimum, dpOutputScaleMaximum);
            var cmdGraphSettings = new DpIoGraphSettingsCommand(new TransactionId(), DpIoConfigurationId.UniqueId, graphSettings);
            this._messenger.Send(cmdGraphSettings);
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
        }

        private void UpdateDisplayDp(DpType dpType)
        {
            var command = new DpIoDisplayDpCommand(new TransactionId(), DpIoConfigurationId.UniqueId, this.ParseDpType(dpType));
            this._messenger.Send(command);
        }

        /// <summary>
        /// Colors 1 to 3 map to the left curves 1 to 3, and colors 4 to 6 map to the right curves 1
        /// to 3.
        /// </summary>
        private void UpdateColorConfiguration(ColorCollection colorCollection)
        {
            var colors = new DpIoCurveColorsHelper();
            colors.Add(DpIoCurve.LeftCurve1, this.ParseColor(colorCollection.Curve1Color));
            colors.Add(DpIoCurve.LeftCurve2, this.ParseColor(colorCollection.Curve2Color));
            colors.Add(DpIoCurve.LeftCurve3, this.ParseColor(colorCollection.Curve3Color));
            colors.Add(DpIoCurve.RightCurve1, this.ParseColor(colorCollection.Curve4Color));
            colors.Add(DpIoCurve.RightCurve2, this.ParseColor(colorCollection.Curve5Color));
            colors.Add(DpIoCurve.RightCurve3, this.ParseColor(colorCollection.Curve6Color));

            var command = new DpIoCurveColorCommand(new TransactionId(), DpIoConfigurationId.UniqueId, colors);

            this._messenger.Send(command);
        }

        /// <summary>
        /// When overlays is null the five flags keep their default false; only ShowHistoricData is
        /// always set.
        /// </summary>
        private void UpdateOverlays(DpIoOverlaySelection overlays, bool showHistoricalData)
        {
            var overlayConfig = new OverlayConfigurationHelper();
            if (overlays != null)
            {
                overlayConfig.InternalNoiseLevel = overlays.InternalNoiseLevel;
                overlayConfig.NoiseFloor = overlays.NoiseFloor;
                overlayConfig.NormativeData = overlays.NormativeData;
                overlayConfig.OneStandardDeviation = overlays.OneStandardDeviation;
                overlayConfig.TwoStandardDeviation = overlays.TwoStandardDeviation;
            }
            overlayConfig.ShowHistoricData = showHistoricalData;
            var command = new DpIoOverlayCommand(new TransactionId(), DpIoConfigurationId.UniqueId, overlayConfig);

            this._messenger.Send(command);
        }

        /// <summary>
        /// Picks the first available entry whose name equals selectedNormArea. If no entry matches,
        /// no command is sent. A matching entry with null data sends a command carrying null.
        /// </summary>
        private void UpdateNormativeDataOverlay(string selectedNormArea)
        {
            var selectedNormDataTuple = this._dpIoViewOptions.AvailableNormaData.FirstOrDefault(x => x.Item1 == selectedNormArea);

            if (selectedNormDataTuple != null)
            {
                var normData = this.ParseNormData(selectedNormDataTuple.Item2);
                var normaDataCommand = new DpIoNormativeDataCommand(new TransactionId(), DpIoConfigurationId.UniqueId, normData);

                this._messenger.Send(normaDataCommand);
            }
        }

        /// <summary>
        /// This command's constructor takes the configuration id before the transaction id, the
        /// reverse of the other commands here.
        /// </summary>
        private void UpdateCurveVisibility(bool[] curveVisibilityLeft, bool[] curveVisibilityRight)
        {
            var command = new DpIoCurveVisibilityCommand(DpIoConfigurationId.UniqueId, new TransactionId()
                , this.ParseCurveVisibility(curveVisibilityLeft), this.ParseCurveVisibility(curveVisibilityRight));
            this._messenger.Send(command);
        }

        /// <summary>
        /// Each side's array must hold exactly six flags, and all six keys go into every map. For
        /// example, for the left array, [0] to [2] become LeftCurve1 to 3 and [3] to [5] become
        /// RightCurve1 to 3. Any other length throws ArgumentException, and a null array throws
        /// when Length is read.
        /// </summary>
        private IDpIoCurveVisibility ParseCurveVisibility(bool[] curveVisibilities)
        {
            var visibility = new DpCurveVisibilityHelper();
            if (curveVisibilities.Length == 6)
            {
                visibility.Add(DpIoCurve.LeftCurve1, curveVisibilities[0]);
                visibility.Add(DpIoCurve.LeftCurve2, curveVisibilities[1]);
                visibility.Add(DpIoCurve.LeftCurve3, curveVisibilities[2]);
                visibility.Add(DpIoCurve.RightCurve1, curveVisibilities[3]);
                visibility.Add(DpIoCurve.RightCurve2, curveVisibilities[4]);
                visibility.Add(DpIoCurve.RightCurve3, curveVisibilities[5]);
                return visibility;
            }
            else
            {
                throw new ArgumentException("DpGram CurveVisibility array has incorrect length");
            }
        }

        /// <summary>
        /// Each channel is cast to byte; in C#'s default unchecked context a value of 256 would
        /// wrap to 0.
        /// </summary>
        private Color ParseColor(SerializableColor color)
        {
            return Color.FromArgb((byte)color.A, (byte)color.R, (byte)color.G, (byte)color.B);
        }

        /// <summary>
        /// CdpAdp maps to AdpCdp; Ip1Ip2 and every other value map to Ip1Ip2.
        /// </summary>
        private DisplayDp ParseDpType(DpType dpType)
        {
            switch (dpType)
            {
                case DpType.CdpAdp:
                    return DisplayDp.AdpCdp;
                case DpType.Ip1Ip2:
                default:
                    return DisplayDp.Ip1Ip2;
            }
        }

        /// <summary>
        /// A null input returns null, so the normative data command then carries null.
        /// </summary>
        private IDpIoNormativeData ParseNormData(NormativeData normData)
        {
            if (normData != null)
            {
                return new DpIoNormativeDataHelper
                {
                    Name = normData.Name,
                    NormAreas = this.ParseNormAreas(normData.NormAreas)
                };
            }

            return null;
        }

        /// <summary>
        /// Regroups the points from being listed per norm area to being listed per frequency. For
        /// example, area A (L1 65, L2 55) with points at 1000 and 2000, plus area B (L1 70, L2 60)
        /// with a point at 1000, yields two results. The 1000 result holds two LevelPoints and the
        /// 2000 result holds one. Results follow the dictionary's key order, not sorted frequency.
        /// A null list returns null.
        /// </summary>
        private IEnumerable<INormArea> ParseNormAreas(List<NormArea> normAreas)
        {
            var frequencies = new Dictionary<int, List<LevelPoints>>();
            if (normAreas != null)
            {
                foreach (var normArea in normAreas)
                {
                    foreach (FrequencyPoint point in normArea.Points)
                    {
                        // The first point seen at a frequency creates that frequency's list, and
                        // later points are appended to it.
                        if (!frequencies.ContainsKey(point.Freq))
                        {
                            frequencies[point.Freq] = new List<LevelPoints>();
                        }

                        frequencies[point.Freq].Add(new LevelPoints
                        {
                            L1 = normArea.Level1,
                            L2 = normArea.Level2,
                            DpLevel = point.Level
                        });
                    }
                }

                var normAreaes = new List<NormAreaHelper>();

                foreach (int freq in frequencies.Keys)
                {
                    normAreaes.Add(new NormAreaHelper
                    {
                        Frequency = freq,
                        Points = frequencies[freq]
                    });
                }

                return normAreaes;
            }

            return null;
        }

        #region IConfigurationProvider Members

        /// <summary>
        /// With no subscriber nothing is raised, and Initialized stays false until an initial
        /// update arrives.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            if (this._requestConfigurationUpdate != null)
            {
                this._requestConfigurationUpdate(this, new gPlugin.EventArgs<IEnumerable<string>>(this.ConsumedConfigurationTypes));
            }
        }

        /// <summary>
        /// True once any initial update has been received through UpdateConfigurations.
        /// </summary>
        bool IConfigurationProvider.Initialized
        {
            get { return this._initialized; }
        }

        #endregion IConfigurationProvider Members

        /// <summary>
        /// Every command this class sends also targets this same id.
        /// </summary>
        ConfigurationModelId IConfigurationProvider.TargetConfiguration => DpIoConfigurationId.UniqueId;
    }
}
