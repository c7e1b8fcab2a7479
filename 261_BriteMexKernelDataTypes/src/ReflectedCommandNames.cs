/*
 * Static command name strings, each holding the same text as its field name.
 */
namespace BriteMex.Kernel.Data.Types
{
    public static class ReflectedCommandNames
    {
        public static readonly string RefreshOptionsDialogCommand = "RefreshOptionsDialogCommand";
        public static readonly string OptionsCommand = "OptionsCommand";
    }
}
