/*
 * Base class for per-measurement settings objects. It supplies a change event that subclasses
 * raise with OnMeasurementSettingsChanged, a protected flag that only the obsolete ReportChanges
 * consults, and access to the shared MeasurementSetupFacade instance.
 */
using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    [CLSCompliant(false)]
	public class MeasurementSettingsBase : GlobalizedObject
	{
        #region Event handling

        public delegate void MeasurementSettingsChangedEventHandler(object sender, MeasurementSettingsChangedEventArgs arg);
        public event MeasurementSettingsChangedEventHandler MeasurementSettingsChanged;

        /// <summary>
        /// Checked only by ReportChanges; OnMeasurementSettingsChanged raises the event whatever
        /// this flag holds.
        /// </summary>
        private bool bSuppressReportChanges;
        protected bool SuppressReportChanges 
        {
            get
            {
                return bSuppressReportChanges;
            }
            set
            {
                bSuppressReportChanges = value;
            }
        }

        #endregion

        protected MeasurementSetupFacade GetMeasurementSetupFacade()
        {
            return MeasurementSetupFacade.Instance;
        }

        /// <summary>
        /// With no subscribers nothing happens; otherwise each call passes a new, empty args
        /// object.
        /// </summary>
        protected void OnMeasurementSettingsChanged()
        {
            if (MeasurementSettingsChanged != null)
            {
                MeasurementSettingsChanged(this, new MeasurementSettingsChangedEventArgs());
            }
        }

        [System.Obsolete("Use: OnMeasurementSettingsChanged")]
		protected void ReportChanges()
		{
			if (!SuppressReportChanges)
			{
                OnMeasurementSettingsChanged();
			}
		}
    }

	public class MeasurementSettingsChangedEventArgs : System.EventArgs
	{
	}
}
