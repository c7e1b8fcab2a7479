namespace BriteMex.Plugin.Cam.Logic.Configuration
{
    /// <summary>
    /// Base of the video otoscopy view options; changes are notified with a ViewOptionsId.
    /// </summary>
    public abstract class CamViewOptionBase : CamBaseOptions<ViewOptionsId>
    {
        protected CamViewOptionBase()
            : base(ViewOptionsId.Unspecified)
        {
        }
    }
}
