/*
 * Delivers data-model change notifications to GUI handlers, keeping one registration per model-id
 * type. Registering subscribes to selected-model and content-changed messages and stores a State
 * for the type. Each message passes through the synchronizer when one was resolved, and then
 * through the State. The State drops the message if the type is unregistered, an update is already
 * running, or the event concerns a non-selected aggregate. TriggerUpdate sends a synthetic event
 * down the same path on demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace NorsaVel.DataModel
{
	public class ViewModelUpdater
	{
        private readonly IGUIMessenger _messenger;
        private ISynchronizer _synchronizer;

        [SuppressMessage("Gendarme.Rules.Design", "AvoidCallingProblematicMethodsRule")]
		public ViewModelUpdater(IGUIMessenger messenger) : this(null, messenger)
		{
		}

        public ViewModelUpdater(ILazyResolve lazyResolver, IGUIMessenger messenger)
        {
            _messenger = messenger;
            if (lazyResolver != null)
            {
                // With no resolver there is no synchronizer, and handlers run directly on the
                // calling thread.
                _synchronizer = lazyResolver.Resolve<ISynchronizer>();
            }
        }

		public abstract class TriggerEvent<TModelId> : EventBase<TModelId>
			where TModelId : AggregateId
		{
		    /// <summary>
		    /// TModelId is constrained to the AggregateId class, so default(TModelId) is null and
		    /// trigger events carry no aggregate id.
		    /// </summary>
		    public TriggerEvent() : base(default(TModelId))
		    {
		        
		    }
		}

		public void RegisterUpdatesOnAllDataModel<TModelId>(Action<EventBase<TModelId>> dataUpdateHandler)
			where TModelId : AggregateId
		{
			// A null controller turns off aggregate filtering, so every event reaches the handler.
			RegisterUpdatesOnSelectedDataModel(dataUpdateHandler, null);
		}
        
        public void TriggerUpdate<TModelId>()
        {
            Type modelIdType = typeof(TModelId);

            // An unregistered type is ignored; the trigger only runs the path set up by an earlier
            // registration.
            if (_stateKeeper.ContainsKey(modelIdType))
            {
                _stateKeeper[modelIdType].TriggerAction();
            }
        }


		[SuppressMessage("Gendarme.Rules.Smells", "AvoidFieldNamesDifferingOnlyByCaseRule"), SuppressMessage("Gendarme.Rules.Design", "AvoidCallingProblematicMethodsRule")]
		public void RegisterUpdatesOnSelectedDataModel<TModelId>(Action<EventBase<TModelId>> dataUpdateHandler,
			IModelController<TModelId> modelController)
			where TModelId : AggregateId
		{
			Type modelIdType = typeof(TModelId);

			// Re-registering a type only refreshes Registered and the controller. The handler and
			// subscriptions from the first registration stay in place, and the new
			// dataUpdateHandler is not used.
			if (_stateKeeper.ContainsKey(modelIdType))
			{
				_stateKeeper[modelIdType].Registered = true;
				_stateKeeper[modelIdType].ModelController = modelController;
				return;
			}

			// TriggerAction captures this first handler and sends a LocalTriggerEvent through the
			// same filtering path as real messages.
			_stateKeeper.Add(typeof (TModelId), new State
			                                   {
			                                       InsideUpdate = false, 
			                                       Registered = true, 
			                                       ModelController = modelController,
                                                   TriggerAction = () => LocalUpdateHandler(dataUpdateHandler, new LocalTriggerEvent<TModelId>(), modelIdType)
			                                   });

			_messenger.Register<SelectedModelChangedEvent<TModelId>>(this, x=>LocalUpdateHandler(dataUpdateHandler, x, modelIdType));
			_messenger.Register<ModelContentChangedEvent<TModelId>>(this, x=>LocalUpdateHandler(dataUpdateHandler, x, modelIdType));

		}

		public void UnregisterForDataModelUpdates<TModelId>() where TModelId : AggregateId
		{
			Type modelIdType = typeof(TModelId);

			if (_stateKeeper.ContainsKey(modelIdType))
			{
				// Unregistering keeps the State and the messenger subscriptions, so messages still
				// arrive but the Registered check drops them.
				_stateKeeper[modelIdType].Registered = false;
				_stateKeeper[modelIdType].ModelController = null;
			}
		}

		private class LocalTriggerEvent<TModelId> : TriggerEvent<TModelId>
			where TModelId : AggregateId
		{
		}

		private void LocalUpdateHandler<TModelId>(Action<EventBase<TModelId>> dataUpdateHandler, EventBase<TModelId> ev, Type modelIdType) where TModelId : AggregateId
		{
		    if (_synchronizer != null)
		    {
                _synchronizer.Send((dummy) => SynchronizedLocalUpdateHandler<TModelId>(dataUpdateHandler, ev, modelIdType), null);
		    }
		    else
		    {
                SynchronizedLocalUpdateHandler<TModelId>(dataUpdateHandler, ev, modelIdType);
		    }
		}

        [SuppressMessage("Gendarme.Rules.Design", "AvoidCallingProblematicMethodsRule")]
        private void SynchronizedLocalUpdateHandler<TModelId>(Action<EventBase<TModelId>> dataUpdateHandler, EventBase<TModelId> ev, Type modelIdType)
			where TModelId : AggregateId
		{
			State state = _stateKeeper[modelIdType];

			if (!state.Registered)
			{
				return;
			}

			// Skip recursion which occur with TwoWay dataModelUpdateHandlers
			if (state.InsideUpdate)
			{
				return;
			}
			// The flag is set before the handler runs and cleared in finally, so an exception from
			// the handler does not leave this type blocked.
			state.InsideUpdate = true;

			try
			{
				// Example: with a controller that has aggregate A selected, an event for A, or a
				// trigger event with a null id, reaches the handler, while an event for aggregate
				// B is dropped.
				if (state.ModelController != null)
				{
					// Notify updates where the selected aggregate is involved
					if (ev.AggregateId == null || ev.AggregateId == state.ModelController.SelectedAggregateId)
					{
						dataUpdateHandler(ev);
					}
				}
				else
				{
					dataUpdateHandler(ev);
				}
			}
			finally
			{
				state.InsideUpdate = false;
			}
		}

        private class State
		{
			internal IModelController ModelController { get; set; }

			internal bool InsideUpdate { get; set; }

			internal bool Registered { get; set; }

			internal Action TriggerAction { get; set; }
		}

		/// <summary>
		/// Keyed by the model-id type, so all registrations for one TModelId share a single State.
		/// </summary>
		private readonly Dictionary<Type, State> _stateKeeper = new Dictionary<Type, State>();
	}
}
