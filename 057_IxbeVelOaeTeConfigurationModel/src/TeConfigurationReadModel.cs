/*
 * Holds the current TE view settings by applying configuration events. Each specific event
 * replaces the matching properties with a clone of its payload, or with null when the payload is
 * null. Generic events and resets leave the state untouched.
 */
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel
{
	public class TeConfigurationReadModel :
		IQueryModel<IEvent<TeConfigurationId>>,
		IQueryModel<TeCurveColorUpdatedEvent>,
		IQueryModel<TeOverlayChangedEvent>,
		IQueryModel<TeCurveVisibilityChangedEvent>,
		ITeConfiguration
	{

		#region ITeConfiguration

		public TeConfigurationId Id { get; private set; }
		public TeCurveColors CurveColor { get; private set; }
		public TeCurveVisibility CurveVisibilityLeft { get; private set; }
		public TeCurveVisibility CurveVisibilityRight { get; private set; }
		public TeOverlay Overlay { get; private set; }

		#endregion
		#region Construction

		public TeConfigurationReadModel(TeConfigurationId id)
		{
			Id = id;
		}

		#endregion
		#region IQueryModel

		/// <summary>
		/// Events without a specific overload change nothing, and Reset below keeps the current
		/// values rather than clearing them.
		/// </summary>
		public void Process(IEvent<TeConfigurationId> ev)
		{
		}

		public void Reset()
		{
		}

		public void Process(TeCurveColorUpdatedEvent ev)
		{
			if (ev.CurveColors == null)
			{
				CurveColor = null;
				return;
			}

			// The stored object is a clone, not the instance carried by the event.
			CurveColor = (TeCurveColors)ev.CurveColors.Clone();
		}

		public void Process(TeOverlayChangedEvent ev)
		{
			if (ev.Overlay == null)
			{
				Overlay = null;
				return;
			}

			Overlay = (TeOverlay)ev.Overlay.Clone();
		}

		public void Process(TeCurveVisibilityChangedEvent ev)
		{
			// Left and right are handled independently, so one event may clear one side while
			// setting the other. For example, a null left value with a non-null right value leaves
			// only CurveVisibilityRight set.
			if (ev.CurveVisibilityLeft == null)
			{
				CurveVisibilityLeft = null;
			}
			else
			{
				CurveVisibilityLeft = (TeCurveVisibility)ev.CurveVisibilityLeft.Clone();
			}

			if (ev.CurveVisibilityRight == null)
			{
				CurveVisibilityRight = null;
			}
			else
			{
				CurveVisibilityRight = (TeCurveVisibility)ev.CurveVisibilityRight.Clone();
			}
		}

		#endregion

	}
}
