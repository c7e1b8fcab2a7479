/*
 * Does nothing on Invoke and only exposes the current WYSIWYG print setting as its result.
 */
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
    class UpdatePrintUsingWysiwyg : CommandBase, ICommandWithResult
    {
        public override void Invoke()
        {
        }

        public override object Result
        {
            get { return Service.Options.UseWysiwygSettings; }
        }
    }
}
