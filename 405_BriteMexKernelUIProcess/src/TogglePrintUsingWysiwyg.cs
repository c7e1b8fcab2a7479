/*
 * Flips the WYSIWYG print setting on each Invoke and reports its current value as the command
 * result.
 */
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
    class TogglePrintUsingWysiwyg : CommandBase, ICommandWithResult
    {
        public override void Invoke()
        {
            Service.Options.UseWysiwygSettings = !Service.Options.UseWysiwygSettings;
        }

        public override object Result
        {
            get { return Service.Options.UseWysiwygSettings; }
        }
    }
}
