/*
 * Translates the plug-in's tray mode into the remote kernel's tray mode. Two members are mapped by
 * name. The rest are cast by number, which relies on both enums using the same numbering for those
 * members.
 */
using System;
using rtm = BriteMex.Kernel.RemoteKernel.Types;
using ttm = BriteMex.Plugin;

namespace BriteMex.Kernel.RemoteKernel
{
    internal class TypeConverter
    {
        public static rtm.TrayModeType Convert(ttm.TrayModeType value)
        {
            switch (value)
            {
                case ttm.TrayModeType.Undefined:
                    return rtm.TrayModeType.Undefined;
                case ttm.TrayModeType.AuditBasePanel:
                    return rtm.TrayModeType.AuditBasePanel;
                case ttm.TrayModeType.None:
                case ttm.TrayModeType.Gentle:
                case ttm.TrayModeType.UI:
                case ttm.TrayModeType.ExternalSave:
                case ttm.TrayModeType.NoahPlugin:
                case ttm.TrayModeType.DockledTool:
                    // These members share their numbers across both enums, so a direct cast keeps
                    // the meaning.
                    return (rtm.TrayModeType)value;
                default:
                    // Any number outside the listed members, for example from an unchecked cast,
                    // raises an exception instead of passing through.
                    throw new ArgumentOutOfRangeException("No such TrayModeType: " + value.ToString());
            }
        }
    }
    
}
