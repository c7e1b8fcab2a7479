/*
 * Keeps the rear view settings as an event-sourced command model. Each supported command becomes a
 * matching event, which is pushed onto a single event stream. A read model registered on that
 * stream is what callers get back as the configuration. The constructor sets up the stream first
 * and then the read model, and only recognised command types have an effect. Two small helper
 * classes supply curve visibility that is always on and a fixed five-colour palette.
 */
using System;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearConfigurationModel
{
    /// <summary>
    /// ModelId and Configuration both read from _aidedResponseConfiguration, so they return usable
    /// values only after the constructor has finished InitializeReadModel.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class RearConfigurationModel :
        ICommandModel<RearConfigurationId, IDomainCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, ScaleConfigurationCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, OverlaySelectionCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, RangeConfigurationCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, CurveVisibilityCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, CurveColorCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, CompressionRatioCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, FittingModeCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, CurveStyleCommand<RearConfigurationId>>,
        ICommandModel<RearConfigurationId, InitializationCompletedCommand<RearConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IExpectsConfigurationProvider
    {
        public ConfigurationModelId ModelId
        {
            get { return _aidedResponseConfiguration.Id; }
        }

        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get { return _aidedResponseConfiguration; }
        }

        public RearConfigurationModel(IObjectFactory<IEventStream<RearConfigurationId>> eventStreamFactory)
        {
            // The stream must be created and initialized before InitializeReadModel runs, because
            // that method registers on _eventStream and pushes events to it.
            _eventStream = eventStreamFactory.CreateInstance();
            _eventStream.Initialize(
                RearConfigurationId.UniqueId,
                new IEvent<RearConfigurationId>[] { new ScaleConfigurationUpdatedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null) },
                new ResetEvent<RearConfigurationId>(RearConfigurationId.UniqueId)
                );

            InitializeReadModel();
        }

        private void InitializeReadModel()
        {
            // All six pushes below share this one TransactionId, so they are recorded under the
            // same transaction.
            var txId = new TransactionId();

            _aidedResponseConfiguration = new RearConfigurationReadModel(RearConfigurationId.UniqueId);
            // The read model is registered before anything is pushed, so it can receive the
            // initial events that follow. Compression ratio and curve style get no initial event
            // here; they are only set once their commands arrive.
            _eventStream.RegisterQueryModel(_aidedResponseConfiguration);

            // Every initial event carries null for its payload. Whatever the read model makes of
            // null decides its starting state.
            _eventStream.Push(txId, new ScaleConfigurationUpdatedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null));
            _eventStream.Push(txId, new RangeConfigurationUpdatedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null));
            _eventStream.Push(txId, new OverlayConfigurationUpdatedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null));
            _eventStream.Push(txId, new FittingModeUpdatedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null));
            _eventStream.Push(txId, new CurveVisibilityChangedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null, null));
            _eventStream.Push(txId, new CurveColorChangedEvent<RearConfigurationId>(RearConfigurationId.UniqueId, null));
        }

        /// <summary>
        /// This is the fallback for commands that match none of the more specific overloads. It
        /// always throws InvalidOperationException, with the command in the message.
        /// </summary>
        public void Process(IDomainCommand<RearConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Commands addressed by ConfigurationModelId are never handled here; every one of them
        /// throws.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Each command overload copies the command's transaction id, aggregate id and payload into
        /// the matching event and pushes it. Nothing is validated here, so a null payload reaches
        /// the read model unchanged.
        /// </summary>
        public void Process(ScaleConfigurationCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new ScaleConfigurationUpdatedEvent<RearConfigurationId>(cmd.AggregateId, cmd.Scale));
        }

        public void Process(OverlaySelectionCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new OverlayConfigurationUpdatedEvent<RearConfigurationId>(cmd.AggregateId, cmd.OverlayConfiguration));
        }

        public void Process(RangeConfigurationCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new RangeConfigurationUpdatedEvent<RearConfigurationId>(cmd.AggregateId, cmd.RangeConfiguration));
        }

        public void Process(CompressionRatioCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new CompressionRatioEvent<RearConfigurationId>(cmd.AggregateId, cmd.CompressionRatio));
        }

        public void Process(CurveVisibilityCommand<RearConfigurationId> cmd)
        {
            // The left value is read from the command's CuverVisibilityLeft property, exactly as
            // that property is spelled.
            _eventStream.Push(cmd.TransactionId, new CurveVisibilityChangedEvent<RearConfigurationId>(cmd.AggregateId, cmd.CuverVisibilityLeft, cmd.CurveVisibilityRight));
        }

        public void Process(CurveColorCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new CurveColorChangedEvent<RearConfigurationId>(cmd.AggregateId, cmd.CurveColors));
        }

        public void Process(FittingModeCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new FittingModeUpdatedEvent<RearConfigurationId>(cmd.AggregateId, cmd.FittingMode));
        }

        public void Process(CurveStyleCommand<RearConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId, new CurveStyleChangedEvent<RearConfigurationId>(cmd.AggregateId, cmd.CurveStyle));
        }

        /// <summary>
        /// This only sets the flag and pushes no event, so the read model does not see it.
        /// </summary>
        public void Process(InitializationCompletedCommand<RearConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        /// <summary>
        /// Starts as false and becomes true once an InitializationCompletedCommand has been
        /// processed. Nothing in this class sets it back to false.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        private IEventStream<RearConfigurationId> _eventStream;
        private RearConfigurationReadModel _aidedResponseConfiguration;
    }

    /// <summary>
    /// Returns true for every curve id, including values outside the named curves.
    /// </summary>
    internal class CurveVisibilityHelperAllCurvesVisible : ICurveVisibility
    {
        #region ICurveVisibility Members

        public bool this[Curves curveId]
        {
            get { return true; }
        }
        #endregion
    }

    internal class CurveColorsHelperDefaultColors : ICurveColors
    {
        #region ICurveColors Members

        /// <summary>
        /// Maps Curve1 to Curve5 to fixed RGB colours. Any other value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Color this[Curves curveId]
        {
            get
            {
                switch (curveId)
                {
                    case Curves.Curve1:
                        return Color.FromRgb(115, 76, 158);
                    case Curves.Curve2:
                        return Color.FromRgb(212, 90, 41);
                    case Curves.Curve3:
                        return Color.FromRgb(93, 170, 184);
                    case Curves.Curve4:
                        return Color.FromRgb(51, 138, 62);
                    case Curves.Curve5:
                        return Color.FromRgb(222, 157, 192);
                    default:
                        throw new IndexOutOfRangeException("Only Curve1 .. Curve5 is valid");
                }
            }
        }

        /// <summary>
        /// A lookup that does not throw: it checks that the underlying integer value is from 0 to 4
        /// before calling the indexer. For example, (Curves)7 fails the check, so color is set to
        /// Transparent and the method returns false.
        /// </summary>
        public bool TryGetValue(Curves curveId, out Color color)
        {
            if ((int) curveId >= 0 && (int) curveId < 5)
            {
                color = this[curveId];
                return true;
            }
            color = Colors.Transparent;
            return false;
        }

        #endregion
    }
}
