using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

using IxbeVel.MeasurementMetaData.Interface;

using NorsaVel.NoahDataTypeCodes;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

using BriteMex.Plugin.Aud.Data.Configuration;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Base class for an audiogram measurement.
    /// Holds the action data and the write status of the measurement.
    /// </summary>
	public abstract class MeasurementBase : IMeasurement, ICloneable
	{
        #region Constructors
        /// <summary>
        /// Creates new action data stamped with the current time; pass null for the engine to fall
        /// back on the shared NotificationEngine instance.
        /// </summary>
        protected MeasurementBase(short deviceType, INotificationEngine notificationEngine = null)
		{
            this.ActionData = this.CreateActionData(deviceType);
            _myNotificationEngine = notificationEngine;
		}
        protected MeasurementBase(ActionData actionData, INotificationEngine notificationEngine = null)
		{
            this.ActionData = actionData;
            _myNotificationEngine = notificationEngine;
        }
        #endregion
        #region Member variables
        private readonly INotificationEngine _myNotificationEngine = null;
        private bool canWrite;

        /// <summary>
        /// Data type code of the audiogram data
        /// </summary>
        internal const short AudiogramDataTypeCode = 1;
        #endregion

        #region ICloneble interface
        public abstract object Clone();
        #endregion

        #region Private methods
        private ActionData CreateActionData(short deviceType)
        {
            // The action id, creation time and modification time each call DateTime.Now
            // separately, so they may differ by a few ticks.
            ActionId id = new ActionId((DataType)MeasurementBase.AudiogramDataTypeCode, DateTime.Now);

            // Calls the abstract Format and FormatExt from the constructor, so overrides must not
            // depend on fields set in a derived constructor.
            return new ActionData(id, DateTime.Now, this.Format, this.FormatExt, MeasurementBase.ModuleId, deviceType, DateTime.Now, MeasurementBase.NoahDescription, null);
        }
        #endregion

        #region Protected methods

        protected INotificationEngine MyNotificationEngine
        {
            get 
            {
                if (_myNotificationEngine != null)
                {
                    return _myNotificationEngine;
                }

                // Without an injected engine, all action-info queries go to the process-wide
                // singleton.
                return NotificationEngine.Instance;
            }
        }
        #endregion

        #region Protected abstract interface
        /// <summary>
        /// The unique "file identifier" for this type of data
        /// </summary>
        protected internal abstract short Format { get; }

        /// <summary>
        /// The unique "file sub identifier" for this type of data
        /// </summary>
        protected internal abstract short FormatExt { get; }

        #endregion


        #region Public interface

        public ActionData ActionData
        {
            get;
            protected set;
        }

        /// <summary>
        /// True for write access, false for read access
        /// </summary>
        public bool CanWrite
        {
            [DebuggerStepThrough]
            get
            {
                return canWrite;
            }

            // Every assignment raises CanWriteChanged, even when the value is unchanged.
            internal set
            {
                canWrite = value;
                this.OnCanWriteChanged();
            }
        }

        /// <summary>
        /// Indicates write status. Returns true when possible to write.
        /// </summary>
        public bool Editable
        {
            get
            {
                // Local write access wins; otherwise the measurement is editable only if its
                // stored action is neither in use nor write-protected.
                if (this.CanWrite)
                    return true;

                MyGetActionInfoNotification notification;

                // Each of Editable, WriteProtected and InUse sends its own blocking query, so
                // reading two of them costs two round trips.
                notification = this.GetActionInfo();

                return !notification.ActionInUse && !notification.ActionWriteProtected;
            }
        }

        /// <summary>
        /// Inidicates write-protection status
        /// </summary>
        public bool WriteProtected
        {
            get
            {
                MyGetActionInfoNotification notification;

                notification = this.GetActionInfo();

                return notification.ActionWriteProtected;
            }
        }

        /// <summary>
        /// Indicates if the audiogram is in use
        /// </summary>
        public bool InUse
        {
            get
            {
                MyGetActionInfoNotification notification;

                notification = this.GetActionInfo();

                return notification.ActionInUse;
            }
        }

        /// <summary>
        /// Sends a notification to the NotificationEngine, requesting status
        /// about the Noah-action the Audiogram is stored in.
        /// This method blocks until the response has been received.
        /// </summary>
        /// <returns></returns>
        private MyGetActionInfoNotification GetActionInfo()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name); 

            MyGetActionInfoNotification notification = new MyGetActionInfoNotification(ActionData);

            // If no handler responds, the notification keeps its defaults and reports the action
            // as in use and write-protected.
            this.MyNotificationEngine.Execute(notification);

            return notification;
        }

        /// <summary>
        /// Throws the CanWriteChanged event.
        /// </summary>
        [DebuggerStepThrough]
        private void OnCanWriteChanged()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " " + canWrite.ToString());
            if (this.CanWriteChanged != null)
                this.CanWriteChanged(this, EventArgs.Empty);
        }

        public event EventHandler CanWriteChanged;
        #endregion

        #region Public static interface
        public static int ModuleId
        {
            get { return 9651; }
        }

        public static string NoahDescription
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture,
                    ResourceStrings.NOAHDescriptionFormatString,
                    ResourceStrings.ProductName,
                    ResourceStrings.AudiogramDataType);
            }
        }


        #endregion
	}
}
