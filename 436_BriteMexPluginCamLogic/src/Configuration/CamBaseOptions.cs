using BriteMex.Utility;

namespace BriteMex.Plugin.Cam.Logic.Configuration
{
    /// <summary>
    /// Base of the video otoscopy option classes; changes are notified with an id of A.
    /// </summary>
    public abstract class CamBaseOptions<A> : BaseOptions<A>
    {
        /// <summary>
        /// XML namespace of the video otoscopy configuration classes.
        /// </summary>
        public const string Namespace = "BriteMex.Plugin.Cam.Logic.Configuration";

        protected CamBaseOptions(A defaultNotification)
            : base(defaultNotification, "cam", Namespace)
        {
        }
    }
}
