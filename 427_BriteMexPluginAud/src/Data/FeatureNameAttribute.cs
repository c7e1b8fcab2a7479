/*
 * Interface attribute, at most one per interface, whose Text is read once, in the constructor,
 * from the resources belonging to the given type.
 */
using System;
using System.Resources;
using System.Text;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Description of an attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class FeatureNameAttribute : Attribute
    {
        private string m_text = string.Empty;

        public FeatureNameAttribute(Type t, string resourceString)
        {
            ResourceManager resourceManager = new ResourceManager(t);
            // An unknown resource name makes Text null.
            m_text = resourceManager.GetString(resourceString);
        }

        public string Text
        {
            get { return m_text; }
        }

    }
}
