/*
 * Keeps the SE view settings (curve colors, left and right curve visibility, overlay, OAE
 * criteria) as event-sourced configuration under the single id SeConfigurationId.UniqueId.
 * SeConfigurationModel turns each typed command into one matching "updated" event and pushes it on
 * its event stream. SeConfigurationReadModel is registered with that stream as a query model and
 * stores a cloned copy of each value it receives. The repository fetches the model from the
 * configuration repository once and returns that instance to every caller. SeCurveColors,
 * SeCurveVisibility and SeOverlay are the cloneable value holders the read model copies.
 */
namespace IxbeVel.Oae.SeConfigurationModel
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Oae.SeConfigurationModel.Interface;
    using IxbeVel.Oae.SeConfigurationModel.Interface.Commands;
    using IxbeVel.Oae.SeConfigurationModel.Interface.Events;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    using ICloneable=System.ICloneable;
    using Jalvetro.Framework.DI.Interface;

    #pragma warning disable 1734

    /// <summary>
    ///     Denotes the Command- and ReadModel-object of the ConfigurationModel. Receives commands
    ///     and translates these into events. This information is then inserted into the
    ///     <see cref="SeConfigurationReadModel" />. The <see cref="SeConfigurationReadModel" /> can be accessed through the
    ///     <see cref="IConfigurationModel"/>
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class SeConfigurationModel :
        ICommandModel<SeConfigurationId, IDomainCommand<SeConfigurationId>>,
        ICommandModel<SeConfigurationId, SeCurveColorCommand>,
        ICommandModel<SeConfigurationId, SeCurveVisibilityCommand>,
        ICommandModel<SeConfigurationId, SeOverlayCommand>,
        ICommandModel<SeConfigurationId, SeOaeCriteriaCommand>,
        ICommandModel<SeConfigurationId, InitializationCompletedCommand<SeConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        ISeConfigurationModel,
        IExpectsConfigurationProvider
    {
        #region Fields

        private const double SE_OAE_CRITERIA_DEFAULT_VALUE = 10.0;

        /// <summary>
        /// Created and initialized in the constructor; every typed Process overload pushes its
        /// event here, and RegisterReadModel depends on it being set.
        /// </summary>
        private IEventStream<SeConfigurationId> _eventStream;

        /// <summary>
        /// The single read model, exposed through the SeConfiguration and Configuration properties
        /// under two different interfaces.
        /// </summary>
        private SeConfigurationReadModel _seConfiguration;

        #endregion Fields

        #region Properties

        public ConfigurationModelId ModelId
        {
            get { return _seConfiguration.Id; }
        }

        public ISeConfiguration SeConfiguration
        {
            get { return _seConfiguration; }
        }

        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get { return _seConfiguration; }
        }

        #endregion Properties

        /// <summary>
        ///     Constructor is public but cannot be called from an application.
        ///     <see cref="SeConfigurationModelRepository" />
        /// </summary>
        public SeConfigurationModel(IObjectFactory<IEventStream<SeConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // Must run before RegisterReadModel below, which calls into the stream; the stream is
            // initialized with the fixed id, the starting events and the reset event.
            _eventStream.Initialize(
                SeConfigurationId.UniqueId,

                // Initialize with base ReadModel
                GetInitializeSeConfigurationReadModelEvents(),
                
                // Reset event that should be send when state is changed by openning a new file
                new ResetEvent<SeConfigurationId>(SeConfigurationId.UniqueId));
            
            // Built after the stream is ready and then registered, so pushed events reach it.
            _seConfiguration = new SeConfigurationReadModel(SeConfigurationId.UniqueId);
            RegisterReadModel(_seConfiguration);
        }

        /// <summary>
        /// Four events, one per stored setting, each carrying null; the read model's handlers map a
        /// null payload to a null property, so the starting state has no colors, visibility,
        /// overlay or criteria.
        /// </summary>
        private List<IEvent<SeConfigurationId>> GetInitializeSeConfigurationReadModelEvents()
        {
            return new List<IEvent<SeConfigurationId>>
            {
                new SeCurveColorUpdatedEvent(SeConfigurationId.UniqueId, null),
                new SeOverlayUpdatedEvent(SeConfigurationId.UniqueId, null),
                new SeCurveVisibilityUpdatedEvent(SeConfigurationId.UniqueId, null, null),
                new SeOaeCriteriaUpdatedEvent(SeConfigurationId.UniqueId, null),
            };
        }

        /// <summary>
        ///     Adds a <see cref="IQueryModel{TEvent}" /> which will receives events from the <see cref="IEventStream{TAggregate}" />
        /// </summary>
        public void RegisterReadModel(IQueryModel<IEvent<SeConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// Commands that reach this general overload instead of a typed one are rejected, with the
        /// command's text in the exception message.
        /// </summary>
        public void Process(IDomainCommand<SeConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        public void Process(SeCurveColorCommand cmd)
        {
            // Each typed command yields exactly one event, pushed under the command's
            // TransactionId; the event always uses UniqueId whatever id the command carries.
            _eventStream.Push(cmd.TransactionId, new SeCurveColorUpdatedEvent(SeConfigurationId.UniqueId, cmd.CurveColors));
        }

        public void Process(SeOverlayCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new SeOverlayUpdatedEvent(SeConfigurationId.UniqueId, cmd.Overlay));
        }

        public void Process(SeCurveVisibilityCommand cmd)
        {
            // Both sides travel in one event, so a null side clears that side in the read model
            // while the other is replaced.
            _eventStream.Push(cmd.TransactionId, new SeCurveVisibilityUpdatedEvent(SeConfigurationId.UniqueId, cmd.CurveVisibilityLeft, cmd.CurveVisibilityRight ));
        }

        public void Process(SeOaeCriteriaCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new SeOaeCriteriaUpdatedEvent(SeConfigurationId.UniqueId, cmd.SeOaeCriteria));
        }

        /// <summary>
        /// No event is pushed here; the command only flips the flag below from its initial false to
        /// true, and nothing shown sets it back.
        /// </summary>
        public void Process(InitializationCompletedCommand<SeConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }
        
        public bool InitializedFromProvider { get; private set; }
    }

    [RegisterType(typeof(ICommandModelRepository<SeConfigurationId>))]
    public class SeConfigurationModelRepository : ICommandModelRepository<SeConfigurationId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Resolved once in the constructor and handed out for every aggregate id.
        /// </summary>
        private readonly ICommandModel<SeConfigurationId, IDomainCommand<SeConfigurationId>> _seConfigurationModel;

        /// <summary>
        /// The cast through object skips the compile-time check; if the returned object does not
        /// implement this interface, the constructor throws InvalidCastException at run time.
        /// </summary>
        public SeConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            // This is a workaround, as cast from ICOmmandModel<A, IDomainCommand<A>> 
            // to ICommandModel<A, CategorySetValuesCommand<A, ViewSettingsCategory>>)
            // does not work. Casting to object will allow this.
            _seConfigurationModel = (ICommandModel<SeConfigurationId, IDomainCommand<SeConfigurationId>>)
                (object)configurationRepository.GetConfigurationModel(SeConfigurationId.UniqueId);
        }

        public ICommandModel<SeConfigurationId, IDomainCommand<SeConfigurationId>> GetCommandModel(
            SeConfigurationId aggregateId)
        {
            // aggregateId is ignored, so any id yields the same model instance.
            return _seConfigurationModel;
        }
    }

    /// <summary>
    ///     Denotes the ReadModel-object of the <see cref="SeConfigurationModel" />.
    /// </summary>
    public class SeConfigurationReadModel: 
        IQueryModel<IEvent<SeConfigurationId>>,
        IQueryModel<SeCurveColorUpdatedEvent>,
        IQueryModel<SeCurveVisibilityUpdatedEvent>,
        IQueryModel<SeOverlayUpdatedEvent>,
        IQueryModel<SeOaeCriteriaUpdatedEvent>, 
        ISeConfiguration,
        IConfiguration<ViewSettingsCategory>
    {
        #region Properties

        /// <summary>
        /// Set once by the constructor and never changed by event handling.
        /// </summary>
        public SeConfigurationId Id { get; private set; }

        /// <summary>
        ///     The SE OAE criteria.
        /// </summary>
        public double? SeOaeCriteria { get; private set; }

        /// <summary>
        /// The SE curve colors
        /// </summary>
        public ISeCurveColors CurveColors { get; private set; }


        public ISeCurveVisibility CurveVisibilityLeft { get; private set; }

        public ISeCurveVisibility CurveVisibilityRight { get; private set; }


        public ISeOverlay Overlay { get; private set; }



        #endregion Properties

        /// <summary>
        ///     Constructor is public so this class can be read by other modules.
        /// </summary>
        public SeConfigurationReadModel(SeConfigurationId id)
        {
            Id = id;
        }

        /// <summary>
        /// Events not matched by a typed handler are ignored.
        /// </summary>
        public void Process(IEvent<SeConfigurationId> ev)
        {
            // Do not need to save the common part 
        }

        public void Reset()
        {
        }

        public void Process(SeCurveColorUpdatedEvent ev)
        {
            // The payload is cast to ICloneable, so an ISeCurveColors implementation that is not
            // cloneable throws InvalidCastException; cloning keeps the stored colors independent
            // of the dictionary the command carried.
            CurveColors = (ev.CurveColors == null) ? null : (ISeCurveColors)((ICloneable)ev.CurveColors).Clone();
        }

        public void Process(SeCurveVisibilityUpdatedEvent ev)
        {
            // Each side is cloned or cleared on its own; for example an event with a left value
            // and a null right keeps a copy of the left and sets the right to null.
            CurveVisibilityLeft = (ev.CurveVisibilityLeft == null) ? null : (ISeCurveVisibility)((ICloneable)ev.CurveVisibilityLeft).Clone();
            CurveVisibilityRight = (ev.CurveVisibilityRight == null) ? null : (ISeCurveVisibility)((ICloneable)ev.CurveVisibilityRight).Clone();
        }

        public void Process(SeOverlayUpdatedEvent ev)
        {
            // Same null-or-clone rule as the other handlers; a non-cloneable ISeOverlay throws
            // InvalidCastException.
            this.Overlay = (ev.Overlay == null) ? null : (ISeOverlay)((ICloneable)ev.Overlay).Clone();
        }

        public void Process(SeOaeCriteriaUpdatedEvent ev)
        {
            // A nullable value copied as is; a null criteria clears the stored value.
            this.SeOaeCriteria = ev.SeOaeCriteria;
        }
    }

    /// <summary>
    /// SE curve colors
    /// </summary>
    internal class SeCurveColors : Dictionary<SeCurve, Color>, ISeCurveColors, ICloneable
    {
        /// <summary>
        /// With initialize true the dictionary holds all six curves; false gives an empty
        /// dictionary, which Clone needs because Add throws ArgumentException on a key that is
        /// already present.
        /// </summary>
        public SeCurveColors(bool initialize = true)
        {
            if (initialize)
            {
                // Default colors
                this.Add(SeCurve.SeLeft1, Colors.DarkViolet);
                this.Add(SeCurve.SeLeft2, Colors.DarkOrange);
                this.Add(SeCurve.SeLeft3, Colors.LightSkyBlue);
                this.Add(SeCurve.SeRight1, Colors.Green);
                this.Add(SeCurve.SeRight2, Colors.HotPink);
                this.Add(SeCurve.SeRight3, Colors.Yellow);
            }
        }

        public object Clone()
        {
            // Starting empty lets every source entry be added once; a default instance with six
            // entries yields a new dictionary with the same six curve/color pairs, and since Color
            // is a struct the values are copied.
            SeCurveColors clone = new SeCurveColors(initialize: false);
            foreach (var entry in this)
            {
                clone.Add(entry.Key, entry.Value);
            }

            return clone;
        }

    }


    /// <summary>
    /// SE curve visibility
    /// </summary>
    internal class SeCurveVisibility : Dictionary<SeCurve, bool>, ISeCurveVisibility, ICloneable
    {
        /// <summary>
        /// Same pattern as SeCurveColors: true adds all six curves as visible, false leaves the
        /// dictionary empty for Clone.
        /// </summary>
        public SeCurveVisibility(bool initialize = true)
        {
            if (initialize)
            {
                // Default value
                this.Add(SeCurve.SeLeft1, true);
                this.Add(SeCurve.SeLeft2, true);
                this.Add(SeCurve.SeLeft3, true);
                this.Add(SeCurve.SeRight1, true);
                this.Add(SeCurve.SeRight2, true);
                this.Add(SeCurve.SeRight3, true);
            }
        }

        public object Clone()
        {
            // Built empty so the copied entries cannot collide with defaults; hiding SeLeft2 in
            // the source yields a clone where SeLeft2 is also false.
            SeCurveVisibility clone = new SeCurveVisibility(initialize: false);
            foreach (var entry in this)
            {
                clone.Add(entry.Key, entry.Value);
            }

            return clone;
        }

    }


    /// <summary>
    /// Holds a single flag that only the constructor sets, so an instance never changes after
    /// creation.
    /// </summary>
    internal class SeOverlay: ISeOverlay, ICloneable
    {
        public bool ShadedSpectralResponseCurves { get; private set; }

        public SeOverlay(bool isShadedSpectralResponseCurveEnabled)
        {
            ShadedSpectralResponseCurves = isShadedSpectralResponseCurveEnabled;
        }

        public object Clone()
        {
            // The copy carries the same flag value in a new instance.
            return new SeOverlay( ShadedSpectralResponseCurves );
        }
    }

    #pragma warning restore 1734
}
