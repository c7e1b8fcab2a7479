using System;

using BriteMex.Plugin;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Exposes the all-users configuration to plugins as ISharedKernelConfiguration and turns its
    /// severity overlay changes into ConfigurationChanged events.
    /// </summary>
    internal class SharedKernelConfigurationHelper : ISharedKernelConfiguration
    {
        IAllUsersKernelConfiguration _allUsersKernelConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ISharedKernelConfiguration"/> class.
        /// </summary>
        /// <param name="allUsersKernelConfiguration">The all users kernel configuration.</param>
        internal SharedKernelConfigurationHelper(IAllUsersKernelConfiguration allUsersKernelConfiguration)
        {
            _allUsersKernelConfiguration = allUsersKernelConfiguration;
            // The subscription is never removed, so the all-users configuration keeps this helper
            // alive for as long as its overlay lives.
            _allUsersKernelConfiguration.SeverityOverlay.SeverityOverlayDataChanged += new EventHandler(SeverityOverlay_SeverityOverlayDataChanged);
        }

        /// <summary>
        /// Handles the SeverityOverlayDataChanged event of the SeverityOverlay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SeverityOverlay_SeverityOverlayDataChanged(object sender, EventArgs e)
        {
            OnConfigurationCHanged(SharedKernelConfigurationId.SeverityOverlayData);
        }

        /// <summary>
        /// Fires the configuration changed event.
        /// </summary>
        /// <param name="id">The <see cref="SharedKernelConfigurationId"/> which has changed.</param>
        private void OnConfigurationCHanged(SharedKernelConfigurationId id)
        {
            // A null check guards against raising the event when no plugin has subscribed.
            if (this._configurationChanged != null)
                this._configurationChanged(this, new EventArgs<SharedKernelConfigurationId>(id));
        }

        #region Implementation of BriteMex.Plugin.ISharedKernelConfiguration

        /// <summary>
        /// A severity overlay
        /// </summary>
        ISeverityOverlay ISharedKernelConfiguration.SeverityOverlay
        {
            // The overlay is passed through, not copied, so plugins see the live shared object.
            get { return _allUsersKernelConfiguration.SeverityOverlay; }
        }

        /// <summary>
        /// Occurs when property value is changed.
        /// </summary>
        private event System.EventHandler<EventArgs<SharedKernelConfigurationId>> _configurationChanged;

        /// <summary>
        /// Occurs when property value is changed.
        /// </summary>
        event EventHandler<EventArgs<SharedKernelConfigurationId>> ISharedKernelConfiguration.ConfigurationChanged
        {
            // Explicit add and remove forward to the private event, so only this class can raise
            // it.
            add { _configurationChanged += value; }
            remove { _configurationChanged -= value; }
        }
        #endregion
    }
}
