/*
 * Holds the plugin configuration, whose only own content is a RemTestTabs object, and passes its
 * changes on to listeners. The constructor subscribes to the tabs' OptionsChangedId event. Each
 * change is forwarded through the inherited Notify and also through IdentifiedOptionChanged, which
 * carries only the identifier. Visibility queries are handed straight to the tabs.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using NorsaVel.GenericXmlSerializer;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Class for holding plugin-specific configuration data.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class PluginConfiguration : RemBaseOptions<ConfigNotificationID>, IPluginConfiguration
    {
        #region EVENTS

        public event EventHandler<EventArgs<ConfigNotificationID>> IdentifiedOptionChanged;
        private void IdentifiedNotify(EventArgs<ConfigNotificationID> notif)
        {
            // Nothing is raised while suppressEvents is set or when no handler is attached.
            if (IdentifiedOptionChanged != null && suppressEvents == false)
            {
                if (notif != null)
                {
                    IdentifiedOptionChanged(this, notif);
                }
                else
                {
                    // A null argument is replaced by one carrying Unspecified, so handlers always
                    // receive an identifier.
                    IdentifiedOptionChanged(this, new EventArgs<ConfigNotificationID>(ConfigNotificationID.Unspecified));
                }
            }
        }

        #endregion EVENTS

        /// <summary>
        /// Constructor
        /// </summary>
        public PluginConfiguration()
            : base(ConfigNotificationID.Unspecified)
        {
            // The setter never replaces the field, so this subscription keeps pointing at the
            // instance that later assignments feed.
            RemTestTabs.OptionsChangedId += RemTestTabs_OptionsChangedId;
        }

        #region MEMBERS

        private RemTestTabs remTestTabs = new RemTestTabs();

        #endregion MEMBERS

        #region PROPERTIES

        /// <summary>
        /// Get/set the remTestTabs
        /// </summary>
        public RemTestTabs RemTestTabs
        {
            get { return remTestTabs; }
            // Calls Initialize on the existing instance instead of swapping the reference, which
            // keeps the constructor's event subscription attached.
            set { remTestTabs.Initialize(value); }
        }

        IRemTestTabs IPluginConfiguration.RemTestTabs
        {
            get { return this.RemTestTabs; }
        }

        #endregion PROPERTIES

        #region EVENTHANDLING

        private void RemTestTabs_OptionsChangedId(object sender, EventArgsId<ConfigNotificationID> e)
        {
            // The value goes to the base notification first; the identifier-only event is raised
            // afterwards.
            Notify(e.Id, e.ValueObject);
            IdentifiedNotify(new EventArgs<ConfigNotificationID>(e.Id));
        }

        #endregion EVENTHANDLING

        /// <summary>
        /// Get visibility for the provided identifier
        /// </summary>
        public BriteMex.Plugin.Visibility GetVisibility(string identifier)
        {
            return remTestTabs.GetVisibility(identifier);
        }

        /// <summary>
        /// Create a copy of this configuration
        /// </summary>
        public override object Clone()
        {
            return base.Clone<PluginConfiguration>(this);
        }
    }
}
