using System;

using Himsa.Noah.Modules;

using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// The encapsulation of the NOAH callback interface.
    /// On Himsa's interface: "In an attemp to keep the binding to the API as 
    /// small as computationally possible, we'll keep the number of methods to a minimum"
    /// </summary>
    internal class CallBackHandler : ICallbackHandler
    {
        /// <summary>
        /// Event tied to the NOAH interface that forwards NOAH events when patient is changed
        /// </summary>
        internal event EventHandler<NoahNotificationEventArgs> NoahNotificationEvent;


        /// <summary>
        /// Interface method called by Noah framework when a client wants to disconnect 
        /// all other clients from NOAH (e.g. when shutting down normally)
        /// 
        /// Ask if any other client has concerns (e.g. active transactions) against it
        /// IS IT SAFE FOR US TO EXIT?
        /// 
        /// If it is save to exit, close, logout and return
        /// If it is not safe to exit, notify user, which can take action and then we return
        /// </summary>
        /// <returns>true if closing, false if not</returns>
        bool ICallbackHandler.AcceptToDisconnect() 
        {
            // Returns true only if a subscriber exists and none cancelled; with no subscriber the
            // disconnect is refused.
            return this.HandleCallBack(NoahNotification.DisconnectRequest);
        }


        /// <summary>
        /// Interface method called by Noah framework when user wants to change patient context.
        /// (a patient can be selected/viewed without a client being registered)
        /// Ask if any other client has concerns (e.g. active transactions) against it
        /// IS IT SAFE FOR US TO CHANGE PATIENT?
        /// 
        /// If it is save to change patient, close, logout and return
        /// If it is not safe to change patient, notify user, which can take action and then we return
        /// </summary>
        /// <returns>true if closing, false if not</returns>
        bool ICallbackHandler.CanSwitchPatient() 
        {
            // Same rule as disconnect: the switch is accepted only when a subscriber saw it and
            // did not cancel.
            return this.HandleCallBack(NoahNotification.PatientSwitchRequest);
        }


        /// <summary>
        /// Handle the Noah CallBack, give the information to the owning object: NoahConnector
        /// </summary>
        /// <param name="notification">Notification type</param>
        /// <returns>true if closing, false if not</returns>
        private bool HandleCallBack(NoahNotification notification)
        {
            if (this.NoahNotificationEvent != null)
            {
                // The true flag marks this notice as a request that subscribers may cancel.
                NoahNotificationEventArgs args = new NoahNotificationEventArgs(true, notification);
                this.NoahNotificationEvent(this, args);
                return !args.Cancel;
            }
            return false;
        }

    }
}
