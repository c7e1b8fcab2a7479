/*
 * Keeps the view settings for curve colour, overlay and curve visibility as an event-sourced
 * model. Each typed command is turned into a matching event and pushed onto one event stream, and
 * a registered read model applies those events to expose the current values. The stream and the
 * read model are both keyed by TeConfigurationId.UniqueId, so there is a single configuration
 * instance. Commands of any other type are rejected with an exception.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface.Commands;
using IxbeVel.Oae.TeConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;

namespace IxbeVel.Oae.TeConfigurationModel
{
	[RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
	public class TeConfigurationModel :
		ICommandModel<TeConfigurationId, IDomainCommand<TeConfigurationId>>,
		ICommandModel<TeConfigurationId, TeCurveColorCommand>,
		ICommandModel<TeConfigurationId, TeOverlayCommand>,
		ICommandModel<TeConfigurationId, TeCurveVisibilityCommand>,
		ICommandModel<TeConfigurationId, InitializationCompletedCommand<TeConfigurationId>>,
		IConfigurationModel<ViewSettingsCategory>,
		ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
		ICompositionDependency,
		ITeConfigurationModel,
		IConfiguration<ViewSettingsCategory>,
		IExpectsConfigurationProvider
	{
		#region Own 

		private IEventStream<TeConfigurationId> _eventStream;
		private TeConfigurationReadModel _teConfiguration;

		#endregion
		#region Construction

		public TeConfigurationModel(IObjectFactory<IEventStream<TeConfigurationId>> eventStreamFactory)
		{
			// The stream is created and initialized before the read model exists, and the read
			// model is attached to it afterwards through RegisterReadModel.
			_eventStream = eventStreamFactory.CreateInstance();
			_eventStream.Initialize(TeConfigurationId.UniqueId, GetInitializeDpGramConfigurationReadModelEvents(),
				new ResetEvent<TeConfigurationId>(TeConfigurationId.UniqueId));

			_teConfiguration = new TeConfigurationReadModel(TeConfigurationId.UniqueId);

			RegisterReadModel(_teConfiguration);
		}

		/// <summary>
		/// Seeds the stream with one event of each kind, all carrying null values. When the read
		/// model processes these events, every setting property becomes null.
		/// </summary>
		private List<IEvent<TeConfigurationId>> GetInitializeDpGramConfigurationReadModelEvents()
		{
			return new List<IEvent<TeConfigurationId>>()
			{
				new TeCurveColorUpdatedEvent(TeConfigurationId.UniqueId, null),
				new TeOverlayChangedEvent(TeConfigurationId.UniqueId, null),
				new TeCurveVisibilityChangedEvent(TeConfigurationId.UniqueId, null, null),
			};
		}

		public void RegisterReadModel(IQueryModel<IEvent<TeConfigurationId>> model)
		{
			_eventStream.RegisterQueryModel(model);
		}

		#endregion
		#region ICommandModel

		/// <summary>
		/// Fallback for commands that match none of the typed overloads below. It raises
		/// InvalidOperationException naming the command.
		/// </summary>
		public void Process(IDomainCommand<TeConfigurationId> cmd)
		{
			throw new InvalidOperationException("Unknown command " + cmd.ToString());
		}

		public void Process(IDomainCommand<ConfigurationModelId> cmd)
		{
			throw new InvalidOperationException("Unknown command " + cmd.ToString());
		}

		public void Process(TeCurveColorCommand cmd)
		{
			// The command's TransactionId travels with the event. The colours object is passed on
			// unchanged, and the read model stores its own clone of it.
			_eventStream.Push(cmd.TransactionId,
				new TeCurveColorUpdatedEvent(TeConfigurationId.UniqueId, cmd.CurveColors));
		}

		public void Process(TeOverlayCommand cmd)
		{
			_eventStream.Push(cmd.TransactionId,
				new TeOverlayChangedEvent(TeConfigurationId.UniqueId, cmd.Overlay));
		}

		public void Process(TeCurveVisibilityCommand cmd)
		{
			_eventStream.Push(cmd.TransactionId,
				new TeCurveVisibilityChangedEvent(TeConfigurationId.UniqueId, cmd.CurveVisibilityLeft, cmd.CurveVisibilityRight));
		}

		public void Process(InitializationCompletedCommand<TeConfigurationId> cmd)
		{
			// Only sets the flag. No event is pushed, so the read model is left unchanged.
			InitializedFromProvider = true;
		}

		#endregion
		#region IConfigurationModel<ViewSettingsCategory>

		public ConfigurationModelId ModelId => _teConfiguration.Id;

		public ITeConfiguration Configuration => _teConfiguration;

		/// <summary>
		/// This explicit implementation returns the model itself, while the public Configuration
		/// property returns the read model.
		/// </summary>
		IConfiguration<ViewSettingsCategory> IConfigurationModel<ViewSettingsCategory>.Configuration => this;

		public bool InitializedFromProvider { get; set; }

		#endregion
	}
}
