using System;

namespace BriteMex.Kernel.UI.Forms.Wizard
{
    /// <summary>
    /// Raised when the user asks to configure the plug-in of the given type.
    /// </summary>
    public class ConfigureEventArgs : EventArgs
    {
        public ConfigureEventArgs(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; private set; }
    }

    /// <summary>
    /// Asks whether the plug-in of the given type may be disabled; the handler sets Result to
    /// false when the plug-in still has open measurements.
    /// </summary>
    public class EnsureNoOpenActionsForPluginEventArgs : EventArgs
    {
        public EnsureNoOpenActionsForPluginEventArgs(string pluginTypeName)
        {
            PluginTypeName = pluginTypeName;
            Result = true;
        }

        public string PluginTypeName { get; private set; }

        public bool Result { get; set; }
    }
}
