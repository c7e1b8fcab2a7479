/*
 * Feeds external view-option settings into the Reor configuration model by turning them into
 * commands sent through the messenger. The constructor registers the instance as an external
 * configuration consumer. Initialize raises RequestConfigurationUpdate with the two consumed keys.
 * An update flagged as initial marks the provider initialized, subscribes to the received view
 * objects, sends the current curve colors and ends with an initialization-completed command. Later
 * curve color or style changes raised by the plugin view object are forwarded as further commands,
 * each with a new transaction id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.ReorConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using System.Windows.Media;
using System.Collections.Generic;
using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
using ICurveColors = IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
	[RegisterType(typeof(IConfigurationProvider))]
	public class ReorConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
	{
		/// <summary>
		/// Keys matched against incoming configuration pairs; both are also returned by
		/// ConsumedConfigurationTypes.
		/// </summary>
		private static readonly string _reorViewOptionsId = "BriteMex.Plugin.Rem.Reor";
		private static readonly string _pluginViewOptionsId = "BriteMex.Plugin.Rem.RemPlugin";

		private readonly IMessenger _messenger;
		private readonly IDebug _debug;
		/// <summary>
		/// The view objects currently subscribed to, kept so the handler can be detached when a
		/// different instance arrives.
		/// </summary>
		private ReorView _reorViewOptions;
		private RemView _pluginViewOptions;
		/// <summary>
		/// Set only by an initial update; until then UpdateConfigurations ignores all input.
		/// </summary>
		private bool _initialized = false;

		public ReorConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers, IDebug debug)
		{
			_messenger = messenger;
			_debug = debug;
			externalConfigurationConsumers.RegisterConsumer(this);
		}

		public IEnumerable<string> ConsumedConfigurationTypes
		{   
			get
			{
				// A new list is built on every read, so callers cannot alter what later reads
				// return.
				return new List<string>
				{
					_reorViewOptionsId,
					_pluginViewOptionsId,
				};
			}
		}

		public event System.EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

		public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
		{
			if (initialUpdate)
			{
				_initialized = true;
			}

			// A non-initial update that comes before any initial one is dropped with all its
			// pairs.
			if (!_initialized)
			{
				return;
			}

			// Pairs with other keys are skipped; a matched key whose value has another type makes
			// the cast throw InvalidCastException.
			foreach (var pair in configurations)
			{
				if (pair.Key == _reorViewOptionsId)
				{
					var value = (ReorView)pair.Value;
					EnsureUpdates(value);
				}

				if (pair.Key == _pluginViewOptionsId)
				{
					var value = (RemView)pair.Value;
					EnsureUpdates(value);
					// The current colors are sent once here, so the model holds them even if the
					// object never raises a change event.
					UpdateCurveColors(value.CurveColors);
				}
			}

			// Sent after the loop, so within one initial update any curve-color command goes out
			// before the completion command.
			if (initialUpdate)
			{
				var command = new InitializationCompletedCommand<ReorConfigurationId>(ReorConfigurationId.UniqueId, new TransactionId());
				_messenger.Send(command);
			}
		}
		#region UpdateCurveColors

		private void UpdateCurveColors(ColorCollection curveColors)
		{
			// The parser keeps a reference to the collection; colors are converted only when the
			// command's receiver reads them.
			var command = new CurveColorCommand<ReorConfigurationId>(
				transactionId: new TransactionId(),
				aggregateId: ReorConfigurationId.UniqueId,
				curveColors: new CurveColorParser(curveColors));
			_messenger.Send(command);
		}

		private void UpdateCurveStyle(CurveStyle curveStyle)
		{
			var command = new CurveStyleCommand<ReorConfigurationId>(
				transactionId: new TransactionId(),
				aggregateId: ReorConfigurationId.UniqueId,
				curveStyle: CommonParsers.ParseCurveStyle(curveStyle, _debug));
			_messenger.Send(command);
		}

		/// <summary>
		/// Adapts a ColorCollection to ICurveColors; only Curves.Reor maps to a color, and every
		/// other id is reported as absent.
		/// </summary>
		private class CurveColorParser : ICurveColors
		{
			ColorCollection _curveColors;
			public CurveColorParser(ColorCollection curveColors)
			{
				_curveColors = curveColors;
			}
			public Color this[Curves curveId]
			{
				get
				{
					Color returnValue;
					// Any id that TryGetValue rejects makes the indexer throw
					// KeyNotFoundException.
					if (!(TryGetValue(curveId, out returnValue)))
					{
						throw new KeyNotFoundException("Unexpected value of curveColors");
					}
					return returnValue;
				}
			}
			public bool TryGetValue(Curves curveId, out Color color)
			{
				// Transparent is the out value whenever false is returned.
				color = Colors.Transparent;
				switch (curveId)
				{
					case Curves.Reor: color = convert(_curveColors.ReorColor); return true;
				}
				return false;
			}
			private System.Windows.Media.Color convert(BriteMex.Utility.SerializableColor serColor)
			{
				System.Windows.Media.Color retVal = new System.Windows.Media.Color();
				// Each channel is cast to byte; a channel of 200 stays 200.
				retVal.A = (byte)serColor.A;
				retVal.B = (byte)serColor.B;
				retVal.G = (byte)serColor.G;
				retVal.R = (byte)serColor.R;
				return retVal;
			}
		}

		#endregion UpdateCurveColors

		#region EnsureUpdates

		private void EnsureUpdates(ReorView value)
		{
			// Receiving the same instance again changes nothing, so repeated updates never add a
			// second subscription.
			if (!ReferenceEquals(_reorViewOptions, value))
			{
				if (_reorViewOptions != null)
				{
					_reorViewOptions.OptionsChangedId -= _reorViewOptions_OptionsChangedId;
				}
				_reorViewOptions = value;
				_reorViewOptions.OptionsChangedId += _reorViewOptions_OptionsChangedId;
			}
		}

		private void _reorViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
		{
			var id = e.Id;
		}

		private void EnsureUpdates(RemView value)
		{
			if (!ReferenceEquals(_pluginViewOptions, value))
			{
				if (_pluginViewOptions != null)
				{
					_pluginViewOptions.OptionsChangedId -= _pluginViewOptions_OptionsChangedId;
				}
				_pluginViewOptions = value;
				_pluginViewOptions.OptionsChangedId += _pluginViewOptions_OptionsChangedId;
			}
		}

		private void _pluginViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
		{
			// Only color and style notifications are forwarded; ValueObject is cast to the type
			// that matches the id, and other ids are ignored.
			switch (e.Id)
			{
				case ViewOptionsNotificationID.CurveColors: UpdateCurveColors((ColorCollection)e.ValueObject); break;
				case ViewOptionsNotificationID.CurveStyle: UpdateCurveStyle((CurveStyle)e.ValueObject); break;
			}
			
		}
		#endregion EnsureUpdates

		#region IConfigurationProvider implementation

		void IConfigurationProvider.Initialize()
		{
			// With no subscribers, nothing is requested.
			if (RequestConfigurationUpdate != null)
			{
				RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
			}
		}

		bool IConfigurationProvider.Initialized
		{
			get
			{
				// Becomes true only after the first initial UpdateConfigurations call.
				return _initialized;
			}
		}

		ConfigurationModelId IConfigurationProvider.TargetConfiguration
		{
			get
			{
				return ReorConfigurationId.UniqueId;
			}
		}
		#endregion IConfigurationProvider implementation
	}
}
