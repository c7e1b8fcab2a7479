/*
 * Calls PossiblyAddEmptyTab on the LoudnessScalingProcess passed in Tag, and does nothing when Tag
 * is null or holds another type.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class NewLoudnessScalingCommand : ServiceCommandEx
    {
        public NewLoudnessScalingCommand(AudService service)
            : base(service)
        {
        }

        public override void Execute()
        {
            var process = Tag as LoudnessScalingProcess;
            if (process == null) return;

            process.PossiblyAddEmptyTab();
        }
    }
}
