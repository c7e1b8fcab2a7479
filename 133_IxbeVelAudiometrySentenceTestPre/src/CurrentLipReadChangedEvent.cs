/*
 * Message object holding one Guid, set once in the constructor, that identifies a controller.
 */
using System;

namespace IxbeVel.Audiometry.SentenceTestPresentation.Interface
{
	public class CurrentLipReadChangedEvent
	{
		public Guid ControllerId { get; private set; }
		public CurrentLipReadChangedEvent(Guid controllerId)
		{
			ControllerId = controllerId;
		}
	}
}
