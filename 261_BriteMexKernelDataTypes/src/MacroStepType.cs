/*
 * Plugin wrapper whose CreateInstance hides the base version and casts the created object to
 * MacroStep.
 */
namespace BriteMex.Kernel.Data.Types
{
    using BriteMex.Plugin;

    /// <summary>
    /// Description of MacroStepType.
    /// </summary>
    public sealed class MacroStepType : PluginBase
    {  
        public new MacroStep CreateInstance()
        {
            return (MacroStep)base.CreateInstance();
        }
    }
}
