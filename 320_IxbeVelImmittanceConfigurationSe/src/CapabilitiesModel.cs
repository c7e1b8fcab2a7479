using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings
{
    /// <summary>
    /// Capabilities read / write model
    /// </summary>
    [RegisterType(typeof(ICapabilitiesReadModel))]
    [RegisterType(typeof(ICommandModelRepository<CapabilitiesId>))]
    public class CapabilitiesModel : CapabilitiesReadModel, ICapabilitiesReadModel,
        IGlobalSingletonDependency,
        ICommandModelRepository<CapabilitiesId>,
        ICommandModel<CapabilitiesId, SetCapabilitiesCommand>,
        ICommandModel<CapabilitiesId, IDomainCommand<CapabilitiesId>>
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="messenger"> Handy class for sending out EventConsumer events.</param>
        /// <param name="_deviceManager">We'll use the device to check for capabilities .</param>
        public CapabilitiesModel(IMessenger messenger, IImmittanceDeviceManager _deviceManager)
        {
            // Capabilities are read once at construction; a device connected later is only picked
            // up through SetCapabilitiesCommand.
            _messenger = messenger;

            //get the capabilities from the current device
            EnabledCapabilities = null;

            // Capabilities come only from a connected Zodiac device; in every other case they stay
            // null, and every single-capability check fails.
            if (_deviceManager != null && _deviceManager.CurrentDevice != null &&
                _deviceManager.CurrentDevice.IsConnected &&
                _deviceManager.CurrentDevice is IZodiacDevice)
            {
                IZodiacDevice zodiacDevice = _deviceManager.CurrentDevice as IZodiacDevice;

                // Wrapping in a ReadOnlyCollection stops consumers from changing the list through
                // this model, though it still reflects the device's own list.
                EnabledCapabilities =
                    new ReadOnlyCollection<Capability>(zodiacDevice.HardwareInfo.Capabilities);
            }
        }

        /// <summary>
        /// Process Command
        /// </summary>
        /// <param name="cmd">SetCapabilitiesCommand</param>
        public void Process(SetCapabilitiesCommand cmd)
        {
            //get the capabilities from the command
            EnabledCapabilities = cmd.Capabilities;

            CapabilitiesUpdatedEvent eventToPublish = new CapabilitiesUpdatedEvent();
            // The event carries no data; listeners are expected to read EnabledCapabilities again
            // after it arrives.
            _messenger.Send(eventToPublish);
        }

        /// <summary>
        /// This method is required by ICommandModel, but processing generic commands is not used
        /// </summary>
        /// <param name="cmd">Generic Irma command</param>
        [ExcludeFromCodeCoverage]
        public void Process(IDomainCommand<CapabilitiesId> cmd)
        {
        }

        #region Command/Query model repository

        /// <summary>
        /// Returns the command / query model for a given ID
        /// </summary>
        /// <param name="aggregateId">The ID of the aggregate to get the command query model for</param>
        /// <returns>The command query model for this ID</returns>
        [ExcludeFromCodeCoverage]
        public ICommandModel<CapabilitiesId, IDomainCommand<CapabilitiesId>> GetCommandModel(
            CapabilitiesId aggregateId)
        {
            // One instance handles every capabilities id.
            return this;
        }

        #endregion
    }

    /// <summary> /// Read-only portion of Capabilities model, used in VMs /// </summary>
    public class CapabilitiesReadModel : ICapabilitiesReadModel, IGlobalSingletonDependency
    {
        ReadOnlyCollection<Capability> _enabledCapabilities;

        /// <summary>
        /// List of enabled, authorized capabilities
        /// </summary>
        public ReadOnlyCollection<Capability> EnabledCapabilities
        {
            get { return _enabledCapabilities; }
            // Only the write model can replace the set; readers see null until a device or command
            // supplies one.
            protected set { _enabledCapabilities = value; }
        }

        /// <summary>
        /// Checks if a list of features is enabled
        /// </summary>
        /// <param name="capabilitiesRequest">A List of capabilities </param>
        /// <returns>True if all features are enabled. False otherwise</returns>
        public bool AreCapabilitiesEnabled(IEnumerable<Capability> capabilitiesRequest)
        {
            if (capabilitiesRequest == null)
            {
                // A null request means nothing is required, so it passes, even when no
                // capabilities are known.
                return true;
            }

            foreach (Capability feature in capabilitiesRequest)
            {
                if (!IsCapabilityEnabled(feature))
                {
                    // Stops at the first missing capability; an empty request returns true.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if a list of features is enabled
        /// </summary>
        /// <param name="features">A List of capabilities </param>
        /// <returns>True if all features are enabled. False otherwise</returns>
        public bool AreCapabilitiesEnabled(params Capability[] features)
        {
            // The cast routes to the enumerable overload instead of calling this one again.
            return AreCapabilitiesEnabled((IEnumerable<Capability>)features);
        }

        /// <summary>
        /// Checks if a specific feature is enabled
        /// </summary>
        /// <param name="featureRequest">Feature being requested</param>
        /// <returns>True if capability is enable. False otherwise</returns>
        public bool IsCapabilityEnabled(Capability featureRequest)
        {
            if (EnabledCapabilities == null)
            {
                // With no capability set loaded, every capability is reported as disabled.
                return false;
            }

            return EnabledCapabilities.Contains(featureRequest);
        }

        /// <summary>
        /// Checks if one or more of a list of features is enabled
        /// </summary>
        /// <param name="capabilitiesRequest">A List of capabilities </param>
        /// <returns>True if any feature is enabled. False otherwise</returns>
        public bool AreAnyCapabilitiesEnabled(IEnumerable<Capability> capabilitiesRequest)
        {
            if (capabilitiesRequest == null)
            {
                // A null request returns true here as well, unlike an empty one, which returns
                // false below.
                return true;
            }

            foreach (Capability feature in capabilitiesRequest)
            {
                // return true if any of capabilities enabled.
                if (IsCapabilityEnabled(feature))
                    return true;
            }

            // Reached for an empty request too, so an empty list means none enabled.
            return false;
        }

        /// <summary>
        /// Checks if a list of one or more of a list of capabilities are enabled.
        /// </summary>
        /// <param name="features">A List of capabilities </param>
        /// <returns>True if any feature is enabled. False otherwise</returns>
        public bool AreAnyCapabilitiesEnabled(params Capability[] features)
        {
            return AreAnyCapabilitiesEnabled((IEnumerable<Capability>)features);
        }
    }
}
