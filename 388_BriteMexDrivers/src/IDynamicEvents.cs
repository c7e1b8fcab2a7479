using System;
namespace BriteMex.Drivers
{
	/// <summary>
    /// Interface to expose dynamic events
	/// </summary>
	public interface IDynamicEvents
	{
		/// <summary>
		/// Subscribes the specified event handler as an event handler for the event specified
		/// by the eventName parameter.
		/// </summary>
        /// <param name="eventHandler">The in src: new Delegate to be added as an event handler for the event
		/// specified by the eventName parameter.</param>
        /// <param name="eventName">The name of the event to which to bind the event handler.</param>
		/// <returns>True if the event exists; otherwise, false.</returns>
		bool Subscribe(System.MulticastDelegate eventHandler, string eventName );
		
		/// <summary>
		/// Unsubscribes the specified event handler as an event handler for the event specified
		/// by the eventName parameter.
		/// </summary>
        /// <param name="eventHandler">The in src: Delegate to be added as an event handler for the event
		/// specified by the eventName parameter.</param>
        /// <param name="eventName">The name of the event to which to bind the event handler.</param>
		/// <returns>True if the event exists; otherwise, false.</returns>
		bool Unsubscribe(System.MulticastDelegate eventHandler, string eventName );
	}
}
