/*
 * Holds plugin-level options, mainly a TMVisibility dictionary that maps identifiers to Visibility
 * values, stored through the base property mechanism. GetVisibility reports NotSpecified when the
 * dictionary is missing or lacks the identifier. The private SetVisibility adds or updates one
 * entry and then assigns the dictionary back through the property setter. Clone uses the base
 * generic Clone with this type.
 */
using System.Xml.Serialization;
using System;
using System.Reflection;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class PluginConfiguration : OaeBaseOptions<ConfigurationId>, IVisibility
    {
        public PluginConfiguration()
            : this(null, ClientType.Client, null)
        {
        }

        public PluginConfiguration(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler)
            : base(configuration, clientType, notificationHandler, ConfigurationId.NoConfigurationId)
        {
        }

        #region Properties

        private TMVisibility tmVisibility = new TMVisibility();
        [GlobalizedProperty("TMVisibility", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.PluginConfiguration", Category = "TMVisibilityGroup")]
        [PropertyId(ConfigurationId.TMVisibility), Browsable(false)]
        public TMVisibility TMVisibility
        {
            // Every read goes through GetPropertyValue, so GetVisibility below can fetch the
            // dictionary up to three times.
            get { return this.GetPropertyValue(ref this.tmVisibility, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref this.tmVisibility, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        Visibility IVisibility.GetVisibility(string identifier)
        {
            // NotSpecified means no setting is stored, which is distinct from Hidden.
            if (TMVisibility == null)
            {
                return Visibility.NotSpecified;
            }

            if (TMVisibility.ContainsKey(identifier) == false)
            {
                return Visibility.NotSpecified;
            }
            return TMVisibility[identifier];
        }

        /// <summary>
        /// Maps true to Visible and false to Hidden; it never stores NotSpecified.
        /// </summary>
        private void SetVisibility(string identifier, bool visible)
        {
            Visibility visibility = visible ? Visibility.Visible : Visibility.Hidden;
            TMVisibility currentVisible = TMVisibility;
            // A missing dictionary is replaced with a new empty one, so the first setting creates
            // it.
            if (currentVisible == null)
            {
                currentVisible = new TMVisibility();
            }

            // The key check picks the indexer for an existing entry and Add for a new one, since
            // Add throws on a duplicate key.
            if (currentVisible.ContainsKey(identifier))
            {
                currentVisible[identifier] = visibility;
            }
            else
            {
                currentVisible.Add(identifier, visibility);
            }

            // The dictionary is written back through the setter, so the change reaches
            // SetPropertyValue even when the same instance was modified in place.
            TMVisibility = currentVisible;
        }

        #endregion


        public override object Clone()
        {
            return Clone<PluginConfiguration>(this);
        }
    }
}
