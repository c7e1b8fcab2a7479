using System;
using System.Collections.Generic;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;


namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// Extends ViewModelBase with methods and events for updating state and reporting
    /// user update. This allows the base ViewModel to recurse down trough the ViewModel
    /// tree.
    /// </summary>
    public abstract class UpdateControlViewModelBase : ViewModelBase, IUpdateControl
    {
        readonly List<IUpdateControl> _updateControlChildViewModels;

        public event EventHandler<EventArgs<CPCommandDescriptor>> Command;
        
        #region Constructors

        public UpdateControlViewModelBase()
        {
            _updateControlChildViewModels = new List<IUpdateControl>();
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Children are not checked for duplicates; adding one twice makes it receive every update
        /// twice.
        /// </summary>
        protected void AddUpdateControlViewModel(IUpdateControl viewModel)
        {
            _updateControlChildViewModels.Add(viewModel);
        }

        #endregion

        #region IUpdateControl Members

        /// <summary>
        /// Updates the control.
        /// </summary>
        /// <param name="measSettings">The meas settings.</param>
        /// <param name="deltaMeasSettings">The delta meas settings.</param>
        public virtual void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            foreach (var viewModel in _updateControlChildViewModels)
            {
                viewModel.UpdateControl(measSettings, deltaMeasSettings);
            }
            
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        /// <param name="config">The config.</param>
        public virtual void UpdateControl(IConfiguration config)
        {
            foreach (var viewModel in _updateControlChildViewModels)
            {
                viewModel.UpdateControl(config);
            }
        }
        #endregion

        /// <summary>
        /// The handler is copied to a local first so an unsubscribe on another thread between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected void RaiseCommand(EventArgs<CPCommandDescriptor> cmd)
        {
            var handler = Command;
            if (handler != null)
            {
                handler(this, cmd);
            }
        }
    }
}
